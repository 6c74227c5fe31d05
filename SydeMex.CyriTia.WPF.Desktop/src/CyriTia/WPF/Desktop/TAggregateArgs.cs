using System;
using System.Collections;

namespace SydeMex.CyriTia.WPF.Desktop
{
    /// <summary>
    /// Passed to TOLAPCube.OnAggregate for each cell of an Array measure: the handler folds Array
    /// into Result.
    /// </summary>
    public class TAggregateArgs : EventArgs
    {
        internal IList fArray;
        internal TCubeMeasure fCubeMeasure;
        internal Type fDataType;
        internal Type fOriginalColumnType;
        internal object fResult;

        /// <summary>The fact values of the cell.</summary>
        public IList Array
        {
            get { return fArray; }
        }

        public TCubeMeasure CubeMeasure
        {
            get { return fCubeMeasure; }
        }

        /// <summary>The type the cell values take (see Info.NormilizeType).</summary>
        public Type DataType
        {
            get { return fDataType; }
        }

        public Type OriginalColumnType
        {
            get { return fOriginalColumnType; }
        }

        public object Result
        {
            get { return fResult; }
            set { fResult = value; }
        }
    }
}
