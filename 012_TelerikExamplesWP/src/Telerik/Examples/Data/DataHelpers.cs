namespace Telerik.Examples.Data
{
using System.Data.Services.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.Netflix.Data;
#if SILVERLIGHT
using Microsoft.Data.OData.Atom;
using Microsoft.Data.OData.Query;
#endif
using Telerik.Windows.Data.Product;
using Telerik.Windows.Data.QueryOperations;
using Telerik.Windows.Examples.Web;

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
