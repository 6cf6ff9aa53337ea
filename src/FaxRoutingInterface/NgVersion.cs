using System;
using System.Data.Odbc;
using GalraNo.Data;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// Checks that a queue's database is one this program can read.
    /// </summary>
    public static class NgVersion
    {
        /// <summary>
        /// The schema version this program expects in schema_info.schema_version.
        /// </summary>
        public const int SchemaVersion = 1;

        private static readonly string[] m_tables = { "enterprises", "practices", "locations", "fax_result", "schema_info" };

        /// <summary>
        /// Opens the database (a failure throws the driver's error), checks that the tables the
        /// program reads exist and that the stored schema version is the expected one.
        /// </summary>
        public static void VerifyDB(DBClient client)
        {
            using (OdbcConnection connection = client.Open())
            {
                foreach (string table in m_tables)
                {
                    try
                    {
                        new OdbcCommand("SELECT * FROM " + table + " WHERE 1 = 0", connection).ExecuteNonQuery();
                    }
                    catch (OdbcException)
                    {
                        throw new ApplicationException("The database has no table " + table + "!");
                    }
                }
                object stored = new OdbcCommand("SELECT MAX(schema_version) FROM schema_info", connection).ExecuteScalar();
                int version = stored is DBNull ? 0 : Convert.ToInt32(stored);
                if (version < SchemaVersion)
                {
                    throw new ApplicationException("Database Schema Version is not up to date!");
                }
                if (version > SchemaVersion)
                {
                    throw new ApplicationException("Software Version is older than the database!");
                }
            }
        }
    }
}
