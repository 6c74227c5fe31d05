/*
 * Holds the data carried by drag operations and by manager events, and keeps a list of
 * member-type/format pairs that supports copying and lookup. Each constructor fills only the
 * fields for its case and leaves the rest null, so readers must check which fields a given case
 * supplies. The event-argument class can take all its fields from a radar list item at once. The
 * list copies entries on Assign and returns a copy from FindBy, so a copy's format strings can
 * change without touching the source.
 */
using System;
using System.Collections.Generic;

using System.Windows; //Rect

using gprSs = SydeMex.CyriTia.WPF.Common;

// it is necessary on desktop
namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Describes one drag action. DragType is always set; the other fields depend on the
    /// constructor used. Only CubeHierarchyUD and RadarListItem can be changed after construction.
    /// </summary>
    internal class TDragManagerArgs
    {
        // DataTransferType
        private TDragActionType _DragType;
        private SydeMex.CyriTia.WPF.TCubeDimension _CubeDimension;
        private SydeMex.CyriTia.WPF.TCubeMeasure _CubeMeasure;
        private SydeMex.CyriTia.WPF.TCubeHierarchy _CubeHierarchy;
        /// <summary>
        /// Set only by the constructor that takes three hierarchies. Every other constructor leaves
        /// it null.
        /// </summary>
        private SydeMex.CyriTia.WPF.TCubeHierarchy _TargetHierarchy;
        private SydeMex.CyriTia.WPF.TCubeHierarchy _CubeHierarchyUD;
        private Object _Data;
        private TRadarListItem _RadarListItem;
        //
        internal TDragActionType DragType
        {
            get { return _DragType; }
        }
        //
        public SydeMex.CyriTia.WPF.TCubeDimension CubeDimension
        {
            get { return _CubeDimension; }
        }
        //
        public SydeMex.CyriTia.WPF.TCubeHierarchy CubeHierarchy
        {
            get { return _CubeHierarchy; }
        }
        //
        public SydeMex.CyriTia.WPF.TCubeHierarchy TargetHierarchy
        {
            get { return _TargetHierarchy; }
        }
        //
        public SydeMex.CyriTia.WPF.TCubeHierarchy CubeHierarchyUD
        {
            get { return _CubeHierarchyUD; }
            set { _CubeHierarchyUD = value; }
        }
        //
        public SydeMex.CyriTia.WPF.TCubeMeasure CubeMeasure
        {
            get { return _CubeMeasure; }
        }
        //
        public TRadarListItem RadarListItem
        {
			get { return _RadarListItem; }
            set { _RadarListItem = value; }
		}
        //
        public Object Data
        {
            get { return _Data; }
        }
        //
        public TDragManagerArgs(TDragActionType ADragType, SydeMex.CyriTia.WPF.TCubeHierarchy AHier, SydeMex.CyriTia.WPF.TCubeDimension ADim)
        {
            _DragType = ADragType;
            _CubeHierarchy = AHier;
            _CubeDimension = ADim;
        }
        //
        public TDragManagerArgs(TDragActionType ADragType, SydeMex.CyriTia.WPF.TCubeHierarchy AHier, SydeMex.CyriTia.WPF.TCubeHierarchy AHierUD)
        {
            _DragType = ADragType;
            _CubeHierarchy = AHier;
            _CubeHierarchyUD = AHierUD;
        }
        //
        public TDragManagerArgs(TDragActionType ADragType, SydeMex.CyriTia.WPF.TCubeHierarchy AHier, SydeMex.CyriTia.WPF.TCubeHierarchy AHierUD, SydeMex.CyriTia.WPF.TCubeDimension ADim)
        {
            // This overload and the one below both take a type and three further arguments, and
            // differ only in the type of the fourth. A bare null as the fourth argument would
            // therefore be ambiguous, so callers must cast it.
            _DragType = ADragType;
            _CubeHierarchy = AHier;
            _CubeHierarchyUD = AHierUD;
            _CubeDimension = ADim;
        }
        //
        public TDragManagerArgs(TDragActionType ADragType, SydeMex.CyriTia.WPF.TCubeHierarchy AHier, SydeMex.CyriTia.WPF.TCubeHierarchy ATargetHier, SydeMex.CyriTia.WPF.TCubeHierarchy AHierUD)
        {
            // The parameter order is source, target, then UD hierarchy. The fields are assigned in
            // a different order, which has no effect.
            _DragType = ADragType;
            _CubeHierarchy = AHier;
            _CubeHierarchyUD = AHierUD;
            _TargetHierarchy = ATargetHier;
        }
        //
        public TDragManagerArgs(TDragActionType ADragType, SydeMex.CyriTia.WPF.TCubeHierarchy AHier)
        {
            _DragType = ADragType;
            _CubeHierarchy = AHier;
        }
        //
        public TDragManagerArgs(TDragActionType ADragType, SydeMex.CyriTia.WPF.TCubeMeasure AMeas)
        {
            _DragType = ADragType;
            _CubeMeasure = AMeas;
        }        
        //
        public TDragManagerArgs(TDragActionType ADragType, TRadarListItem ARadarListItem, Object AData)
        {
            _DragType = ADragType;
            _RadarListItem = ARadarListItem;
            _Data = AData;
        }
        /// <summary>
        /// Chains to the three-argument constructor, so Data is null for drags that carry only a
        /// radar item.
        /// </summary>
        public TDragManagerArgs(TDragActionType ADragType, TRadarListItem ARadarListItem) : this(ADragType, ARadarListItem, null)
        {
        }
    }
    //
    internal class TManagerArgs : EventArgs
    {
        /// <summary>
        /// Event payload for manager notifications. Which of these fields are non-null depends on
        /// the constructor; most constructors set only one or two.
        /// </summary>
        private SydeMex.CyriTia.WPF.TCubeDimension _CubeDimension;
        private SydeMex.CyriTia.WPF.TCubeMeasure _CubeMeasure;
        private SydeMex.CyriTia.WPF.TCubeHierarchy _CubeHierarchy;
        private Object _Data;
        private String _Text;
        private TRadarListItem _RadarListItem;
        private SydeMex.CyriTia.WPF.Desktop.GenericDataColumn _DataColumn;
        private TCubeTable _CubeTable;
        private TrsBITypeSet _BITypeSet;
        //
        public SydeMex.CyriTia.WPF.TCubeDimension CubeDimension
        {
            get { return _CubeDimension; }
        }
        public SydeMex.CyriTia.WPF.TCubeHierarchy CubeHierarchy
        {
            get { return _CubeHierarchy; }
        }
        public SydeMex.CyriTia.WPF.TCubeMeasure CubeMeasure
        {
            get { return _CubeMeasure; }
        }
        //
        public String Text
        {
            get { return _Text; }
        }
        public Object Data
        {
            get { return _Data; }
        }
        //
        public SydeMex.CyriTia.WPF.Desktop.GenericDataColumn DataColumn
        {
            get { return _DataColumn; }
        }
        public TCubeTable CubeTable
        {
            get { return _CubeTable; }
        }
        //
        internal TRadarListItem RadarListItem
        {
            get { return _RadarListItem; }
        }
        //
		public TrsBITypeSet BITypeSet
		{
            get	{ return _BITypeSet;}
        }
        //
        public TManagerArgs(SydeMex.CyriTia.WPF.TCubeDimension ACubeDimension, Object AData)
        {
            _CubeDimension = ACubeDimension;
            _Data = AData;
        }
        public TManagerArgs(SydeMex.CyriTia.WPF.TCubeDimension ACubeDimension) : this(ACubeDimension, null)
        {
        }
        //
        public TManagerArgs(String AText)
        {
            _Text = AText;
        }
        //
        public TManagerArgs(SydeMex.CyriTia.WPF.Desktop.GenericDataColumn ADataColumn, SydeMex.CyriTia.WPF.TCubeDimension ADim, TRadarListItem ARLI, TCubeTable ACubeTable)
        {
            _DataColumn = ADataColumn;
            _CubeDimension = ADim;
            _RadarListItem = ARLI;
            _CubeTable = ACubeTable;
        }
        //
        public TManagerArgs(TRadarListItem AItem, SydeMex.CyriTia.WPF.TCubeDimension ADim)
        {
            // Reads from AItem straight away, so a null item throws a NullReferenceException.
            // Every field except the dimension comes from the item, which makes this constructor
            // the fullest one.
            _DataColumn = AItem.DataColumn;
            _CubeDimension = ADim;
            _RadarListItem = AItem;
            _CubeTable = AItem.CubeTable;
            _BITypeSet = AItem.BIMembersTypeSet;
            //
            _CubeHierarchy = AItem.Hierarchy;
            _CubeMeasure = AItem.Measure;
            _Text = AItem.Text;
            _Data = AItem.Data;
        }
        /// <summary>
        /// Gives the same item-derived fields as above, with CubeDimension left null.
        /// </summary>
        public TManagerArgs(TRadarListItem AItem) : this(AItem, (SydeMex.CyriTia.WPF.TCubeDimension)null)
        {
        }
        //
        public TManagerArgs(SydeMex.CyriTia.WPF.Desktop.GenericDataColumn ADataColumn, SydeMex.CyriTia.WPF.TCubeDimension ADim, TRadarListItem ARLI, TCubeTable ACubeTable, TrsBITypeSet ABITypeSet)
        {
            _DataColumn = ADataColumn;
            _CubeDimension = ADim;
            _RadarListItem = ARLI;
            _CubeTable = ACubeTable;
            _BITypeSet = ABITypeSet;
        }
        //
        public TManagerArgs(SydeMex.CyriTia.WPF.Desktop.GenericDataColumn ADataColumn, TCubeTable ACubeTable)
        {
            _DataColumn = ADataColumn;            
        }
        //
        public TManagerArgs(SydeMex.CyriTia.WPF.TCubeHierarchy ACubeHierarchy)
        {
            _CubeHierarchy = ACubeHierarchy;
        }
        //
        public TManagerArgs(SydeMex.CyriTia.WPF.TCubeHierarchy ACubeHierarchy, TrsBITypeSet Aset)
        {
            _CubeHierarchy = ACubeHierarchy;
            _BITypeSet = Aset;
        }
        //
        public TManagerArgs(TCubeTable ACubeTable)
        {
            _CubeTable = ACubeTable;
        }
        //
        public TManagerArgs(TCubeTable ACubeTable, SydeMex.CyriTia.WPF.TCubeMeasure AMeasure)
        {
            _CubeTable = ACubeTable;
            _CubeMeasure = AMeasure;
        }
        //
        public TManagerArgs(TCubeTable ACubeTable, SydeMex.CyriTia.WPF.TCubeDimension ADim)
        {
            _CubeTable = ACubeTable;
            _CubeDimension = ADim;
        }
        //
		internal String DataColumn_Table_TableName
        {
            get 
			{
				// Falls back to the radar item's table when no data column was given. If both are
				// null, reading this property throws, so a caller using a constructor without
				// either must not read it.
				if (_DataColumn!=null) return _DataColumn.Table.TableName;
				return _RadarListItem.CubeTable.TableName;
			}
        }
        //
		internal String DataColumn_Caption
        {
            get 
			{
				// Returns Text when there is no data column. Text is null for constructors that
				// set neither, such as the one taking only a cube table.
				if (_DataColumn!=null) return _DataColumn.ColumnName;
				return _Text;
			}
        }

    }
    //
	internal class THierUDdata
    {
		private String _FormatString;
		private gprSs.TBIMembersType _BIMembersType;
        //
        public gprSs.TBIMembersType BIMembersType 
		{
			get{ return _BIMembersType;}
		}
        //
        public String FormatString 
		{
			get{return _FormatString;}
			set{_FormatString = value;}
		}
        //
        public THierUDdata(gprSs.TBIMembersType ABIMembersType, String AFormatString)
        {
			_BIMembersType = ABIMembersType;
			_FormatString = AFormatString; 
        }
        //
		public THierUDdata Clone() 
		{
			// Strings are immutable, so the clone shares no mutable state with the original.
			// Changing FormatString on one does not affect the other.
			return new THierUDdata(_BIMembersType,_FormatString);
		}

		public override string ToString()
		{
			// For example, a format of "0.00" gives type:"<member type>", format "0.00", with the
			// enum name in the first quotes.
			return String.Format("type:\"{0}\", format \"{1}\"",_BIMembersType, _FormatString);
		}
    }
    //
	internal class TrsBITypeSet : System.Collections.Generic.List<THierUDdata>
    {
        //
		public TrsBITypeSet()
        {
			Clear();
		}
        //
		public TrsBITypeSet(TrsBITypeSet args)
        {
			// Builds a copy of args made of cloned entries, or an empty list when args is null.
			Assign(args);
		}
		public void Assign(TrsBITypeSet args)
        {
			// Clearing first makes Assign replace the contents rather than append to them.
			Clear();
			if (args == null) return;
			foreach(THierUDdata hud in args)
            {
				// Cloning each entry makes the copy deep at the entry level. Editing a format
				// string in one set never shows up in the other.
				Add(hud.Clone());
			}
		}
        /// <summary>
        /// Youll find out if MemberTypeMenu item checked
        /// </summary>
        /// <param name="ArsBIType"></param>
        /// <returns></returns>
        internal bool Present(gprSs.TBIMembersType ArsBIType)
        {
            // Linear scan that returns true at the first entry with a matching type.
            foreach(THierUDdata hud in this)
            {
				if (hud.BIMembersType==ArsBIType)
                {
					return true;
				}
			}
			return false;
		}
        // just null is returned, if it is not defined
        internal THierUDdata FindBy(gprSs.TBIMembersType ArsBIType)
		{
			foreach(THierUDdata hud in this)
            {
				if (hud.BIMembersType == ArsBIType)
                {
					// Returns a clone, so setting FormatString on the result leaves the stored
					// entry unchanged. To change a stored format, remove the entry and add a new
					// one.
					return hud.Clone();
				}
			}
			return null;
		}
        //
		internal void AddMemberData(TMemberData m)
        {
            // Nothing checks for duplicates, so the same type can appear twice. Present and FindBy
            // then see the first entry. For example, after adding type A twice and calling
            // RemoveMember(A) once, one A remains and Present(A) is still true.
            Add(new THierUDdata(m.BIMembersType, m.FormatString));
		}
        //
		internal void RemoveMember(gprSs.TBIMembersType ArsBIType)
        {
			// The match is found first and removed after the loop. Removing inside foreach would
			// make the enumerator throw an InvalidOperationException.
			THierUDdata hud = null;
			foreach(THierUDdata h in this)
            {
				if (h.BIMembersType == ArsBIType)
                {
					hud = h;
					break;
				}
			}
			// Only the first matching entry is removed, and a type that is not present is silently
			// ignored.
			if (hud!=null)
				Remove(hud);
		}
    }
    //
    internal class TEventAfterManageringArgs : EventArgs
    {
        private Object _Data;
        public Object Data
        {
            get { return _Data; }
        }
        //
        public TEventAfterManageringArgs()
        {
            // With the parameterless constructor, Data is null.
            _Data = null;
        }
        //
        public TEventAfterManageringArgs(Object AData) : this()
        {
            // Chains to the parameterless constructor, which sets Data to null; this line then
            // overwrites it with the given value.
            _Data = AData;
        }
    }
}
