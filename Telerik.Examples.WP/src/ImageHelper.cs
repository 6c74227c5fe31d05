using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Telerik.Examples.WP
{
    public static class ImageHelper
    {
        /// <summary>
        /// The trailing dot is needed because resource names are built as Namespace + folder + file
        /// name.
        /// </summary>
        public const string Namespace = "Telerik.Examples.WP."; 
        /// <summary>
        /// Loads the image names from the given folder in the root of the application
        /// </summary>
        public static string[] LoadImageNames(string folder)
        {
            List<string> result = new List<string>();

            // get all the manifest resource names for the execution assembly
            string[] names = typeof(MainPage).Assembly.GetManifestResourceNames();

            // iterate them
            foreach (string name in names)
            {
                // and select the ones which contain the image folder name
                if (name.Contains(folder))
                {
                    // Contains matches the folder text anywhere in the name, and Replace strips
                    // the prefix: with folder "Images.", "Telerik.Examples.WP.Images.a.png"
                    // becomes "a.png".
                    result.Add(name.Replace(Namespace + folder, string.Empty));
                }
            }

            // return the found names
            return result.ToArray();
        }

        /// <summary>
        /// Loads the images from the current assembly given the matching pattern, e.g. "Category.BackImages."
        /// </summary>
        public static BitmapImage[] LoadImages(string matchPattern)
        {
            // get the current assembly
            var assembly = typeof(MainPage).Assembly;

            // get all the manifest resource names from that assembly
            string[] names = assembly.GetManifestResourceNames();

            // create the list that we are going to add items to
            List<BitmapImage> resultList = new List<BitmapImage>();

            // iterate the names
            foreach (string name in names)
            {
                // select the ones that contain the given match pattern
                if (name.Contains(matchPattern))
                {
                    // create a new bitmap image for this resource
                    var sampleImage = new BitmapImage();
                    // set the source to the resource
                    sampleImage.SetSource(assembly.GetManifestResourceStream(name));

                    // add it to the list
                    resultList.Add(sampleImage);
                }
            }
            // return the list as an array
            return resultList.ToArray();
        }

        /// <summary>
        /// Names are expected in the form LoadImageNames returns, relative to Namespace + folder.
        /// </summary>
        public static BitmapImage[] LoadImages(string[] names, string folder)
        {
            var assembly = typeof(MainPage).Assembly;

            List<BitmapImage> resultList = new List<BitmapImage>();
            // The result keeps the order of names, one image per entry.
            for (int i = 0; i < names.Length; i++)
            {
                var sampleImage = new BitmapImage();
                // GetManifestResourceStream returns null when no resource has that name.
                sampleImage.SetSource(assembly.GetManifestResourceStream(Namespace + folder + names[i]));
                resultList.Add(sampleImage);
            }

            return resultList.ToArray();
        }
    }
}
