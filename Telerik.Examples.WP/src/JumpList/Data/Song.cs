/*
 * Song carries flat track data, and its AlbumInfo property builds an AlbumInfo from AlbumID, Album
 * and Artist on first read and caches it. AlbumInfo equality and hash depend only on ID.
 */
using System;
namespace Telerik.Examples.WP.JumpList.Data
{
    public class Song
    {
        private AlbumInfo info;
		
        public AlbumInfo AlbumInfo
        {
            get
            {
                // Built once, so changing AlbumID, Album or Artist afterward does not update the
                // cached AlbumInfo.
                if (info == null)
                {
                    info = new AlbumInfo() { ID = this.AlbumID, Title = this.Album, ArtistName = this.Artist };
                }
                return info;
            }
        }

        public int AlbumID { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Name { get; set; }
    }

    public class AlbumInfo
    {
        public string Title { get; set; }
        public int ID { get; set; }
        public string ArtistName { get; set; }

        public override int GetHashCode()
        {
            return this.ID;
        }

        public override bool Equals(object obj)
        {
            var a = obj as AlbumInfo;
            // Title and ArtistName are ignored: albums with ID 3 but different titles compare
            // equal.
            return a != null && this.ID.Equals(a.ID);
        }
    }
}
