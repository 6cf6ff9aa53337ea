using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GalraNo.Faxing.FaxUtilities;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// The application data folder and the fax queues, kept in WorkingFolders.xml in the
    /// program's folder. Without the file the data folder is AppData beside the program and
    /// there are no queues.
    /// </summary>
    public static class WorkingFolders
    {
        private static bool m_loaded;
        private static string m_appDataFolder;
        private static FaxQueue[] m_faxQueues = new FaxQueue[0];

        /// <summary>
        /// The working-folders file's path.
        /// </summary>
        public static string Filename
        {
            get { return AppParams.AppDir + "WorkingFolders.xml"; }
        }

        /// <summary>
        /// Loads the file the first time, and again when reload is true; each queue read gets its
        /// routing rules.
        /// </summary>
        public static void Initialize(bool reload)
        {
            if (m_loaded && !reload)
            {
                return;
            }
            m_loaded = true;
            m_appDataFolder = AppParams.AppDir + "AppData" + Path.DirectorySeparatorChar;
            XmlNodeList queueNodes = null;
            if (File.Exists(Filename))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Filename);
                if (doc.DocumentElement["AppDataFolder"] != null)
                {
                    m_appDataFolder = doc.DocumentElement["AppDataFolder"].InnerText;
                }
                queueNodes = doc.DocumentElement.SelectNodes("FaxQueue");
            }
            FaxRoutingRuleDB.Instance.LoadData();
            List<FaxQueue> queues = new List<FaxQueue>();
            if (queueNodes != null)
            {
                foreach (XmlElement e in queueNodes)
                {
                    FaxQueue q = new FaxQueue(e.GetAttribute("FolderPath"), e.GetAttribute("DataSource"),
                        e.GetAttribute("LoginName"), e.GetAttribute("Password"), e.GetAttribute("DefaultTargetPath"));
                    q.LoadRules();
                    queues.Add(q);
                }
            }
            m_faxQueues = queues.ToArray();
        }

        /// <summary>
        /// Writes the file.
        /// </summary>
        public static void SaveFile()
        {
            Initialize(false);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter w = XmlWriter.Create(Filename, settings))
            {
                w.WriteStartElement("WorkingFolders");
                w.WriteElementString("AppDataFolder", m_appDataFolder);
                foreach (FaxQueue q in m_faxQueues)
                {
                    w.WriteStartElement("FaxQueue");
                    w.WriteAttributeString("FolderPath", q.FolderPath);
                    w.WriteAttributeString("DataSource", q.DataSource);
                    w.WriteAttributeString("LoginName", q.LoginName);
                    w.WriteAttributeString("Password", q.Password);
                    w.WriteAttributeString("DefaultTargetPath", q.DefaultTargetPath);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// The folder of the service's data.
        /// </summary>
        public static string AppDataFolder
        {
            get { Initialize(false); return m_appDataFolder; }
            set { Initialize(false); m_appDataFolder = value; }
        }

        /// <summary>
        /// The folder of the status and rule databases, made when missing.
        /// </summary>
        public static string FaxDbsFolder
        {
            get { return SubFolder("FaxDBs"); }
        }

        /// <summary>
        /// The folder of the service's log, made when missing.
        /// </summary>
        public static string FaxLogFolder
        {
            get { return SubFolder("Logs"); }
        }

        private static string SubFolder(string name)
        {
            string folder = FaxUtils.MakeDirPath(AppDataFolder) + name + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The fax queues in stored order.
        /// </summary>
        public static FaxQueue[] FaxQueues
        {
            get { Initialize(false); return m_faxQueues; }
        }

        /// <summary>
        /// Replaces the queues by count empty places, to be filled by SetFaxQueue.
        /// </summary>
        public static void ResetFaxQueues(int count)
        {
            Initialize(false);
            m_faxQueues = new FaxQueue[count];
        }

        /// <summary>
        /// Puts queue at index.
        /// </summary>
        public static void SetFaxQueue(int index, FaxQueue queue)
        {
            m_faxQueues[index] = queue;
        }
    }
}
