using System;
using System.Globalization;
using System.IO;
using System.Xml;
using GalraNo.Faxing.FaxUtilities;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// The fax routing server's settings, kept in ServerParams.xml in the program's folder, the
    /// file the service reads. Defaults stand where the file or a value is missing.
    /// </summary>
    public static class ServerParams
    {
        private static bool m_loaded;
        private static LogLevel m_logLevel;
        private static int m_logFileSize;
        private static int m_httpPort;
        private static string m_smtpServer;
        private static int m_smtpPort;
        private static string m_adminEmail;
        private static TimeSpan m_dataMaintenanceRunTime;
        private static int m_agedData;
        private static int m_purgeLogFilesDays;
        private static int m_dbHealthCheckInterval;

        /// <summary>
        /// The settings file's path.
        /// </summary>
        public static string Filename
        {
            get { return AppParams.AppDir + "ServerParams.xml"; }
        }

        /// <summary>
        /// Loads the settings file the first time, and again when reload is true.
        /// </summary>
        public static void Initialize(bool reload)
        {
            if (m_loaded && !reload)
            {
                return;
            }
            m_loaded = true;
            XmlElement root = null;
            if (File.Exists(Filename))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Filename);
                root = doc.DocumentElement;
            }
            m_logLevel = (LogLevel)Enum.Parse(typeof(LogLevel), Read(root, "LogLevel", "MODINFO"));
            m_logFileSize = int.Parse(Read(root, "LogFileSize", "1024"), CultureInfo.InvariantCulture);
            m_httpPort = int.Parse(Read(root, "HttpPort", "8085"), CultureInfo.InvariantCulture);
            m_smtpServer = Read(root, "SmtpServer", "localhost");
            m_smtpPort = int.Parse(Read(root, "SmtpPort", "25"), CultureInfo.InvariantCulture);
            m_adminEmail = Read(root, "AdminEmail", string.Empty);
            m_dataMaintenanceRunTime = TimeSpan.Parse(Read(root, "DataMaintenanceRunTime", "02:00:00"), CultureInfo.InvariantCulture);
            m_agedData = int.Parse(Read(root, "AgedData", "30"), CultureInfo.InvariantCulture);
            m_purgeLogFilesDays = int.Parse(Read(root, "PurgeLogFilesDays", "60"), CultureInfo.InvariantCulture);
            m_dbHealthCheckInterval = int.Parse(Read(root, "DBHealthCheckInterval", "60"), CultureInfo.InvariantCulture);
        }

        private static string Read(XmlElement root, string name, string defaultValue)
        {
            XmlElement element = root == null ? null : root[name];
            return element == null ? defaultValue : element.InnerText;
        }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        public static void SaveFile()
        {
            Initialize(false);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter w = XmlWriter.Create(Filename, settings))
            {
                w.WriteStartElement("ServerParams");
                w.WriteElementString("LogLevel", m_logLevel.ToString());
                w.WriteElementString("LogFileSize", m_logFileSize.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("HttpPort", m_httpPort.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("SmtpServer", m_smtpServer);
                w.WriteElementString("SmtpPort", m_smtpPort.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("AdminEmail", m_adminEmail);
                w.WriteElementString("DataMaintenanceRunTime", m_dataMaintenanceRunTime.ToString("c"));
                w.WriteElementString("AgedData", m_agedData.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("PurgeLogFilesDays", m_purgeLogFilesDays.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("DBHealthCheckInterval", m_dbHealthCheckInterval.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// How much the service logs.
        /// </summary>
        public static LogLevel LogLevel
        {
            get { Initialize(false); return m_logLevel; }
            set { Initialize(false); m_logLevel = value; }
        }

        /// <summary>
        /// The log file's size in kilobytes at which it rolls over.
        /// </summary>
        public static int LogFileSize
        {
            get { Initialize(false); return m_logFileSize; }
            set { Initialize(false); m_logFileSize = value; }
        }

        /// <summary>
        /// The port of the service's HTTP status server.
        /// </summary>
        public static int HttpPort
        {
            get { Initialize(false); return m_httpPort; }
        }

        /// <summary>
        /// The SMTP server for mail to the administrator.
        /// </summary>
        public static string SmtpServer
        {
            get { Initialize(false); return m_smtpServer; }
            set { Initialize(false); m_smtpServer = value; }
        }

        /// <summary>
        /// The SMTP server's port.
        /// </summary>
        public static int SmtpPort
        {
            get { Initialize(false); return m_smtpPort; }
            set { Initialize(false); m_smtpPort = value; }
        }

        /// <summary>
        /// The address told of server failures.
        /// </summary>
        public static string AdminEmail
        {
            get { Initialize(false); return m_adminEmail; }
            set { Initialize(false); m_adminEmail = value; }
        }

        /// <summary>
        /// The time of day of archiving and purging.
        /// </summary>
        public static TimeSpan DataMaintenanceRunTime
        {
            get { Initialize(false); return m_dataMaintenanceRunTime; }
            set { Initialize(false); m_dataMaintenanceRunTime = value; }
        }

        /// <summary>
        /// Days after which data is archived; the fax list shows only newer rows.
        /// </summary>
        public static int AgedData
        {
            get { Initialize(false); return m_agedData; }
            set { Initialize(false); m_agedData = value; }
        }

        /// <summary>
        /// Days after which log files are purged; 0 turns purging off.
        /// </summary>
        public static int PurgeLogFilesDays
        {
            get { Initialize(false); return m_purgeLogFilesDays; }
            set { Initialize(false); m_purgeLogFilesDays = value; }
        }

        /// <summary>
        /// Seconds between database connection checks; 0 turns them off.
        /// </summary>
        public static int DBHealthCheckInterval
        {
            get { Initialize(false); return m_dbHealthCheckInterval; }
            set { Initialize(false); m_dbHealthCheckInterval = value; }
        }
    }
}
