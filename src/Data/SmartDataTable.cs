using System;
using System.Data;
using System.Data.Odbc;

namespace GalraNo.Data
{
    /// <summary>
    /// The rows of a query, read at once.
    /// </summary>
    public class SmartDataTable
    {
        private readonly DataTable m_table = new DataTable();

        /// <summary>
        /// Runs sql on the client's database with the parameters and keeps its rows.
        /// </summary>
        public SmartDataTable(string sql, DBClient client, SmartParam[] parameters)
        {
            using (OdbcConnection connection = client.Open())
            using (OdbcDataAdapter adapter = new OdbcDataAdapter(DBClient.CreateCommand(sql, connection, parameters)))
            {
                adapter.Fill(m_table);
            }
        }

        /// <summary>
        /// The number of rows.
        /// </summary>
        public int Count
        {
            get { return m_table.Rows.Count; }
        }

        /// <summary>
        /// The row at index.
        /// </summary>
        public SmartRow this[int index]
        {
            get { return new SmartRow(m_table.Rows[index]); }
        }
    }

    /// <summary>
    /// One row of a SmartDataTable.
    /// </summary>
    public class SmartRow
    {
        private readonly DataRow m_row;

        internal SmartRow(DataRow row)
        {
            m_row = row;
        }

        /// <summary>
        /// The value of that column.
        /// </summary>
        public object this[string column]
        {
            get { return m_row[column]; }
        }
    }
}
