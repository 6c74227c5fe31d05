using System.Runtime.Serialization;

namespace Telerik.Examples.Data
{
    /// <summary>
    /// One photo of the photo service: its name and the address of its picture.
    /// </summary>
    [DataContract]
    public class Photo
    {
        [DataMember(Name = "name")]
        public string Title { get; set; }

        [DataMember(Name = "image_url")]
        public string ImageUrl { get; set; }
    }
}
