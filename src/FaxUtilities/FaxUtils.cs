using System;
using System.IO;

namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// Path helpers.
    /// </summary>
    public static class FaxUtils
    {
        /// <summary>
        /// The path ending with one directory separator; an empty path stays empty.
        /// </summary>
        public static string MakeDirPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return path.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        }
    }
}
