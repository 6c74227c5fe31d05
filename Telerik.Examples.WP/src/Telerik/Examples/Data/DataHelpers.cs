namespace Telerik.Examples.Data
{
#if SILVERLIGHT
using Microsoft.Data.OData.Atom;
using Microsoft.Data.OData.Query;
#endif

    #region Contextes

    /// <summary>
    /// Callback Method Signature for Photoquery
    /// </summary>
    public delegate void PhotoContextDeliveredCallback(PhotoQueryContext context);

    /// <summary>
    /// Callback Method Signature for Moviesquery
    /// </summary>
    public delegate void MoviesContextDeliveredCallback(MoviesQueryContext context);

    #endregion Contextes
}
