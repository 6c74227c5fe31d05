/*
 * Builds the Northwind data set in code: eight tables, every column mapped as an XML attribute and
 * each table with a primary key, then seven relations between them. The constructor must add all
 * tables before any relation, because the table properties look each table up by name in Tables
 * and would find nothing earlier. AddTable turns a flat name/type list into columns and a key, and
 * AddRelation names each relation after its two tables.
 */
using System;
using System.Data;

namespace SydeMex.CyriTia.Demo.WPF.Desktop
{
    /// <summary>
    /// The Northwind data set the desktop cube reads: eight tables with their keys and the
    /// relations between them. The table adapters fill it from Data\Northwind.xml.
    /// </summary>
    public class Northwind : DataSet
    {
        public Northwind()
        {
            DataSetName = "Northwind";
            AddTable("Categories", 1, "CategoryID", typeof(int), "CategoryName", typeof(string), "Description", typeof(string));
            AddTable("Customers", 1, "CustomerID", typeof(string), "CompanyName", typeof(string), "ContactName", typeof(string),
                "City", typeof(string), "Region", typeof(string), "Country", typeof(string));
            AddTable("Employees", 1, "EmployeeID", typeof(int), "LastName", typeof(string), "FirstName", typeof(string),
                "Title", typeof(string), "City", typeof(string), "Country", typeof(string));
            // Order Details is the only table with a two-column key, so a row is identified by the
            // pair OrderID and ProductID.
            AddTable("Order Details", 2, "OrderID", typeof(int), "ProductID", typeof(int), "UnitPrice", typeof(decimal),
                "Quantity", typeof(short), "Discount", typeof(float));
            AddTable("Orders", 1, "OrderID", typeof(int), "CustomerID", typeof(string), "EmployeeID", typeof(int),
                "OrderDate", typeof(DateTime), "ShippedDate", typeof(DateTime), "ShipVia", typeof(int), "Freight", typeof(decimal),
                "ShipCity", typeof(string), "ShipCountry", typeof(string));
            AddTable("Products", 1, "ProductID", typeof(int), "ProductName", typeof(string), "SupplierID", typeof(int),
                "CategoryID", typeof(int), "QuantityPerUnit", typeof(string), "UnitPrice", typeof(decimal), "Discontinued", typeof(bool));
            AddTable("Shippers", 1, "ShipperID", typeof(int), "CompanyName", typeof(string), "Phone", typeof(string));
            AddTable("Suppliers", 1, "SupplierID", typeof(int), "CompanyName", typeof(string), "City", typeof(string), "Country", typeof(string));

            AddRelation(Categories, "CategoryID", Products, "CategoryID");
            AddRelation(Suppliers, "SupplierID", Products, "SupplierID");
            AddRelation(Customers, "CustomerID", Orders, "CustomerID");
            AddRelation(Employees, "EmployeeID", Orders, "EmployeeID");
            // The only relation whose child column is not named like the parent key: Orders points
            // to Shippers through ShipVia.
            AddRelation(Shippers, "ShipperID", Orders, "ShipVia");
            AddRelation(Orders, "OrderID", Order_Details, "OrderID");
            AddRelation(Products, "ProductID", Order_Details, "ProductID");
        }

        public DataTable Categories { get { return Tables["Categories"]; } }
        public DataTable Customers { get { return Tables["Customers"]; } }
        public DataTable Employees { get { return Tables["Employees"]; } }
        /// <summary>
        /// The property name has an underscore, but the table is stored under the name with a
        /// space, as the constructor adds it.
        /// </summary>
        public DataTable Order_Details { get { return Tables["Order Details"]; } }
        public DataTable Orders { get { return Tables["Orders"]; } }
        public DataTable Products { get { return Tables["Products"]; } }
        public DataTable Shippers { get { return Tables["Shippers"]; } }
        public DataTable Suppliers { get { return Tables["Suppliers"]; } }

        // Columns come as name/type pairs; the first keyColumns of them form the primary key.
        // They are kept as XML attributes, the form of Data\Northwind.xml.
        void AddTable(string name, int keyColumns, params object[] columns)
        {
            DataTable table = Tables.Add(name);
            // Steps two at a time over the pairs; an odd-length list makes columns[i + 1] throw,
            // and a name that is not a string or a type that is not a Type fails the casts.
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]).ColumnMapping = MappingType.Attribute;
            DataColumn[] key = new DataColumn[keyColumns];
            // Key columns are taken by position, so they must come first in the list; Order
            // Details, with keyColumns 2, gets OrderID and ProductID.
            for (int i = 0; i < keyColumns; i++)
                key[i] = table.Columns[i];
            table.PrimaryKey = key;
        }

        // The relations join the tables for the cube but enforce nothing, so the tables can be
        // filled in any order.
        void AddRelation(DataTable parent, string parentColumn, DataTable child, string childColumn)
        {
            // The name is FK_, the child table with spaces turned into underscores, then the
            // parent table; Orders to Order Details gives FK_Order_Details_Orders.
            Relations.Add("FK_" + child.TableName.Replace(' ', '_') + "_" + parent.TableName,
                parent.Columns[parentColumn], child.Columns[childColumn], false);
        }
    }
}
