/*
 * Holds the text of a list item and returns it from ToString, so controls that display items by
 * calling ToString show this text. The generic subclass adds a data value.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WinForms.Common
{
    #region TCheckBoxItemBase Class

    internal class TCheckBoxItemBase
	{
        #region Class Properties

        private string _Text;

        public string Text
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Text;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_Text = value;
			}
		}

        #endregion //Class Properties

        #region Class Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TCheckBoxItemBase(string AText)
		{
            _Text = AText;
		}

        /// <summary>
        /// Returns whatever Text was last set to, unchanged, null included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
		{
            return _Text;
        }

        #endregion //Class Methods
    }

    #endregion //TCheckBoxItemBase Class
}
