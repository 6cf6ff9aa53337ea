using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;

namespace GalraNo.AutoUpgrade
{
    /// <summary>
    /// Reads an upgrade manifest from the update server and installs the files it lists that are
    /// missing from the program's folder or older there. The manifest:
    /// &lt;Manifest&gt;&lt;File Name="a.exe" Version="1.2.3.4" Size="12345" /&gt;...&lt;/Manifest&gt;,
    /// each file served from the manifest's folder.
    /// </summary>
    public class AutoUpgrade
    {
        private readonly Uri m_manifestUri;
        private readonly string m_folder;
        private readonly List<File> m_upgradeFiles = new List<File>();

        /// <summary>
        /// A file the manifest lists.
        /// </summary>
        public class File
        {
            private readonly string m_name;
            private readonly string m_version;
            private readonly long m_size;

            /// <summary>
            /// A file by name, version and size in bytes.
            /// </summary>
            public File(string name, string version, long size)
            {
                m_name = name;
                m_version = version;
                m_size = size;
            }

            /// <summary>
            /// The file's name in the program's folder.
            /// </summary>
            public string Name
            {
                get { return m_name; }
            }

            /// <summary>
            /// The file's version, such as 1.2.3.4.
            /// </summary>
            public string Version
            {
                get { return m_version; }
            }

            /// <summary>
            /// The file's size in bytes.
            /// </summary>
            public long Size
            {
                get { return m_size; }
            }
        }

        private AutoUpgrade(string manifestUrl)
        {
            m_manifestUri = new Uri(manifestUrl);
            m_folder = Path.GetDirectoryName(typeof(AutoUpgrade).Assembly.Location);
        }

        /// <summary>
        /// The upgrade for the manifest at manifestUrl.
        /// </summary>
        public static AutoUpgrade Create(string manifestUrl)
        {
            return new AutoUpgrade(manifestUrl);
        }

        /// <summary>
        /// The files found newer by the last IsUpgradeAvailable.
        /// </summary>
        public List<File> UpgradeFiles
        {
            get { return m_upgradeFiles; }
        }

        /// <summary>
        /// Reads the manifest; true when a file it lists is missing from the program's folder or
        /// older there. False when the manifest cannot be read.
        /// </summary>
        public bool IsUpgradeAvailable()
        {
            return IsUpgradeAvailable(false);
        }

        /// <summary>
        /// As IsUpgradeAvailable(), and with install also downloads each newer file into the
        /// program's folder in place of the old one.
        /// </summary>
        public bool IsUpgradeAvailable(bool install)
        {
            m_upgradeFiles.Clear();
            XmlDocument manifest = new XmlDocument();
            using (WebClient client = new WebClient())
            {
                try
                {
                    manifest.LoadXml(client.DownloadString(m_manifestUri));
                }
                catch (Exception)
                {
                    return false;
                }
                foreach (XmlElement e in manifest.DocumentElement.SelectNodes("File"))
                {
                    File f = new File(e.GetAttribute("Name"), e.GetAttribute("Version"), long.Parse(e.GetAttribute("Size"), CultureInfo.InvariantCulture));
                    if (IsNewer(f))
                    {
                        m_upgradeFiles.Add(f);
                    }
                }
                if (install)
                {
                    foreach (File f in m_upgradeFiles)
                    {
                        string target = Path.Combine(m_folder, f.Name);
                        string download = target + ".download";
                        client.DownloadFile(new Uri(m_manifestUri, f.Name), download);
                        System.IO.File.Delete(target);
                        System.IO.File.Move(download, target);
                    }
                }
            }
            return m_upgradeFiles.Count > 0;
        }

        /// <summary>
        /// True when the file is missing here or its file version is lower than the manifest's;
        /// a file without a version counts as 0.0.
        /// </summary>
        private bool IsNewer(File f)
        {
            string local = Path.Combine(m_folder, f.Name);
            if (!System.IO.File.Exists(local))
            {
                return true;
            }
            Version localVersion;
            if (!Version.TryParse(FileVersionInfo.GetVersionInfo(local).FileVersion, out localVersion))
            {
                localVersion = new Version(0, 0);
            }
            return new Version(f.Version) > localVersion;
        }
    }
}
