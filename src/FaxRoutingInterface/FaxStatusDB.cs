using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// The status DB that the fax routing service writes: a DataSet XML file of FaxStatus rows,
    /// one per routed fax.
    /// </summary>
    public class FaxStatusDB
    {
        private static readonly string[] m_columns = { "FaxID", "JobID", "Queue", "QueueFolder", "RoutedFolder", "ModifiedTime",
            "FromName", "FromCompany", "ToName", "ToCompany", "ToFaxNumber", "DocumentType", "SrvrRefID", "FaxService", "StatusCode", "StatusInfo" };
        private static readonly FaxStatusDB m_instance = new FaxStatusDB();
        private static string m_filename = string.Empty;
        private readonly DataSet m_dataSet = new DataSet("FaxStatusDB");
        private readonly DataTable m_table;

        private FaxStatusDB()
        {
            m_table = m_dataSet.Tables.Add("FaxStatus");
            foreach (string column in m_columns)
            {
                m_table.Columns.Add(column, column == "ModifiedTime" ? typeof(DateTime) : typeof(string));
            }
        }

        /// <summary>
        /// The status DB file's path.
        /// </summary>
        public static string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        /// <summary>
        /// The one status DB of the program.
        /// </summary>
        public static FaxStatusDB Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Reads the file again; a missing file gives no rows.
        /// </summary>
        public void LoadData()
        {
            m_table.Clear();
            if (File.Exists(m_filename))
            {
                using (FileStream fs = new FileStream(m_filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    m_dataSet.ReadXml(fs, XmlReadMode.IgnoreSchema);
                }
            }
        }

        /// <summary>
        /// All rows, the newest ModifiedTime first.
        /// </summary>
        public DataRow[] GetAllRows()
        {
            return m_table.Select(string.Empty, "ModifiedTime DESC");
        }

        /// <summary>
        /// The row of that fax, or null.
        /// </summary>
        public DataRow GetRow(string faxId)
        {
            foreach (DataRow row in m_table.Rows)
            {
                if (row["FaxID"].ToString() == faxId)
                {
                    return row;
                }
            }
            return null;
        }
    }
}
