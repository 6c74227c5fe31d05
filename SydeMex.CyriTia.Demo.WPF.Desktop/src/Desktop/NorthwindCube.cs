/*
 * Builds the desktop cube's structure in one call to Define: it binds the data set and its fact
 * table, adds two measures, then adds six dimensions with their hierarchies. AddMeasure and
 * AddHierarchy each create an object, Init it against its owner, set its names and add it to the
 * owner's list. AddDatePart and Define then override settings on the object they get back.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Desktop;

namespace SydeMex.CyriTia.Demo.WPF.Desktop
{
    /// <summary>
    /// The structure of the desktop demo cube over the Northwind data: facts are the order
    /// details; measures Sales (filled per row by OnCalculateField) and Quantity; the hierarchies
    /// the examples pivot by display name.
    /// </summary>
    public static class NorthwindCube
    {
        public static void Define(TOLAPCube cube, Northwind data)
        {
            cube.DataSet = data;
            cube.FactTableName = "Order Details";

            // Sales gets no SourceField, unlike Quantity, which reads the Quantity column of Order
            // Details directly.
            TCubeMeasure sales = AddMeasure(cube, "Sales", "$#,0.00");
            sales.CalculatedByRows = true;
            AddMeasure(cube, "Quantity", "#,0").SourceField = "Quantity";

            TCubeDimension d = cube.AddDimension("Products");
            TCubeHierarchy categories = AddHierarchy(d, "Categories", "Categories", "CategoryName", "CategoryID");
            TCubeHierarchy products = AddHierarchy(d, "Products", "Products", "ProductName", "ProductID");
            // With no table or fields of its own, this hierarchy only nests its children,
            // Categories above Products in the order they are added; the origin set next replaces
            // the hoAttribute that AddHierarchy always sets.
            TCubeHierarchy h = AddHierarchy(d, "Categories-Products", null, null, null);
            h.Origin = THierarchyOrigin.hoUserDefined;
            h.ChildrenList.Add(categories);
            h.ChildrenList.Add(products);

            d = cube.AddDimension("Date");
            // The levels are Year, Quarter and Month, in that order, each computed from
            // Orders.OrderDate by AddDatePart.
            h = AddHierarchy(d, "Date", null, null, null);
            h.Origin = THierarchyOrigin.hoUDderivedAttributes;
            h.ChildrenList.Add(AddDatePart(d, "Year", TBIMembersType.bimtYear));
            h.ChildrenList.Add(AddDatePart(d, "Quarter", TBIMembersType.bimtQuarter));
            h.ChildrenList.Add(AddDatePart(d, "Month", TBIMembersType.bimtMonthLong));

            AddHierarchy(cube.AddDimension("Customers"), "Customers", "Customers", "CompanyName", "CustomerID");
            AddHierarchy(cube.AddDimension("Shippers"), "Shippers", "Shippers", "CompanyName", "ShipperID");
            AddHierarchy(cube.AddDimension("Suppliers"), "Suppliers", "Suppliers", "CompanyName", "SupplierID");
            // Filled per row by OnCalculateField from the first and last names.
            h = AddHierarchy(cube.AddDimension("Employees"), "Employee Name", "Employees", "Employee Name", "EmployeeID");
            // Employee Name is not a column of the Employees table, so this hierarchy has no
            // column to read its names from.
            h.CalculatedByRows = true;
        }

        static TCubeMeasure AddMeasure(TOLAPCube cube, string name, string format)
        {
            TCubeMeasure m = new TCubeMeasure();
            m.Init(cube);
            m.DisplayName = name;
            m.DefaultFormat = format;
            cube.Measures.Add(m);
            return m;
        }

        static TCubeHierarchy AddHierarchy(TCubeDimension d, string name, string table, string field, string id)
        {
            TCubeHierarchy h = new TCubeHierarchy();
            h.Init(d);
            h.DisplayName = name;
            h.DataTable = table;
            h.DisplayField = field;
            h.IDField = id;
            h.Origin = THierarchyOrigin.hoAttribute;
            d.Hierarchies.Add(h);
            return h;
        }

        // A level of the Date hierarchy: one part of the order date, computed per row.
        static TCubeHierarchy AddDatePart(TCubeDimension d, string name, TBIMembersType part)
        {
            // Every date level uses OrderDate as both display and ID field; BIMembersType decides
            // which part of the date the level shows.
            TCubeHierarchy h = AddHierarchy(d, name, "Orders", "OrderDate", "OrderDate");
            h.Origin = THierarchyOrigin.hoAttr_param;
            h.BIMembersType = part;
            h.CalculatedByRows = true;
            return h;
        }
    }
}
