using System;
using System.IO;
using System.ComponentModel;

using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
    /// <summary>
    /// Working Directory class definition
    /// </summary>
    [Serializable]
    public class TWorkingDirectory : IStreamedObject
    {
        /// <summary>
        /// With the default true, the custom folder is ignored.
        /// </summary>
        internal bool fUseSystemTemp = true;
        internal string fCustomDirectory = "";

        /// <summary>
        /// <para>UseSystemTemp. Can be set to true or false.</para>
        /// <para>If it is set to true, renders the cube to use the system temporary directory.</para>
        /// </summary>
        [DefaultValue(true)]
        [Description("Tells the cube to use the system temporary directory as a working directory")]
        public bool UseSystemTemp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fUseSystemTemp;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                fUseSystemTemp = value;
            }
        }
        /// <summary>
        /// <para>CustomDirectory is the custom folder which will be used as working directory in case it is specified by the developer.</para>
        /// CustomDirectory can be set only if UseSystemTemp property is set to False. Otherwise CustomDirectory will not take any effect even if being set.
        /// </summary>
        [Description("Defines the custom working directory for the cube if other than system temporary directory is desired to be used")]
        [DefaultValue("")]
        public string CustomDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fCustomDirectory;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A null value throws here. A trimmed name gets a trailing separator, so "C:\work
                // " is stored as "C:\work\".
                string path = value.Trim();
                if (path == "")
                {
                    fCustomDirectory = "";
                }
                else
                {
                    // Assure a path ends with a backslash 
                    if (path[path.Length - 1] == Path.DirectorySeparatorChar)
                        fCustomDirectory = path;
                    else
                        fCustomDirectory = path + Path.DirectorySeparatorChar;
                }
            }
        }

        /// <summary>
        /// <para>GetDirectory method returns an actual directory which will be used in the cube as a working directory.</para>
        /// <para>The method removes traling blanks and assurres the directory ends with a backslash.</para>
        /// </summary>
        /// <returns>Actual working directory used by the cube</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDirectory()
        {
            // The system temp folder is used when it is asked for or when no custom folder is set.
            if (fUseSystemTemp || string.IsNullOrEmpty(fCustomDirectory))
                return Path.GetTempPath();

            // The trailing separator is checked again here, since the field can be set without
            // going through the property setter.
            string path = fCustomDirectory.Trim();
            // Assure a path ends with a backslash 
            if (path[path.Length - 1] == Path.DirectorySeparatorChar)
                return path;
            else
                return path + Path.DirectorySeparatorChar;
        }

        // RuntimeProperty
        // This property doesn't show up in Designer.
        [Browsable(false)]
        public string RandomDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Chosen once per instance and cached, so every index file of the data set lands
                // in the same subfolder even if settings change later.
                if (string.IsNullOrEmpty(fRandomDirectory))
                    fRandomDirectory = GetDirectory() + Path.GetRandomFileName() + Path.DirectorySeparatorChar;
                return fRandomDirectory;
            }
        }

        private string fRandomDirectory;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void PrepareDatasetDirectory()
        {
            var Folder = RandomDirectory;
            // An existing folder is emptied rather than recreated; the first file that cannot be
            // deleted stops the loop, and its error is ignored.
            if (Directory.Exists(Folder))
            {
                var Files = Directory.GetFiles(Folder);
                try
                {
                    foreach (var File in Files)
                        System.IO.File.Delete(File);
                }
                catch { }
            }
            else
                Directory.CreateDirectory(Folder);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CreateDatasetDirectory()
        {
            // Unlike PrepareDatasetDirectory, existing files are kept.
            var Folder = RandomDirectory;
            if (!Directory.Exists(Folder))
                Directory.CreateDirectory(Folder);
        }
        
        /// <summary>
        /// This function deletes a current Random Directory the cube is using.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DeleteDatasetDirectory()
        {
            var Folder = RandomDirectory;
            if (Directory.Exists(Folder))
            {
                try
                {
                    // Removes the folder with all its contents; any failure is ignored.
                    Directory.Delete(Folder, true);
                }
                catch {}
            }
        }

        #region IStreamedObject Members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IStreamedObject.WriteStream(System.IO.BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tsBeginOfWorkingDirectory);

            TStreamUtils.WriteTag(writer, Tags.tsUseSystemTemp);
            TStreamUtils.WriteBoolean(writer, fUseSystemTemp);
            
            TStreamUtils.WriteTag(writer, Tags.tsCustomDirectory);
            TStreamUtils.WriteString(writer, fCustomDirectory);
            
            TStreamUtils.WriteTag(writer, Tags.tsRandomDirectory);
            // The random folder is written, but ReadStream skips it, so a restored
            // instance always picks a new one.
            TStreamUtils.WriteString(writer, fRandomDirectory);
            
            TStreamUtils.WriteTag(writer, Tags.tsEndOfWorkingDirectory);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IStreamedObject.ReadStream(System.IO.BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tsBeginOfWorkingDirectory);


            bool done = false;
            while (!done)
            {
                Tags tag = TStreamUtils.ReadTag(reader);

                switch (tag)
                {
                    case Tags.tsEndOfWorkingDirectory:
                        done = true;
                        break;

                    case Tags.tsUseSystemTemp:
                        fUseSystemTemp = TStreamUtils.ReadBoolean(reader);
                        break;

                    case Tags.tsCustomDirectory:
                        fCustomDirectory = TStreamUtils.ReadString(reader);
                        break;

                    // Any other value up to the end tag is skipped.
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;
                }
            }
        }
        #endregion
    }
}
