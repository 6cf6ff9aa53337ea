using System;
using System.IO;
using System.Text;

namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// The service's log file, which the manager shows and also writes to. A line is a
    /// 24-character timestamp, a 6-character code such as "*ERR* ", then the text.
    /// </summary>
    public class LogFile
    {
        private static readonly LogFile m_instance = new LogFile();
        private readonly object m_lock = new object();
        private LogLevel m_level = LogLevel.MODINFO;
        private long m_maxSize;
        private string m_filename;

        private LogFile()
        {
        }

        /// <summary>
        /// The one log file of the program.
        /// </summary>
        public static LogFile Instance()
        {
            return m_instance;
        }

        /// <summary>
        /// The log's path, folder + appName + ".log"; null before Initialize.
        /// </summary>
        public string Filename
        {
            get { return m_filename; }
        }

        /// <summary>
        /// Sets the level, the file and its roll-over size in kilobytes (0 for none).
        /// </summary>
        public void Initialize(LogLevel level, string folder, int maxSize, string appName, string appVer, string appDir)
        {
            lock (m_lock)
            {
                m_level = level;
                m_maxSize = maxSize * 1024L;
                m_filename = FaxUtils.MakeDirPath(folder) + appName + ".log";
            }
        }

        /// <summary>
        /// The whole log; empty when there is no file yet. The service may be writing it meanwhile.
        /// </summary>
        public string ReadLog()
        {
            if (m_filename == null || !File.Exists(m_filename))
            {
                return string.Empty;
            }
            using (FileStream fs = new FileStream(m_filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Appends one line unless it is more detailed than the level or there is no file yet.
        /// Past the maximum size the file is moved to Filename + ".1" and a new one is begun.
        /// </summary>
        internal void Write(LogLevel detail, string code, System.Reflection.MethodBase method, string message)
        {
            lock (m_lock)
            {
                if (m_filename == null || detail > m_level)
                {
                    return;
                }
                FileInfo fi = new FileInfo(m_filename);
                if (m_maxSize > 0 && fi.Exists && fi.Length >= m_maxSize)
                {
                    File.Delete(m_filename + ".1");
                    File.Move(m_filename, m_filename + ".1");
                }
                string where = method == null ? string.Empty : method.DeclaringType.Name + "." + method.Name + ": ";
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + code + " " + where + message + Environment.NewLine;
                using (FileStream fs = new FileStream(m_filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(line);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
