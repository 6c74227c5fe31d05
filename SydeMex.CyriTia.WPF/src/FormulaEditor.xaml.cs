/*
 * A modal WPF dialog for writing an MDX-style expression against a grid's cube, with an optional
 * display name and format. A static EditExpression call stores the grid in a shared static field,
 * then builds two trees: the cube tree (measures, KPIs, dimensions and hierarchies) and a function
 * catalog read from an embedded XML file. Selecting a cube node or clicking a function inserts
 * text at the caret of the expression box. Hierarchy and member nodes start with placeholder
 * children and are filled when expanded. The OK button is enabled only while both the formula and
 * the name contain non-whitespace text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SydeMex.CyriTia.WPF.Common;
using System.Xml.Linq;
using System.Windows.Resources;

namespace SydeMex.CyriTia.WPF
{
    public partial class FormulaEditor
    {
        /// <summary>
        /// One entry of the function catalog; Template holds the text inserted into the expression
        /// when the function is clicked, and Description becomes the item's tooltip.
        /// </summary>
        public class XFunction
        {
            public string Name { get; set; }
            public string Category { get; set; }
            public string Description { get; set; }
            public string Template { get; set; }
        }

        protected TreeViewItem _FilteredNode;
        protected int _CountFilteredNode;
        /// <summary>
        /// Static, so every editor instance shares the grid most recently passed to EditExpression;
        /// all tree-building and member retrieval read it, so it must be set before FirstFillTree
        /// runs.
        /// </summary>
        private static TOLAPGridGeneric grid;


        /// <summary>
        /// Loads the XAML and fills window and tab captions from localized resource strings; trees
        /// are filled later by EditExpression.
        /// </summary>
        public FormulaEditor()
        {
            InitializeComponent();

            Icon = this.GetAppMainWinIcon();

            this.Title = RadarUtils.GetResStr("rsFormulaEditor");
            txtExpression.Text = RadarUtils.GetResStr("rsExpression");
            txtFormat.Text = RadarUtils.GetResStr("rsFormat");
            txtName.Text = RadarUtils.GetResStr("exprt_Caption");
            tbCube.Header = RadarUtils.GetResStr("rsCubeTree");
            tbFunctions.Header = RadarUtils.GetResStr("rsMDXFunctions");
        }

        public string DisplayName
        {
            get { return tbName.Text; }
            set { tbName.Text = value; }
        }
        
        public string Formula
        {
            get { return tbExpression.Text;  }
            set { tbExpression.Text = value; }
        }
        
        public string Format
        {
            get { return cbFormats.Text; }
            set { cbFormats.Text = value; }
        }

        /// <summary>
        /// Opens the editor without a format: the format combo is disabled and its value is not
        /// returned. The ref arguments are overwritten only when the dialog closes with a true
        /// result, and the return value reports that.
        /// </summary>
        public static bool EditExpression(TOLAPGridGeneric AGrid, ref string expression, ref string displayName)
        {
            FormulaEditor fe = new FormulaEditor();
            fe.Formula = expression;
            fe.DisplayName = displayName;
            grid = AGrid;
            fe.FirstFillTree();
            fe.FillFunctionsTree();
            fe.cbFormats.IsEnabled = false;
            // Called directly so the OK button state matches the initial formula and name before
            // the dialog is shown.
            fe.DoTextChanged(null, null);
            if (fe.ShowDialog() == true)
            {
                expression = fe.Formula;
                displayName = fe.DisplayName;
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Builds the header used by almost every cube-tree node: a horizontal panel holding a
        /// 16x16 image loaded from the given pack-relative URI, followed by the text.
        /// </summary>
        private StackPanel GetElementPanel(Uri uri, string elementName)
        {
            StackPanel p = new StackPanel();
            p.Orientation = Orientation.Horizontal;
            p.Margin = new Thickness(0, 0, 0, 3);

            BitmapImage b = new BitmapImage();
            Image img = new Image();
            img.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            img.UseLayoutRounding = true;

            img.Width = 16;
            img.Height = 16;
            
            b.BeginInit();
            b.UriSource = uri;
            b.EndInit();
            img.Source = b;
            p.Children.Add(img);

            TextBlock tb = new TextBlock();
            tb.Text = elementName;
            p.Children.Add(tb);

            return p;
        }

        /// <summary>
        /// Rebuilds the cube tree from the shared grid. With no grid, no cube, or an inactive cube,
        /// it leaves the tree empty and returns early, so the selection handler at the end is not
        /// attached.
        /// </summary>
        private void FirstFillTree()
        {
            if (grid == null || grid.Cube == null || !grid.Cube.Active)
            {
                this.tvCube.Items.Clear();
                return;
            }

            this.tvCube.Items.Clear();

            TreeViewItem measure = new TreeViewItem();

            measure.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntMeasure.png", UriKind.Relative), RadarUtils.GetResStr("rsMeasures"));

            this.tvCube.Items.Add(measure);

            // A measure listed in several semicolon-separated display folders yields one pair per
            // folder, so it appears once under each folder; for example "Sales\Retail;Finance"
            // gives groups "Sales\Retail" and "Finance".
            var allmeasures = grid.Measures.Where(item => !item.IsKPI && item.VisibleInTree)
                .SelectMany(item => item.DisplayFolder.Split(';').Select(g1 => new GroupedItem<string, TMeasure>(g1, item)))
                .ToLookup(item => item.Grp, item2 => item2.Measure).OrderBy(item => item.Key, new SmartStringComparer());

            // Maps each cumulative folder path (such as "Sales" and "Sales\Retail") to its node,
            // so folders shared by several groups are created only once.
            Dictionary<string, TreeViewItem> dictionary = new Dictionary<string, TreeViewItem>();

            foreach (var foldermeasure in allmeasures)
            {
                string key = "";

                // Starts as a throw-away node with a null Tag, which marks "no parent folder yet"
                // so the first path segment is attached to the Measures root.
                TreeViewItem foldertree = new TreeViewItem();

                if (!string.IsNullOrEmpty(foldermeasure.Key))
                {
                    // Walks the path one backslash segment at a time; for "Sales\Retail" it looks
                    // up or creates "Sales" under the root, then "Sales\Retail" under "Sales".
                    string[] keys = foldermeasure.Key.Split(new char[] { '\\' });
                    foreach (string s in keys)
                    {
                        if (key != "")
                            key += "\\";
                        key += s;

                        TreeViewItem res;
                        if (!dictionary.TryGetValue(key, out res))
                        {
                            TreeViewItem newItem = new TreeViewItem();
                            newItem.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntFolder.png", UriKind.Relative), s);
                            dictionary.Add(key, newItem);
                            if (foldertree.Tag != null)
                                foldertree.Items.Add(newItem);
                            else
                                measure.Items.Add(newItem);
                            foldertree = newItem;
                            // A folder node tags itself; the non-null Tag is how later steps tell
                            // a real folder from the initial placeholder. Because the tag is not
                            // an IDescriptionable and the header panel has no Tag, selecting a
                            // folder inserts nothing.
                            foldertree.Tag = newItem;
                        }
                        else
                            foldertree = res;
                    }
                }
                foreach (TMeasure m in foldermeasure.OrderBy(item => item.DisplayName))
                {
                    TreeViewItem newItem = new TreeViewItem();
                    newItem.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntMeasure.png", UriKind.Relative), m.DisplayName);

                    // Only a folder node, created or found in this pass, has a non-null Tag;
                    // measures with no folder key go directly under the Measures root.
                    if (foldertree.Tag != null)
                    {
                        foldertree.Items.Add(newItem);
                        newItem.Tag = m;
                    }
                    else
                    {
                        measure.Items.Add(newItem);
                        newItem.Tag = m;
                    }

                }
            }
            
            // The KPIs root is added only when at least one visible KPI measure exists; KPIs are
            // listed flat, sorted by display name, without folders.
            if (grid.Measures.Where(item => item.IsKPI && item.VisibleInTree).ToList().Count > 0)
            {
                TreeViewItem kmeasure = new TreeViewItem();

                kmeasure.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntKPI.png", UriKind.Relative) , RadarUtils.GetResStr("rsKPIs"));

                this.tvCube.Items.Add(kmeasure);
                
                foreach (TMeasure km in grid.Measures.Where(item => item.IsKPI && item.VisibleInTree).OrderBy(item => item.DisplayName))
                {
                    TreeViewItem newItem = new TreeViewItem();
                    newItem.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntKPI.png", UriKind.Relative), km.DisplayName);

                    newItem.Tag = km;
                    kmeasure.Items.Add(newItem);
                }
            }


            // A dimension gets its own node when it has more than one visible hierarchy, or always
            // when HideDimensionNameIfPossible is off; with it on, single-hierarchy dimensions are
            // handled in the block after this loop.
            foreach (TDimension dim in grid.Dimensions.Where(item => item.Hierarchies.Count(ii => ii.Visible) > 1 || !grid.HideDimensionNameIfPossible).OrderBy(item => item.DisplayName))
            {
                TreeViewItem dimItem = new TreeViewItem();
                dimItem.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntDimension.png", UriKind.Relative),  dim.DisplayName);
                
                dimItem.Tag = dim;
                tvCube.Items.Add(dimItem);

                TreeViewItem keyFolderItem;

                // Groups the visible hierarchies by their display folder; unlike measure folders,
                // the folder string is not split, so each distinct folder string becomes one node
                // directly under the dimension.
                var allHierarchies = dim.Hierarchies.Where(item => item.Visible).ToLookup(item => item.CubeHierarchy.DisplayFolder);



                foreach (var ahg in allHierarchies.OrderBy(item => item.Key, new SmartStringComparer()))
                {
                    keyFolderItem = null;

                    if (!string.IsNullOrEmpty(ahg.Key))
                    {
                        keyFolderItem = new TreeViewItem();
                        keyFolderItem.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntFolder.png", UriKind.Relative), ahg.Key);
                        dimItem.Items.Add(keyFolderItem);
                    }

                    foreach (var h in ahg.OrderBy(item => item.DisplayName))
                    {
                        if (keyFolderItem != null)
                        {
                            TreeViewItem newItem = new TreeViewItem();
                            newItem.Header = GetElementPanel(new Uri(SetImageForDimentionNode(h), UriKind.Relative), h.DisplayName);
                            
                            keyFolderItem.Items.Add(newItem);
                            newItem.Tag = h;
                            // An empty child makes the hierarchy node expandable; tvCube_Expanded
                            // replaces it with levels and members on demand.
                            newItem.Items.Add(new TreeViewItem());
                        }
                        else
                        {
                            TreeViewItem newItem = new TreeViewItem();
                            newItem.Header = GetElementPanel(new Uri(SetImageForDimentionNode(h), UriKind.Relative), h.DisplayName);
                            newItem.Tag = h;
                            dimItem.Items.Add(newItem);
                            newItem.Items.Add(new TreeViewItem());
                        }
                    }
                }
            }

            // In case we need to place flat dims on the top of tree
            if (grid.HideDimensionNameIfPossible)
            {
                // Each dimension with exactly one visible hierarchy is shown as that hierarchy
                // alone at the top level. A dimension with no visible hierarchy matches neither
                // this filter nor the one above when the flag is on, so it is not shown.
                foreach (THierarchy dim in grid.Dimensions.Where(item => item.Hierarchies.Count(ii => ii.Visible) == 1).Select(item => item.Hierarchies.First(ii => ii.Visible)).OrderBy(item => item.DisplayName))
                {
                    TreeViewItem dimItem = new TreeViewItem();
                    dimItem.Header = GetElementPanel(new Uri(SetImageForDimentionNode(dim), UriKind.Relative), dim.DisplayName);

                    dimItem.Tag = dim;
                    dimItem.Items.Add(new TreeViewItem());
                    tvCube.Items.Add(dimItem);
                }
            }

            // Attached on every successful fill; the editor calls this method once per instance.
            tvCube.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(tvCube_SelectedItemChanged);
        }

        internal TDimensions Dimensions
        {
            get { return grid.Dimensions; }
        }

        internal TMeasures Measures
        {
            get { return grid.Measures; }
        }

        /// <summary>
        /// Builds a standalone hierarchy node with the flat-hierarchy icon and a single proxy child
        /// from Add_Levels.
        /// </summary>
        internal virtual TreeViewItem GetHierarchyNode(THierarchy AHierarchy)
        {
            TreeViewItem hNode = new TreeViewItem();
            hNode.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/ntFlatHierarchy.png", UriKind.Relative), AHierarchy.DisplayName);
            
            Add_Levels(hNode, AHierarchy);
            return hNode;
        }

        /// <summary>
        /// Adds one child whose header is the text "Proxy" and whose Tag is the node itself, which
        /// only makes the parent show an expander.
        /// </summary>
        private void Add_Levels(TreeViewItem res, THierarchy AHierarchy)
        {
            TreeViewItem pNode = new TreeViewItem();
            pNode.Header = "Proxy";
            pNode.Tag = pNode;
            res.Items.Add(pNode);
        }




        /// <summary>
        /// Maps a hierarchy's origin to its icon path; any other origin yields an empty string.
        /// </summary>
        private string SetImageForDimentionNode(THierarchy AHierarchy)
        {
            switch(AHierarchy.Origin)
            {
                case THierarchyOrigin.hoAttribute:
                    return @"/SydeMex.CyriTia.WPF;component/images/hoAttribute.bmp";
                case THierarchyOrigin.hoUserDefined:
                    return @"/SydeMex.CyriTia.WPF;component/images/hoUserDefined.bmp";
                case THierarchyOrigin.hoParentChild:
                    return @"/SydeMex.CyriTia.WPF;component/images/hoParentChild.bmp";
                case THierarchyOrigin.hoNamedSet:
                    return @"/SydeMex.CyriTia.WPF;component/images/NamedSetsHier.bmp";
                default:
                    return "";

            }


        }

        /// <summary>
        /// Lazily fills an expanded node. A node tagged with TMembers gets its children through
        /// FillAllMembers. A hierarchy node is cleared and rebuilt on every expansion: one node per
        /// level, then a trailing "All members" node.
        /// </summary>
        private void Add_Levels_ReFill(TreeViewItem e)
        {
            TreeViewItem AHNode = e;

            THierarchy AHier = AHNode.Tag as THierarchy;

            TMembers AMembers = AHNode.Tag as TMembers;

            if (AMembers != null)
            {
                FillAllMembers(AHNode);
            }

            if (AHier == null)
                return;

            // Levels are loaded on first use; if they are still null afterwards, the node is left
            // with no children.
            if (AHier.Levels == null)
                AHier.InitHierarchy(0);

            AHNode.Items.Clear();
            if (AHier.Levels == null)
                return;

            TreeViewItem listNode = new TreeViewItem();
            listNode.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/AllMembers.bmp", UriKind.Relative), RadarUtils.GetResStr("rsAllMembersCaption"));
            listNode.Tag = null;

            // Level nodes list only the members of their own level (OnceLevel true), without
            // descendants.
            Add_Levels_ToNode(AHier, AHNode, true);

            // With a single level, the "All members" node gets the full recursive member tree;
            // otherwise it holds the first level's members and loads their children lazily through
            // FillAllMembers.
            if (AHier.Levels.Count == 1)
                Add_Levels_ToNode(AHier, listNode, false);
            else
            {
                listNode.Tag = AHier.Levels[0].Members;
                FillAllMembers(listNode);
            };


            AHNode.Items.Add(listNode);
        }

        /// <summary>
        /// Adds one node per level, in descending Index order, so the level with the highest index
        /// comes first.
        /// </summary>
        private void Add_Levels_ToNode(THierarchy h, TreeViewItem ANode, bool OnceLevel)
        {

            foreach (TLevel level in h.Levels.OrderBy(x => -x.Index))
            {
                TreeViewItem levNode = new TreeViewItem();

                levNode.Header = GetElementPanel(new Uri(GetImageForLevel(level), UriKind.Relative), level.DisplayName);

                levNode.Tag = level;
                ANode.Items.Add(levNode);
                Add_Members(level, levNode, OnceLevel);
            }


        }

        /// <summary>
        /// Adds one node per member in the TMembers stored in the node's Tag. Each member's
        /// children are retrieved from the cube by unique name and stored in the new node's Tag,
        /// with a "*" placeholder so the node can be expanded and filled later.
        /// </summary>
        private void FillAllMembers(TreeViewItem newItem)
        {

            if (newItem.Tag is TMembers)
            {
                TMembers members = newItem.Tag as TMembers;

                for (int i = 0; i < members.Count; i++)
                {
                    TreeViewItem subItem = new TreeViewItem();

                    // Removes the "*" placeholder the parent was given when it was created; only
                    // the first iteration can find it.
                    if (newItem.Items.Count > 0 && newItem.Items[0].ToString() == "*")
                        newItem.Items.RemoveAt(0);

                    // The child count comes from the member's own Children when it has no cube
                    // member, otherwise from the cube member's cached count; a negative count
                    // means unknown and is fetched from the cube.
                    int Count = -1;

                    if (members[i].CubeMember == null)
                        Count = members[i].Children.Count;
                    else
                        Count = members[i].FCubeMember.FChildrenCount;

                    if (Count < 0)
                    {
                        Count = grid.Cube.RetrieveMembersCount(grid, members[i]);
                    }

                    object obj = members[i];
                    List<string> result = new List<string>();
                    bool saveResult;
                    grid.Cube.RetrieveMembersPartial(grid, obj, 0, Count, result, out saveResult);
                    // Converts the retrieved unique names back into members of the same hierarchy.
                    List<TMember> childrenList = result.Select(ii => members[i].Level.Hierarchy.FindMemberByUniqueName(ii)).ToList();
                    TMembers m = new TMembers();
                    foreach (TMember mm in childrenList)
                    {
                        m.Add(mm);
                    }

                    if (m.Count >= 1)
                    {
                        subItem.Items.Add("*");
                        subItem.Tag = m;
                    };

                    StackPanel p = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/levelMember.bmp", UriKind.Relative), members[i].DisplayName);

                    // The unique name kept on the header panel is what the selection handler
                    // inserts when the node's Tag is not an IDescriptionable.
                    p.Tag = members[i].UniqueName;

                    subItem.Header = p;
                    subItem.Tag = m;

                    newItem.Items.Add(subItem);
                    // Clearing the parent's Tag stops a later expansion from passing this node to
                    // FillAllMembers again and duplicating its children; the loop keeps its own
                    // reference to the collection.
                    newItem.Tag = null;

                }
            }

        }

        /// <summary>
        /// Picks a level icon by Index: 0 to 4 map to Level1 to Level5, and any other index (for
        /// example 7 or -1) falls back to Level5.
        /// </summary>
        protected string GetImageForLevel(TLevel level)
        {
            string res = @"/SydeMex.CyriTia.WPF;component/images/Level5.bmp";

            int index = level.Index;
            if (index == 0)
                res = @"/SydeMex.CyriTia.WPF;component/images/Level1.bmp";
            if (index == 1)
                res = @"/SydeMex.CyriTia.WPF;component/images/Level2.bmp";
            if (index == 2)
                res = @"/SydeMex.CyriTia.WPF;component/images/Level3.bmp";
            if (index == 3)
                res = @"/SydeMex.CyriTia.WPF;component/images/Level4.bmp";
            if (index == 4)
                res = @"/SydeMex.CyriTia.WPF;component/images/Level5.bmp";

            return res;
        }
        /// <summary>
        /// Replaces the node's children with one node per member of the level. A null member
        /// collection leaves the node empty. When OnceLevel is false, each member's whole subtree
        /// is added recursively.
        /// </summary>
        private void Add_Members(TLevel level, TreeViewItem ANode, bool OnceLevel)
        {
            ANode.Items.Clear();
            if (level.Members == null)
                return;

            if (level.Members == null || level.Members.Count == 0)
            {
                List<string> result = new List<string>();
                bool saveResult;
                // The retrieved names are discarded; the loop below reads level.Members after this
                // call.
                grid.Cube.RetrieveMembersPartial(grid, level, 0, -1, result, out saveResult);
            };



            TreeViewItem etree;

            foreach (TMember ii in level.Members)
            {
                etree = new TreeViewItem();
                etree.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/levelMember.bmp", UriKind.Relative), ii.DisplayName); 

                etree.Tag = ii;
                ANode.Items.Add(etree);
                if (!OnceLevel)
                    Add_Members(ii, etree);
            }
        }

        /// <summary>
        /// Asks the cube for a member's children when either child collection is still null, then
        /// adds both Children and NextLevelChildren under the node.
        /// </summary>
        private void Add_Members(TMember AMember, TreeViewItem ANode)
        {
            if (AMember == null)
                return;

            if (AMember.Children == null || AMember.NextLevelChildren == null)
            {
                List<string> result = new List<string>();
                bool saveResult;
                grid.Cube.RetrieveMembersPartial(grid, AMember, 0, -1, result, out saveResult);
            }

            Add_MemberChildren(AMember.Children, ANode);
            Add_MemberChildren(AMember.NextLevelChildren, ANode);
        }

        /// <summary>
        /// Adds a node per member and recurses through Add_Members, so the whole subtree below the
        /// given members is built depth-first.
        /// </summary>
        private void Add_MemberChildren(TMembers AMembers, TreeViewItem ANode)
        {
            if (AMembers == null)
                return;

            foreach (TMember m in AMembers)
            {
                TreeViewItem newItem = new TreeViewItem();
                newItem.Header = GetElementPanel(new Uri(@"/SydeMex.CyriTia.WPF;component/images/levelMember.bmp", UriKind.Relative), m.DisplayName);
                
                newItem.Tag = m;
                ANode.Items.Add(newItem);
                Add_Members(m, newItem);
            }
        }

        /// <summary>
        /// Reads the function catalog from MDXFunctions.xml, embedded as an application resource.
        /// It then shows the functions grouped by category, with categories and names sorted
        /// alphabetically.
        /// </summary>
        private void FillFunctionsTree()
        {
            StreamResourceInfo r = Application.GetResourceStream(new Uri("pack://application:,,,/SydeMex.CyriTia.WPF;component/images/MDXFunctions.xml"));
            
            XDocument doc = XDocument.Load(r.Stream);

            List<XFunction> functions = new List<XFunction>();
            foreach (XNode x in doc.Root.Nodes())
            {
                XElement func = x as XElement;
                // Only root children named Function become entries; other elements, comments and
                // text at that level are skipped.
                if ((func != null) && (func.Name.LocalName == "Function"))
                {
                    XFunction xf = new XFunction();
                    foreach (XNode y in func.Nodes())
                    {
                        // Every child node of a Function is expected to be an element; children
                        // with names other than the four below are ignored, and missing ones leave
                        // the property null.
                        XElement propElement = y as XElement;

                        switch (propElement.Name.LocalName)
                        {
                            case "Name":
                                xf.Name = propElement.Value;
                                break;
                            case "Category":
                                xf.Category = propElement.Value;
                                break;
                            case "Description":
                                xf.Description = propElement.Value;
                                break;
                            case "Template":
                                xf.Template = propElement.Value;
                                break;

                        }
                    }

                    functions.Add(xf);
                }
            }

            foreach (var category in functions.GroupBy(item => item.Category).OrderBy(item => item.Key))
            {
                TreeViewItem newItem = new TreeViewItem
                {
                    Header = category.Key
                };
                tvFunctions.Items.Add(newItem);
                
                foreach (var function in category.OrderBy(item => item.Name))
                {
                    TextBlock tbb = new TextBlock
                    {
                        Text = function.Name,
                        Tag = function.Template
                    };


                    TreeViewItem tvi = new TreeViewItem
                    {
                        Header = tbb
                    };

                    newItem.Items.Add(tvi);
                    System.Windows.Controls.ToolTipService.SetToolTip(tvi, function.Description);
                    // The handler is attached to the TextBlock, whose Tag carries the template,
                    // rather than to the TreeViewItem.
                    tbb.MouseLeftButtonDown += new MouseButtonEventHandler(tvFunctions_MouseLeftButtonDown);
                }
            }
            

        }


        #region Routines

        /// <summary>
        /// Same as the other overload, but also shows and returns the number format; the format
        /// combo stays enabled.
        /// </summary>
        public static bool EditExpression(TOLAPGridGeneric AGrid, ref string expression, ref string displayName, ref string format)
        {
            FormulaEditor fe = new FormulaEditor();
            grid = AGrid;
            fe.Formula = expression;
            fe.DisplayName = displayName;
            fe.Format = format;
            fe.FirstFillTree();
            fe.FillFunctionsTree();
            fe.DoTextChanged(null, null);
            if (fe.ShowDialog() == true)
            {
                expression = fe.Formula;
                displayName = fe.DisplayName;
                format = fe.Format;
                return true;
            }
            else
                return false;

        }

        

        /// <summary>
        /// Converts a tree object into expression text. Objects whose unique name is 36 characters
        /// with '-' at positions 8, 13 and 23 get a bracketed path built from display names; any
        /// other object returns its unique name unchanged. For example, such a measure named Sales
        /// becomes "[Measures].[Sales]".
        /// </summary>
        private string MakeProperName(IDescriptionable source)
        {
            string res = source.UniqueName;

            // The check for position 8 appears twice; the condition needs length 36 and hyphens at
            // 8, 13 and 23.
            if (((res.Length == 36) && (res[8] == '-')) && ((res[8] == '-') && (res[13] == '-') && (res[23] == '-')))
            {
                TMeasure mea = source as TMeasure;

                if (mea != null)
                    return String.Concat("[Measures].[", mea.DisplayName, "]");

                TDimension dim = source as TDimension;

                if (dim != null)
                    return "[" + dim.DisplayName + "]";

                THierarchy hie = source as THierarchy;

                if (hie != null)
                    return "[" + hie.Dimension.DisplayName + "].[" + hie.DisplayName + "]";

                TLevel lev = source as TLevel;

                if (lev != null)
                    return "[" + lev.Hierarchy.Dimension.DisplayName + "].[" + lev.Hierarchy.DisplayName + "].[" + lev.DisplayName + "]";

                TMember mem = source as TMember;

                if (mem != null)
                    return "[" + mem.Level.Hierarchy.Dimension.DisplayName + "].[" + mem.Level.Hierarchy.DisplayName + "].[" + mem.Level.DisplayName + "].[" + mem.DisplayName + "]";
            }
            return res;
        }

        /// <summary>
        /// Inserts the selected node's text: a MakeProperName result for IDescriptionable tags,
        /// otherwise the header panel's Tag, which FillAllMembers sets to a member's unique name.
        /// Nodes with neither insert nothing.
        /// </summary>
        private void tvCube_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IDescriptionable obj = ((TreeViewItem)e.NewValue).Tag as IDescriptionable;

            if (obj != null)
                AddToExpression(MakeProperName(obj));

            else
            {
                StackPanel sp = ((TreeViewItem)e.NewValue).Header as StackPanel;
                if (sp != null && sp.Tag != null)
                    AddToExpression(sp.Tag.ToString());
            }
        }

        /// <summary>
        /// Inserts at the caret and then moves the caret to the end: with "A+B", caret 2 and s "X",
        /// the text becomes "A+XB" and the caret moves to 4.
        /// </summary>
        internal void AddToExpression(string s)
        {
            tbExpression.Text = tbExpression.Text.Insert(tbExpression.CaretIndex, s);
            tbExpression.CaretIndex = tbExpression.Text.Length;
        }

        private void tvFunctions_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock cm = sender as TextBlock;
            if (cm != null && cm.Tag != null)
            {
                AddToExpression(cm.Tag.ToString());
                // Marking the event handled keeps it from bubbling on to the enclosing tree item.
                e.Handled = true;
            }

        }

        /// <summary>
        /// Keeps OK disabled until both the formula and the display name contain non-whitespace
        /// text.
        /// </summary>
        private void DoTextChanged(object sender, TextChangedEventArgs e)
        {
            dlw.OkButtonEnabled = !string.IsNullOrWhiteSpace(Formula) && !string.IsNullOrWhiteSpace(DisplayName);
        }

        private void DialogWindowPresenter_OkClick(object sender, EventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true, which is
            // what EditExpression waits for.
            DialogResult = true;
        }

        /// <summary>
        /// Expanded is a routed event, so OriginalSource is the item actually expanded, which may
        /// be nested deep below the node that raised it.
        /// </summary>
        private void tvCube_Expanded(object sender, RoutedEventArgs e)
        {
            this.Add_Levels_ReFill((TreeViewItem)e.OriginalSource);
        }

        #endregion


    }


}
