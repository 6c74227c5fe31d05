/*
 * Pairs the display text kept by TCheckBoxItemBase with a payload of any type T, so an item shows
 * its text through ToString while carrying its value.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WinForms.Common
{
    #region TCheckBoxItem Class

    internal class TCheckBoxItem<T> : TCheckBoxItemBase
	{
        #region Class Properties

        private T _Data;

        public T Data
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Data;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_Data = value;
			}
		}

        #endregion //Class Properties

        #region Class Methods

        /// <summary>
        /// The text is passed to the base class; AData is stored as given and can be replaced later
        /// through Data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TCheckBoxItem(string AText, T AData)
			: base(AText)
		{
            _Data = AData;
        }
        
        #endregion //Class Methods
    }

    #endregion //TCheckBoxItem Class
}
