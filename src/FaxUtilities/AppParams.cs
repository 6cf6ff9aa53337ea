using System;
using System.IO;
using System.Reflection;

namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// Where the program runs from and its version.
    /// </summary>
    public static class AppParams
    {
        private static string m_appDir;
        private static string m_appVer;

        /// <summary>
        /// Reads the folder and version of the program's exe.
        /// </summary>
        public static void Initialize()
        {
            Assembly exe = typeof(AppParams).Assembly;
            m_appDir = FaxUtils.MakeDirPath(Path.GetDirectoryName(exe.Location));
            m_appVer = exe.GetName().Version.ToString();
        }

        /// <summary>
        /// The folder of the program's exe, ending with a separator.
        /// </summary>
        public static string AppDir
        {
            get
            {
                if (m_appDir == null)
                {
                    Initialize();
                }
                return m_appDir;
            }
        }

        /// <summary>
        /// The assembly version of the program.
        /// </summary>
        public static string AppVer
        {
            get
            {
                if (m_appVer == null)
                {
                    Initialize();
                }
                return m_appVer;
            }
        }
    }
}
