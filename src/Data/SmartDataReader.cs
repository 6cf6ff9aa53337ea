using System;
using System.Data.Odbc;

namespace GalraNo.Data
{
    /// <summary>
    /// Runs a query and reads its rows one at a time.
    /// </summary>
    public class SmartDataReader : IDisposable
    {
        private readonly OdbcConnection m_connection;
        private readonly OdbcDataReader m_reader;

        /// <summary>
        /// Runs sql on the client's database with the parameters.
        /// </summary>
        public SmartDataReader(string sql, DBClient client, SmartParam[] parameters)
        {
            m_connection = client.Open();
            try
            {
                m_reader = DBClient.CreateCommand(sql, m_connection, parameters).ExecuteReader();
            }
            catch
            {
                m_connection.Close();
                throw;
            }
        }

        /// <summary>
        /// Moves to the next row; false when there is none.
        /// </summary>
        public bool Read()
        {
            return m_reader.Read();
        }

        /// <summary>
        /// The current row's field of that column; an unknown column throws.
        /// </summary>
        public SmartField this[string column]
        {
            get { return new SmartField(m_reader.GetValue(m_reader.GetOrdinal(column))); }
        }

        /// <summary>
        /// Closes the reader and its connection.
        /// </summary>
        public void Dispose()
        {
            m_reader.Close();
            m_connection.Close();
        }
    }

    /// <summary>
    /// One value read by a SmartDataReader.
    /// </summary>
    public class SmartField
    {
        private readonly object m_value;

        internal SmartField(object value)
        {
            m_value = value;
        }

        /// <summary>
        /// The column's value; DBNull for a database null.
        /// </summary>
        public object Value
        {
            get { return m_value; }
        }
    }
}
