/*
 * Date-part member types for a list view are described and catalogued here. TMemberData pairs a
 * localized label with a TBIMembersType, a flag for whether it is shown by default, and a format
 * mask taken from RadarUtils.GetBIFormatMask. TDefMembers builds a fixed catalog of these once and
 * hands out copies, either one by type or as a default TrsBITypeSet. ListViewItemBI attaches a
 * TMemberData to a list row, and TEventBIChangedArgs carries a changed set with its list item.
 */
using System;
using System.Collections.Generic;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

using System.Runtime.CompilerServices;
namespace SydeMex.WinForms.Desktop
{
	/// <summary>
	/// List row that carries its TMemberData, fixed at construction, plus a settable Rectangle that
	/// the row itself never reads or changes.
	/// </summary>
	internal class ListViewItemBI : ListViewItem
	{
		private Rectangle _Rectangle;
		private TMemberData _MemberData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListViewItemBI(TMemberData AMemberData)
		{
			_MemberData = AMemberData;
		}
		public Rectangle Rectangle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Rectangle;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_Rectangle = value;
			}
		}

		public TMemberData MemberData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _MemberData;
			}
		}

	}


	/// <summary>
	/// One selectable date part. Text and type are fixed at construction, while FormatString starts
	/// as the type's default mask and can be replaced later.
	/// </summary>
	internal class TMemberData
	{

		private String _Text;
		private Boolean _ShowDef;
		private TBIMembersType _BIMembersType;
		private String _FormatString;

		public TBIMembersType BIMembersType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _BIMembersType;
			}
		}
		public String FormatString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _FormatString;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_FormatString = value;
			}
		}

		public Boolean ShowDef
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ShowDef;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TMemberData(String s1, TBIMembersType ABIMembersType, Boolean AShowDef)
		{
			_Text = s1;
			_BIMembersType = ABIMembersType;
			_ShowDef = AShowDef;
			_FormatString = RadarUtils.GetBIFormatMask(ABIMembersType);
		}

		/// <summary>
		/// The copy is built through the constructor, so its FormatString is the type's default
		/// mask again, not any value assigned to this instance's FormatString.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TMemberData Clone()
		{
			TMemberData FResult = new TMemberData(Text, BIMembersType, ShowDef);
			return FResult;
		}

		/// <summary>
		/// Returning the label lets list controls that show items via ToString display the
		/// localized text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return _Text;
		}

		public String Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Text;
			}
		}

	}

	/// <summary>
	/// Shared catalog of the fourteen date parts, from year down to second, with labels read from
	/// resources when the class is first used.
	/// </summary>
	internal static class TDefMembers
	{
		private static List<TMemberData> _List;
		internal static List<TMemberData> Members
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _List;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static TDefMembers()
		{
			_List = new List<TMemberData>();

			// Only year, quarter and long month pass true here, so these three make up the default
			// set.
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edYear"), TBIMembersType.bimtYear, true));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edHalfYear"), TBIMembersType.bimtHalfYear, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edQuarter"), TBIMembersType.bimtQuarter, true));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edMonthLong"), TBIMembersType.bimtMonthLong, true));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edMonthShort"), TBIMembersType.bimtMonthShort, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edMonthNumber"), TBIMembersType.bimtMonthNumber, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edWeekOfYear"), TBIMembersType.bimtWeek, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edDayOfYear"), TBIMembersType.bimtYearDay, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edDayOfMonth"), TBIMembersType.bimtMonthDay, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edDayOfWeekLong"), TBIMembersType.bimtWeekDayLong, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edDayOfWeekShort"), TBIMembersType.bimtWeekDayShort, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edHour"), TBIMembersType.bimtHour, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edMinute"), TBIMembersType.bimtMinute, false));
			_List.Add(new TMemberData(RadarUtils.GetResStr("d_edSecond"), TBIMembersType.bimtSecond, false));
		}

		/// <summary>
		/// Returns a clone of the first entry whose type matches, or null if no entry has it.
		/// Callers may change the clone's FormatString without affecting the shared catalog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TMemberData FindByBIMember(TBIMembersType arg)
		{
			foreach (TMemberData MemberData in _List)
			{
				if (MemberData.BIMembersType == arg)
					return MemberData.Clone();
			}
			return null;
		}

		/// <summary>
		/// Builds a new set on each call, holding clones of the ShowDef entries in catalog order,
		/// so with the entries above it contains year, quarter and long month.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TrsBITypeSet GetDefaultSet()
		{
			TrsBITypeSet FResult = new TrsBITypeSet();
			foreach (TMemberData MemberData in _List)
			{
				if (MemberData.ShowDef)
				{
					FResult.AddMemberData(MemberData.Clone());
				}
			}
			return FResult;
		}
	}


	/// <summary>
	/// Event data that passes a TrsBITypeSet together with the TRadarListItem it belongs to. Both
	/// are read-only after construction.
	/// </summary>
	internal class TEventBIChangedArgs : EventArgs
	{
		private TrsBITypeSet _BITypeSet;
		private TRadarListItem _ListItem;
		internal TrsBITypeSet BITypeSet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _BITypeSet;
			}
		}

		public TRadarListItem ListItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ListItem;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TEventBIChangedArgs(TrsBITypeSet ABITypeSet, TRadarListItem AListItem)
		{
			_BITypeSet = ABITypeSet;
			_ListItem = AListItem;
		}
	}
}
