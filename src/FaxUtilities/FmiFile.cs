using System;
using System.Collections.Generic;
using System.IO;

namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// A fax's FMI file: text lines of Key=Value, such as DocType=Referral.
    /// </summary>
    public class FmiFile
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the file; writable opens it for writing too, otherwise it is only read.
        /// </summary>
        public FmiFile(string filename, bool writable)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader sr = new StreamReader(fs))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        m_values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// The fax's document type, empty when the file has none.
        /// </summary>
        public string DocType
        {
            get
            {
                string value;
                return m_values.TryGetValue("DocType", out value) ? value : string.Empty;
            }
        }
    }
}
