using System;
using System.Drawing;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Chooses the date parts (year, quarter, month...) and their format masks that a date column
    /// is split into. Edits the list item's BIMembersTypeSet; when the item already has a
    /// hierarchy (HierExist) each change is reported at once through OnBIChanged.
    /// </summary>
    internal class rsCubeEditBIList : Form
    {
        readonly TRadarListItem _Item;
        /// <summary>
        /// A copy of the set as it was when the form opened, restored on Cancel.
        /// </summary>
        readonly TrsBITypeSet _Original;
        readonly ListView _List = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None };
        readonly TextBox _Format = new TextBox { Dock = DockStyle.Bottom };
        /// <summary>
        /// Suppresses ItemChecked while FillList sets Checked. Otherwise each row added would
        /// rewrite the set before the fill is done.
        /// </summary>
        bool _Filling;
        /// <summary>
        /// Set when the item's set has been altered, so that Cancel restores it only then.
        /// </summary>
        bool _Changed;

        internal bool HierExist { get; set; }
        internal event TEventBIChanged OnBIChanged;
        internal event TEventBIChanged OnOkPressed;
        internal event TEventBIChanged OnResetClick;

        public rsCubeEditBIList(TRadarListItem AItem)
        {
            _Item = AItem;
            _Original = new TrsBITypeSet(AItem.BIMembersTypeSet);
            Text = RadarUtils.GetResStr("d_edNewCalculatedHierDateTime") + " - " + AItem.Text;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 380);
            _List.Columns.Add("", 170);
            _List.Columns.Add("", 120);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = RadarUtils.GetResStr("rsCancel"), DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = RadarUtils.GetResStr("rsOk"), DialogResult = DialogResult.OK };
            var reset = new Button { Text = RadarUtils.GetResStr("rsReset") };
            buttons.Controls.AddRange(new Control[] { cancel, ok, reset });
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_List);
            Controls.Add(_Format);
            Controls.Add(buttons);

            _List.ItemChecked += List_ItemChecked;
            _List.SelectedIndexChanged += (s, e) => _Format.Text = Selected == null ? "" : Selected.MemberData.FormatString;
            _Format.Leave += Format_Leave;
            reset.Click += Reset_Click;
            FormClosed += rsCubeEditBIList_FormClosed;
            FillList();
        }

        ListViewItemBI Selected
        {
            get { return _List.SelectedItems.Count == 0 ? null : (ListViewItemBI)_List.SelectedItems[0]; }
        }

        void FillList()
        {
            _Filling = true;
            _List.Items.Clear();
            foreach (TMemberData def in TDefMembers.Members)
            {
                // Catalogue entries are cloned, so editing a format here never changes
                // TDefMembers.
                var li = new ListViewItemBI(def.Clone()) { Text = def.Text };
                THierUDdata hud = _Item.BIMembersTypeSet.FindBy(def.BIMembersType);
                // A format already in the item's set overrides the catalogue default.
                if (hud != null) li.MemberData.FormatString = hud.FormatString;
                li.SubItems.Add(li.MemberData.FormatString);
                li.Checked = hud != null;
                _List.Items.Add(li);
            }
            _Filling = false;
        }

        /// <summary>The set keeps the catalogue order, whatever order the boxes were checked in.</summary>
        void StoreSet()
        {
            TrsBITypeSet set = _Item.BIMembersTypeSet;
            set.Clear();
            foreach (ListViewItemBI li in _List.Items)
                if (li.Checked) set.AddMemberData(li.MemberData);
            _Changed = true;
        }

        void Raise(TEventBIChanged AEvent)
        {
            // Events are raised only when HierExist is set. Otherwise the edits just stay on the
            // item.
            if (HierExist && AEvent != null)
                AEvent(this, new TEventBIChangedArgs(_Item.BIMembersTypeSet, _Item));
        }

        void List_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_Filling) return;
            StoreSet();
            Raise(OnBIChanged);
        }

        void Format_Leave(object sender, EventArgs e)
        {
            ListViewItemBI li = Selected;
            if (li == null || li.MemberData.FormatString == _Format.Text) return;
            li.MemberData.FormatString = _Format.Text;
            li.SubItems[1].Text = _Format.Text;
            // The format of an unchecked row stays on the row only. It enters the set when the row
            // is checked.
            if (!li.Checked) return;
            StoreSet();
            Raise(OnBIChanged);
        }

        void Reset_Click(object sender, EventArgs e)
        {
            TrsBITypeSet set = _Item.BIMembersTypeSet;
            TCubeEditorTool.ResetDefaultBIMembers(ref set);
            // ResetDefaultBIMembers takes the set by ref, so the possibly new set is stored back
            // on the item.
            _Item.BIMembersTypeSet = set;
            _Changed = true;
            FillList();
            Raise(OnResetClick);
        }

        /// <summary>Cancel puts the set back as it was, and rebuilds the hierarchy if it changed.</summary>
        void rsCubeEditBIList_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // A format typed but not yet left is committed before OnOkPressed is raised.
                Format_Leave(this, EventArgs.Empty);
                Raise(OnOkPressed);
                return;
            }
            if (!_Changed) return;
            // Assign restores the same set object, so everyone holding it sees the original again.
            _Item.BIMembersTypeSet.Assign(_Original);
            Raise(OnBIChanged);
        }

        internal void ShowEditor()
        {
            // The form is disposed when the dialog closes, so ShowEditor works only once per
            // instance.
            using (this)
                ShowDialog(_Item.FindForm());
        }
    }
}
