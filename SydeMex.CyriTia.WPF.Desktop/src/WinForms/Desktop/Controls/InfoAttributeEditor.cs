/*
 * Builds a modal dialog listing the columns of the hierarchy's data table, except its
 * DisplayField. A column is pre-checked when an info attribute already has it as SourceField. The
 * private constructor makes Show the only way in. Show applies the choices on OK through Apply,
 * which keeps InfoAttributes in step with the checks.
 */
using System.Drawing;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Desktop;

namespace SydeMex.WinForms.Desktop.Controls
{
    /// <summary>
    /// Chooses which columns of a hierarchy's table are shown as info attributes of its members.
    /// </summary>
    internal class InfoAttributeEditor : Form
    {
        readonly TCubeHierarchy _Hierarchy;
        readonly CheckedListBox _Columns = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        InfoAttributeEditor(TCubeHierarchy AHierarchy)
        {
            _Hierarchy = AHierarchy;
            Text = RadarUtils.GetResStr("rsInfoAttributesEditor") + " - " + AHierarchy.DisplayName;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 320);
            // With right-to-left flow and Cancel added first, Cancel sits at the right edge and OK
            // to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = RadarUtils.GetResStr("rsCancel"), DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = RadarUtils.GetResStr("rsOk"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_Columns);
            Controls.Add(buttons);

            // Columns are listed only when the hierarchy has a Dimension whose Cube is a TOLAPCube
            // with a data source and the table is found. Otherwise the list stays empty and OK
            // changes nothing.
            TOLAPCube cube = AHierarchy.Dimension == null ? null : AHierarchy.Dimension.Cube as TOLAPCube;
            GenericDataTable table = cube == null || cube.fDataSource == null ? null : cube.fDataSource.Tables[AHierarchy.DataTable];
            if (table != null)
                foreach (GenericDataColumn c in table.Columns)
                    if (c.ColumnName != AHierarchy.DisplayField)
                        _Columns.Items.Add(c.ColumnName, FindBySource(c.ColumnName) != null);
        }

        /// <summary>
        /// Returns the first attribute whose SourceField equals the field by exact, case-sensitive
        /// string comparison, or null.
        /// </summary>
        TInfoAttribute FindBySource(string AField)
        {
            foreach (TInfoAttribute a in _Hierarchy.InfoAttributes)
                if (a.SourceField == AField) return a;
            return null;
        }

        /// <summary>
        /// Shows the editor; on OK, checked columns without an attribute get one and unchecked
        /// columns lose theirs.
        /// </summary>
        public static DialogResult Show(TCubeHierarchy AHierarchy, IWin32Window AOwner)
        {
            // The form is disposed only after Apply has read the check states.
            using (var f = new InfoAttributeEditor(AHierarchy))
            {
                DialogResult result = f.ShowDialog(AOwner);
                if (result == DialogResult.OK)
                    f.Apply();
                return result;
            }
        }

        /// <summary>
        /// Example: column A is checked and has no attribute, so it gains one named A that shows as
        /// a tooltip. Column B is unchecked and has one, so that attribute is removed. Attributes
        /// whose source is not in the list, such as the DisplayField, are left untouched.
        /// </summary>
        void Apply()
        {
            for (int i = 0; i < _Columns.Items.Count; i++)
            {
                string field = (string)_Columns.Items[i];
                TInfoAttribute a = FindBySource(field);
                if (_Columns.GetItemChecked(i) && a == null)
                    _Hierarchy.InfoAttributes.Add(new TInfoAttribute { DisplayName = field, SourceField = field,
                        DisplayMode = AttributeDispalyMode.ShowTooltip, LinkerHierarchy = _Hierarchy });
                else if (!_Columns.GetItemChecked(i) && a != null)
                    _Hierarchy.InfoAttributes.Remove(a);
            }
        }
    }
}
