using System;
using System.Data.Services.Client;

namespace Telerik.Examples.WP.EBayOData
{
    /// <summary>
    /// The client of the eBay OData feed; the feed's address is given by the example.
    /// </summary>
    public class EBayData : DataServiceContext
    {
        public EBayData(Uri serviceRoot)
            : base(serviceRoot)
        {
            // The feed's items carry more fields than the list shows.
            this.IgnoreMissingProperties = true;
        }
    }
}
