namespace Telerik.Examples.WP.DataForm.Data
{
    /// <summary>
    /// Defines the flight cabin types.
    /// </summary>
    public enum CabinTypes
    {
        /// <summary>
        /// The economy cabin
        /// </summary>
        Economy,

        /// <summary>
        /// The business cabin
        /// </summary>
        Business,
    }
}
