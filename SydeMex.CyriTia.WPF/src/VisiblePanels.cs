/*
 * Holds boolean dependency-property flags, each defaulting to true, that switch areas of a grid's
 * user interface on or off. Each flag serializes as an XML attribute and carries DefaultValue and
 * Description metadata. HideAll uses reflection to set every public Allow-prefixed boolean
 * instance property to one value, so a new flag that follows that naming and type is covered
 * without changing HideAll.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using System.Reflection;

namespace SydeMex.CyriTia.WPF
{
    public class VisiblePanels : DependencyObject
    {
        /// <summary>
        /// The metadata default of true means a new VisiblePanels shows every area until a flag is
        /// cleared.
        /// </summary>
        public static readonly DependencyProperty AllowQuickFilterProperty = DependencyProperty.Register("AllowQuickFilter", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        /// <summary>
        /// XmlSerializer omits a property whose value equals its DefaultValue. This attribute must
        /// therefore stay in step with the metadata default, or saved layouts will read back wrong.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        [Description("Defines the visibility of the Quick Filter area.")]
        public bool AllowQuickFilter
        {
            // XAML and bindings call SetValue directly and bypass this wrapper. Any logic that
            // must run on change belongs in property metadata callbacks, not in these accessors.
            get { return (bool)GetValue(AllowQuickFilterProperty); }
            set { SetValue(AllowQuickFilterProperty, value); }
        }

        public static readonly DependencyProperty AllowCubeStructureTreeProperty = DependencyProperty.Register("AllowCubeStructureTree", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        /// <summary>
        /// Like AllowRowsArea, and unlike the other flags here, this one has NotifyParentProperty.
        /// A designer property grid therefore refreshes the parent property when it changes.
        /// </summary>
        [XmlAttribute]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [Description("Defines the visibility of the Cube Structure Tree.")]
        public bool AllowCubeStructureTree
        {
            get { return (bool)GetValue(AllowCubeStructureTreeProperty); }
            set { SetValue(AllowCubeStructureTreeProperty, value); }
        }

        public static readonly DependencyProperty AllowRowsAreaProperty = DependencyProperty.Register("AllowRowsArea", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        /// <summary>
        /// Uses the same XmlAttribute, NotifyParentProperty and DefaultValue pattern as the cube
        /// structure flag, with a metadata default of true.
        /// </summary>
        [XmlAttribute]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [Description("Defines the visibility of the Rows area.")]
        public bool AllowRowsArea
        {
            get { return (bool)GetValue(AllowRowsAreaProperty); }
            set { SetValue(AllowRowsAreaProperty, value); }
        }

        public static readonly DependencyProperty AllowColumnsAreaProperty = DependencyProperty.Register("AllowColumnsArea", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        [XmlAttribute]
        [DefaultValue(true)]
        [Description("Defines the visibility of the Columns area.")]
        public bool AllowColumnsArea
        {
            get { return (bool)GetValue(AllowColumnsAreaProperty); }
            set { SetValue(AllowColumnsAreaProperty, value); }
        }

        public static readonly DependencyProperty AllowValuesAreaProperty = DependencyProperty.Register("AllowValuesArea", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        [XmlAttribute]
        [DefaultValue(true)]
        [Description("Defines the visibility of the Values area.")]
        public bool AllowValuesArea
        {
            get { return (bool)GetValue(AllowValuesAreaProperty); }
            set { SetValue(AllowValuesAreaProperty, value); }
        }

        public static readonly DependencyProperty AllowFilterAreaProperty = DependencyProperty.Register("AllowFilterArea", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        [XmlAttribute]
        [DefaultValue(true)]
        [Description("Defines the visibility of the Filters area.")]
        public bool AllowFilterArea
        {
            get { return (bool)GetValue(AllowFilterAreaProperty); }
            set { SetValue(AllowFilterAreaProperty, value); }
        }

        public static readonly DependencyProperty AllowToolboxProperty = DependencyProperty.Register("AllowToolbox", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        [XmlAttribute]
        [DefaultValue(true)]
        [Description("Defines the visibility of the in-build Toolbox.")]
        public bool AllowToolbox
        {
            get { return (bool)GetValue(AllowToolboxProperty); }
            set { SetValue(AllowToolboxProperty, value); }
        }

        public static readonly DependencyProperty AllowHintLineProperty = DependencyProperty.Register("AllowHintLine", typeof(bool),
            typeof(VisiblePanels), new PropertyMetadata(true));
        [XmlAttribute]
        [DefaultValue(true)]
        [Description("Defines the visibility of the status line.")]
        public bool AllowHintLine
        {
            get { return (bool)GetValue(AllowHintLineProperty); }
            set { SetValue(AllowHintLineProperty, value); }
        }

        /// <summary>
        /// Assigns AShowMode to every matching flag, so true shows all areas and false hides them.
        /// Example: HideAll(false) sets all eight flags declared here to false.
        /// </summary>
        internal void HideAll(bool AShowMode)
        {
            var properties = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (System.Reflection.PropertyInfo pi in properties)
            {
                // Checking both the prefix and the type skips other public properties such as
                // DependencyObjectType or IsSealed. Because it uses GetType(), a derived class's
                // own Allow flags are set too.
                if (pi.Name.StartsWith("Allow") && pi.PropertyType == typeof(bool))
                {
                    // This goes through the CLR setter and SetValue, so bindings and change
                    // notification react just as they would to a normal assignment.
                    pi.SetValue(this, AShowMode, null);
                }
            }
        }
    }
}
