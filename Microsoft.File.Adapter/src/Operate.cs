using System;
using System.Text;
using System.IO;

namespace Microsoft.File.Adapter {
    /// <summary>
    /// Do some File operation: Upload, Move, Copy, Write
    /// </summary>
    public class Operate {

        /// <param name="filePath">path</param>
        public static void CreateDirectory(string filePath) {
            if(!Directory.Exists(filePath)) {
                Directory.CreateDirectory(filePath);
            }
        }

        /// <summary>
        /// /Copyfile
        /// </summary>
        /// <param name="sourceFile">Original file path</param>
        /// <param name="destinationFile">Copy file path</param>
        public static void Copy(string sourceFile, string destinationFile) {
            System.IO.File.Copy(sourceFile, destinationFile, true);
        }

        /// <summary>
        /// /Move file
        /// </summary>
        /// <param name="sourceFile">Original file path</param>
        /// <param name="destinationFile">Move file path</param>
        public static void Move(string sourceFile, string destinationFile) {
            System.IO.File.Move(sourceFile, destinationFile);
        }

        /// <summary>
        /// Write text into file
        /// </summary>
        /// <param name="file">FilePath</param>
        /// <param name="contents">Content</param>
        /// <param name="encode">Encode Format</param>
        public static void Write(string file, string contents, Encoding encode) {
            //Check whether path exist
            string directory = Path.GetDirectoryName(file);
            if(!string.IsNullOrEmpty(directory)) {
                CreateDirectory(directory);
            }
            System.IO.File.WriteAllText(file, contents, encode);
        }

        /// <summary>
        /// Delete file
        /// </summary>
        public static void Delete(string filepath) {
            System.IO.File.Delete(filepath);
        }

        public static void DeleteDirectory(string filePath) {
            if(Directory.Exists(Path.GetDirectoryName(filePath))) {
                Directory.Delete(Path.GetDirectoryName(filePath), true);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        }

    }
}
