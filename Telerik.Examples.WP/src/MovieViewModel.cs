using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Telerik.Examples.WP
{
    /// <summary>
    /// A movie of the top-50 list in Data/NetFlixTop50.xml; Ranking is its place in that list.
    /// </summary>
    public class MovieViewModel
    {
        public string Title { get; set; }
        public string Genre { get; set; }

        [XmlIgnore]
        public int Ranking { get; set; }

        /// <summary>Reads every movie of the list, ranked in file order.</summary>
        public static List<MovieViewModel> GetAllMovies()
        {
            using (XmlReader reader = XmlReader.Create("Data/NetFlixTop50.xml"))
            {
                var movies = (List<MovieViewModel>)new XmlSerializer(typeof(List<MovieViewModel>)).Deserialize(reader);
                for (int i = 0; i < movies.Count; i++)
                {
                    movies[i].Ranking = i + 1;
                }

                return movies;
            }
        }
    }
}
