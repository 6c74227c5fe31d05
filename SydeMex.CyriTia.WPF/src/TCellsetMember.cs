/*
 * Represents one node in a grid cell set's tree of row or column headers: it holds its member,
 * parent, level, children, attribute children and layout spans. Paging state is kept in the cell
 * set's FScrolledNodes dictionary under a key made from a level unique name and a member unique
 * name. CurrentPage reads that dictionary, and PageTo writes it and rebuilds the cell set.
 * IsInFrame uses the current page to decide visibility, and GetRowSpan and GetColSpan count only
 * visible descendants.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
	class TCellsetMember
	{
		internal TMember FMember = null;
		internal string FLineID;
		internal int FHierID;
		internal long FLineIdx;
		internal int FModeID;
		internal TCellsetMember FParent;
		internal TPossibleDrillActions FExpandStatus = TPossibleDrillActions.esCollapsed;
		internal bool FIsTotal = false;
		internal bool FIsPager = false;
		internal TCellsetLevel FLevel;
		internal byte FIndent = 0;
		internal int FColSpan, FRowSpan, FStartRow = 0, FStartColumn = 0;
		internal bool FIsRow;
		internal string FMeasureID = string.Empty;
		internal bool FAtypicalBehavior;
		internal int FSiblingsOrder;

		internal TCellSetMembers FChildren = new TCellSetMembers();
		internal TCellSetMembers FAttributes = new TCellSetMembers();

		internal bool Rendered = false;
		internal TInfoAttribute Attribute = null;
		internal MetaMember FMeta = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TCellsetMember(TMember AMember, TCellsetMember AParent, TCellsetLevel ALevel, bool IsRowArea,
			MetaMember meta)
		{
			FMember = AMember;
			FParent = AParent;
			FLevel = ALevel;
			FIsRow = IsRowArea;
			FMeta = meta;

			// The count is incremented on the level passed in, before any rebinding below.
			if (FLevel != null)
				FLevel.FCellsCount++;

			// If the member's own level differs, the node is rebound to the area's cell-set level
			// that wraps that level by reference. If no level matches, it keeps ALevel.
			if (AMember != null && (AMember.FLevel != ALevel.FLevel))
			{
				TCustomOLAPGrid grd = AMember.FLevel.GetGrid();
				List<TCellsetLevel> levels = IsRowArea ? grd.CellSet.FRowLevels : grd.CellSet.FColumnLevels;

				foreach (TCellsetLevel lvl in levels)
					if (object.ReferenceEquals(lvl.FLevel, AMember.FLevel))
					{
						FLevel = lvl;
						break;
					}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IEnumerable<TCellsetMember> AllChildren()
		{
			// Returns every descendant, gathered recursively, followed by this node. Union also
			// removes repeated entries.
			return FChildren.SelectMany(item => item.AllChildren()).Union(new TCellsetMember[] {this});
		}

		internal int CurrentPage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The key uses the level of the first sibling that is neither a pager nor a total,
				// so pager and total nodes share the data siblings' key. For example, level "[L]"
				// under parent "[P]" gives "[L]|[P]".
				string str = FLevel.FLevel.UniqueName + "|";
				if (FParent != null)
				{
					foreach (TCellsetMember m in FParent.FChildren)
					{
						if (m.FIsPager || m.FIsTotal)
							continue;
						str = m.FLevel.FLevel.UniqueName + "|";
						break;
					}
				}
				if ((FParent != null) && (FParent.FMember != null))
					str += FParent.FMember.UniqueName;
				int result = 1;
				// A missing key means page 1, because PageTo stores nothing for page 1.
				if (!FLevel.FLevel.GetGrid().FCellSet.FScrolledNodes.TryGetValue(str, out result))
					return 1;

				// Clamps the stored page to the page count. For example, 25 siblings at 10 per
				// page gives (24/10)+1 = 3.
				int tmp = ((this.GetList().FSiblingsCount - 1)/(FLevel.FLevel.PagerSettings.LinesInPage) + 1);
				return Math.Min(result, tmp);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PageTo(int page)
		{
			// Only pager nodes page. Here the key suffix is this node's own member name, not the
			// parent's.
			if (!FIsPager)
				return;
			string str = FLevel.FLevel.UniqueName + "|";
			if (FParent != null)
				foreach (TCellsetMember m in FParent.FChildren)
				{
					if (m.FIsPager || m.FIsTotal)
						continue;
					str = m.FLevel.FLevel.UniqueName + "|";
					break;
				}
			if (FMember != null)
				str += FMember.UniqueName;
			TCellSet cs = FLevel.FLevel.GetGrid().FCellSet;
			// The old entry is removed before Add so an existing key does not throw. Pages of 1 or
			// less are stored as absence.
			cs.FScrolledNodes.Remove(str);
			if (page > 1)
				cs.FScrolledNodes.Add(str, page);
			cs.Rebuild();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetRowSpan()
		{
			// Nodes that are not in the frame contribute 0, so a parent whose children have spans
			// 1, 1 and 0 gets a span of 2.
			if (!FIsRow)
				return FRowSpan;
			if (!this.IsInFrame)
				return 0;
			if ((FRowSpan <= 1) || (Attribute != null))
				return FRowSpan;

			int cnt = 0;
			foreach (TCellsetMember m in FChildren)
				cnt += m.GetRowSpan();

			return cnt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetColSpan()
		{
			if (FIsRow)
				return FColSpan;
			if (!this.IsInFrame)
				return 0;
			if ((FColSpan <= 1) || (Attribute != null))
				return FColSpan;

			int cnt = 0;

			foreach (TCellsetMember m in FChildren)
				cnt += m.GetColSpan();

			return cnt;
		}

		public bool IsInFrame
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (FLevel == null)
					return true;
				if (Attribute != null)
				{
					TCellsetMember m = FParent;
					// An attribute node takes the visibility of its nearest ancestor that is not
					// an attribute.
					while (m.Attribute != null)
						m = m.FParent;
					return m.IsInFrame;
				}
				if (FIsPager || FIsTotal)
					return true;
				if (FLevel.FLevel.FPagerSettings.AllowPaging)
				{
					TPagerSettings ps = FLevel.FLevel.FPagerSettings;
					int rem;
					// A node is visible when its page index equals CurrentPage-1. For example,
					// order 12 at 10 per page is index 1, so it shows on page 2.
					return (Math.DivRem(FSiblingsOrder, ps.LinesInPage, out rem) == (CurrentPage - 1));
				}
				// FIsPager is false here, so this returns true.
				return !FIsPager;
			}
		}

		public string DisplayName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (FIsPager || (FLevel == null))
					return "";
				if (FMember == null)
					return FLevel.FLevel != null ? FLevel.FLevel.TotalCaption : "";
				if ((Attribute == null) || (FMember.FCubeMember == null))
					return FMember.DisplayName;
				// The attribute value is used only when the cube level lists this attribute.
				return !FMember.FLevel.FCubeLevel.InfoAttributes.Contains(Attribute) ? FMember.DisplayName :
					FMember.FCubeMember.GetAttributeValue(Attribute.DisplayName);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ICubeAddress GetAddress()
		{
			string ms = FMeasureID;
			// An empty measure ID falls back to the cell set's default measure, if one exists.
			if ((ms == string.Empty) && (FLevel.FLevel.Grid.CellSet.FDefaultMeasure != null))
				ms = FLevel.FLevel.Grid.CellSet.FDefaultMeasure.UniqueName;
			ICubeAddress res = new ICubeAddress(FLevel.FLevel.Grid, FLineID, FHierID, FLineIdx, 
				ms, FModeID, 1);
			if (FMember != null)
			{
				switch (FMember.MemberType)
				{
					case TMemberType.mtMeasure:
						res.Tag = 2;
						break;
					case TMemberType.mtMeasureMode:
						res.Tag = 3;
						break;
				}
			}
			return res;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TCellSetMembers GetList()
		{
			TCellsetMember par = FParent;
			// A total is listed among its parent's siblings, so the lookup goes one level higher.
			if (FIsTotal && (par != null))
				par = par.FParent;
			if (par != null)
				return par.FChildren;

			// A top-level node belongs to the column members if it starts within the fixed rows,
			// and to the row members otherwise.
			return (FStartRow < FLevel.FLevel.Grid.FCellSet.FFixedRows) ? FLevel.FLevel.Grid.FCellSet.FColumnMembers :
				FLevel.FLevel.Grid.FCellSet.FRowMembers;
		}
	}
}
