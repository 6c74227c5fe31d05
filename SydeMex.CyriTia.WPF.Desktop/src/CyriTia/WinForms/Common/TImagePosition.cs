using System.ComponentModel;

namespace SydeMex.CyriTia.WinForms.Common
{
    /// <summary>
    /// Image position
    /// </summary>
    [Description("The position of the image in the cell")]
    public enum TImagePosition
    {
        /// <summary>
        /// Left on text
        /// </summary>
        [Description("Left on text")]
        ipLeftOnText = 0,
        /// <summary>
        /// Right on text
        /// </summary>
        [Description("Right on text")]
        ipRightOnText = 1,
        /// <summary>
        /// Top on text
        /// </summary>
        [Description("Top on text")]
        ipTopOnText = 2,
        /// <summary>
        /// Bottom on text
        /// </summary>
        [Description("Bottom on text")]
        ipBottomOnText = 3,
        /// <summary>
        /// Under on text
        /// </summary>
        [Description("Under on text")]
        ipUnderText = 4
    }
}
