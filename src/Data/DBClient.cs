using System;
using System.Data.Odbc;

namespace GalraNo.Data
{
    /// <summary>
    /// A database reached through an ODBC system data source with a login.
    /// </summary>
    public class DBClient
    {
        private readonly string m_connectionString;

        /// <summary>
        /// The client for data source dsn, logging in as login with password.
        /// </summary>
        public DBClient(string dsn, string login, string password)
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder.Dsn = dsn;
            builder["UID"] = login;
            builder["PWD"] = password;
            m_connectionString = builder.ConnectionString;
        }

        /// <summary>
        /// A new open connection; the caller closes it. A failure throws the driver's error.
        /// </summary>
        public OdbcConnection Open()
        {
            OdbcConnection connection = new OdbcConnection(m_connectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// A command for sql with its parameters, in the order of the ? marks.
        /// </summary>
        internal static OdbcCommand CreateCommand(string sql, OdbcConnection connection, SmartParam[] parameters)
        {
            OdbcCommand command = new OdbcCommand(sql, connection);
            foreach (SmartParam p in parameters)
            {
                command.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
            }
            return command;
        }
    }

    /// <summary>
    /// A query parameter, bound to the next ? mark.
    /// </summary>
    public class SmartParam
    {
        private readonly string m_name;
        private readonly object m_value;

        /// <summary>
        /// A parameter with a name and a value.
        /// </summary>
        public SmartParam(string name, object value)
        {
            m_name = name;
            m_value = value;
        }

        /// <summary>
        /// The parameter's name.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// The parameter's value.
        /// </summary>
        public object Value
        {
            get { return m_value; }
        }
    }
}
