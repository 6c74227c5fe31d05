using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.Examples.Data
{
    /// <summary>
    /// One page of photos as the photo service answers a query.
    /// </summary>
    [DataContract]
    public class PhotoQueryContext
    {
        public PhotoQueryContext()
        {
            this.Photos = new List<Photo>();
        }

        [DataMember(Name = "photos")]
        public List<Photo> Photos { get; set; }
    }
}
