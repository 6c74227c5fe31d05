/*
 * Keeps an undo and redo history of a cube's measures, dimensions and hierarchies as a list of
 * snapshots. TEditorHistory.SaveState builds a TCubeEditorState, which copies the cube into a
 * TCubeState. Undo, Redo and UndoAll pick a snapshot by index and call SetStateTo, which empties
 * the cube's lists and refills them with newly built clones. Because each restore clones again, a
 * snapshot's own objects are not handed to the cube, and one snapshot can be restored more than
 * once.
 */
using System.Collections.Generic;

namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Holds the copied measures and dimensions; the properties return the live lists, so callers
    /// fill them directly.
    /// </summary>
    internal class TCubeState
    {
        List<SydeMex.CyriTia.WPF.TCubeMeasure> ListMeas = new List<SydeMex.CyriTia.WPF.TCubeMeasure>();
        List<SydeMex.CyriTia.WPF.TCubeDimension> ListDim = new List<SydeMex.CyriTia.WPF.TCubeDimension>();

        public TCubeState()
        {
        }

        public List<SydeMex.CyriTia.WPF.TCubeMeasure> Measures { get { return ListMeas; } }
        public List<SydeMex.CyriTia.WPF.TCubeDimension> Dimentions { get { return ListDim; } }
    }

    internal class TCubeEditorState
    {
        TCubeState _CubeState;

        /// <summary>
        /// The snapshot is taken here, and the measures and dimensions it holds are new objects
        /// built by CloneMeasure and CloneDimention.
        /// </summary>
        public TCubeEditorState(ref SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            _CubeState = CloneCubeToState(ACube);
        }

        /// <summary>
        /// Both lists are cleared first, so anything in the cube that is not in the snapshot is
        /// dropped.
        /// </summary>
        public void SetStateTo(ref SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            ACube.Measures.Clear();
            ACube.Dimensions.Clear();

            SydeMex.CyriTia.WPF.TCubeMeasure CM;
            foreach (SydeMex.CyriTia.WPF.TCubeMeasure i1 in _CubeState.Measures)
            {//1
                CM = CloneMeasure(i1);
                ACube.Measures.Add(CM);
            }//for1

            SydeMex.CyriTia.WPF.TCubeDimension CD;
            SydeMex.CyriTia.WPF.TCubeHierarchy CH, CHCClone;
            foreach (SydeMex.CyriTia.WPF.TCubeDimension i1 in _CubeState.Dimentions)
            {//1
                CD = CloneDimention(i1);
                ACube.Dimensions.Add(CD);
                // Hierarchies are copied two levels deep, each hierarchy and its direct children,
                // and every copy is bound to the new dimension CD.
                foreach (SydeMex.CyriTia.WPF.TCubeHierarchy i2 in i1.Hierarchies)
                {
                    CH = CloneCubeHierarchy(i2, CD);
                    CD.Hierarchies.Add(CH);
                    foreach (SydeMex.CyriTia.WPF.TCubeHierarchy i3 in i2.ChildrenList)
                    {
                        CHCClone = CloneCubeHierarchy(i3, CD);
                        CH.ChildrenList.Add(CHCClone);
                    }
                }
            }//for1
        }

        TCubeState CloneCubeToState(SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            TCubeState result = new TCubeState();
            foreach (SydeMex.CyriTia.WPF.TCubeMeasure i1 in ACube.Measures)
            {//1
                result.Measures.Add(CloneMeasure(i1));
            }//for1

            SydeMex.CyriTia.WPF.TCubeDimension CD;
            SydeMex.CyriTia.WPF.TCubeHierarchy CH, CHCClone;
            foreach (SydeMex.CyriTia.WPF.TCubeDimension i1 in ACube.Dimensions)
            {//1
                // Dimensions with no cube and hierarchies with no dimension are initialised on the
                // source cube itself before copying, so taking a snapshot can change the cube.
                if (i1.Cube == null)
                {
                    i1.Init(ACube);
                }
                CD = CloneDimention(i1);
                result.Dimentions.Add(CD);
                foreach (SydeMex.CyriTia.WPF.TCubeHierarchy i2 in i1.Hierarchies)
                {
                    if (i2.Dimension == null) { i2.Init(i1); }
                    CH = CloneCubeHierarchy(i2, CD);
                    CD.Hierarchies.Add(CH);
                    foreach (SydeMex.CyriTia.WPF.TCubeHierarchy i3 in i2.ChildrenList)
                    {
                        CHCClone = CloneCubeHierarchy(i3, CD);
                        CH.ChildrenList.Add(CHCClone);
                    }
                }
            }//for1
            return result;
        }

        SydeMex.CyriTia.WPF.TCubeMeasure CloneMeasure(SydeMex.CyriTia.WPF.TCubeMeasure ACM)
        {
            return new SydeMex.CyriTia.WPF.TCubeMeasure()
            {
                CalculatedByRows = ACM.CalculatedByRows
                ,
                SourceField = ACM.SourceField
                ,
                FDisplayName = ACM.FDisplayName
                ,
                FDataTable = ACM.FDataTable
            };
        }

        SydeMex.CyriTia.WPF.TCubeDimension CloneDimention(SydeMex.CyriTia.WPF.TCubeDimension ADim)
        {
            // Only the display name is carried over; the callers add the hierarchies afterwards.
            return new SydeMex.CyriTia.WPF.TCubeDimension() { FDisplayName = ADim.DisplayName };
        }

        SydeMex.CyriTia.WPF.TCubeHierarchy CloneCubeHierarchy(SydeMex.CyriTia.WPF.TCubeHierarchy ACH, SydeMex.CyriTia.WPF.TCubeDimension ACD)
        {
            // Init runs after Clone so the copy is bound to the dimension passed in.
            SydeMex.CyriTia.WPF.TCubeHierarchy result = ACH.Clone();
            result.Init(ACD);
            return result;
        }
    }

    internal class TEditorHistory
    {
        public TCubeEditor CubeEditor { get { return _CubeEditor; } }

        /// <summary>
        /// _Position is the index of the current snapshot in ListHistory, and -1 while nothing has
        /// been saved.
        /// </summary>
        int _Position;
        List<TCubeEditorState> ListHistory = new List<TCubeEditorState>();
        internal bool Enabled = true;
        TCubeEditor _CubeEditor;

        public TEditorHistory(TCubeEditor ACubeEditor)
        {
            _CubeEditor = ACubeEditor;
            _Position = -1;
        }

        public void SaveState(SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            TCubeEditorState CurCES = new TCubeEditorState(ref ACube);

            // Saving after an undo drops the redo branch. For example, with 3 snapshots and
            // _Position 0, indexes 2 and 1 are removed, the new snapshot lands at index 1, and
            // _Position becomes 1.
            if (_Position < ListHistory.Count - 1)
            {//2
                while (_Position < ListHistory.Count - 1)
                {//3
                    ListHistory.RemoveAt(ListHistory.Count - 1);
                }//while3
            }//if2
            ListHistory.Add(CurCES);
            _Position = ListHistory.Count - 1;
        }

        public void Undo(ref SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            if (!IsCanUndo) return;
            // Index 0 is the baseline, since IsCanUndo needs _Position above 0. The pre-decrement
            // picks the previous snapshot, so from position 2 index 1 is restored.
            TCubeEditorState ETS = ListHistory[--_Position];
            ETS.SetStateTo(ref ACube);
        }

        public void Redo(ref SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            if (!IsCanRedo) return;
            // The pre-increment picks the next snapshot; IsCanRedo holds only while _Position is
            // below the last index.
            TCubeEditorState ETS = ListHistory[++_Position];
            ETS.SetStateTo(ref ACube);
        }
        public bool IsCanUndo { get { return ((_Position > 0) && (ListHistory.Count > 0)); } }
        public bool IsCanRedo { get { return (_Position > -1) && (_Position < ListHistory.Count - 1); } }

        public void Clear()
        {
            // Keeps only the first snapshot and makes it current. On an empty list _Position still
            // becomes 0, and both IsCanUndo and IsCanRedo then return false.
            while (ListHistory.Count > 1)
            {
                ListHistory.RemoveAt(1);
            }
            _Position = 0;
        }

        public void UndoAll(ref SydeMex.CyriTia.WPF.Desktop.TOLAPCube ACube)
        {
            // Restores the first snapshot and leaves _Position where it was.
            if (ListHistory.Count == 0) return;
            TCubeEditorState ETS = ListHistory[0];
            ETS.SetStateTo(ref ACube);
        }

    }
}
