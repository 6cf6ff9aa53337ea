/*
 * Lists the system ODBC data sources by calling the ODBC driver manager directly through P/Invoke,
 * and wraps each name in an ODBCDSN. Each read of SystemDSNList opens a fresh environment handle,
 * sets it to ODBC 3, walks the system sources with SQLDataSources and frees the handle before
 * returning. GetSystemDSN looks up a name in that list without regard to case. No state is kept
 * between calls, so every lookup sees the sources present at that moment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// An ODBC data source.
    /// </summary>
    public class ODBCDSN
    {
        private readonly string m_name;

        /// <summary>
        /// A data source by name.
        /// </summary>
        public ODBCDSN(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// The data source name.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }
    }

    /// <summary>
    /// The system data sources known to the ODBC driver manager.
    /// </summary>
    public static class ODBCManager
    {
        /// <summary>
        /// These values are defined by the ODBC standard. SQL_FETCH_FIRST_SYSTEM starts an
        /// enumeration limited to system data sources, and SQL_FETCH_NEXT continues it in the same
        /// scope.
        /// </summary>
        private const short SQL_HANDLE_ENV = 1;
        private const int SQL_ATTR_ODBC_VERSION = 200;
        private const int SQL_OV_ODBC3 = 3;
        private const ushort SQL_FETCH_NEXT = 1;
        private const ushort SQL_FETCH_FIRST_SYSTEM = 32;
        private const short SQL_SUCCESS = 0;
        private const short SQL_SUCCESS_WITH_INFO = 1;

        [DllImport("odbc32.dll")]
        private static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll")]
        private static extern short SQLSetEnvAttr(IntPtr env, int attribute, IntPtr value, int stringLength);

        [DllImport("odbc32.dll")]
        private static extern short SQLFreeHandle(short handleType, IntPtr handle);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLDataSources(IntPtr env, ushort direction, StringBuilder serverName, short bufferLength1,
            out short nameLength1, StringBuilder description, short bufferLength2, out short nameLength2);

        /// <summary>
        /// The system data sources; empty when there are none or no driver manager.
        /// </summary>
        public static ODBCDSN[] SystemDSNList
        {
            get
            {
                List<ODBCDSN> list = new List<ODBCDSN>();
                IntPtr env;
                // An environment handle has no parent, so the input handle is IntPtr.Zero. If the
                // driver manager cannot allocate one, the list comes back empty rather than
                // throwing.
                if (SQLAllocHandle(SQL_HANDLE_ENV, IntPtr.Zero, out env) != SQL_SUCCESS)
                {
                    return list.ToArray();
                }
                try
                {
                    // ODBC 3 driver managers reject catalog calls on an environment whose version
                    // attribute is unset, so this call must come before SQLDataSources.
                    SQLSetEnvAttr(env, SQL_ATTR_ODBC_VERSION, new IntPtr(SQL_OV_ODBC3), 0);
                    StringBuilder name = new StringBuilder(256);
                    StringBuilder driver = new StringBuilder(256);
                    short nameLength, driverLength;
                    ushort direction = SQL_FETCH_FIRST_SYSTEM;
                    short rc;
                    // Both StringBuilders are reused and their capacities are passed as buffer
                    // lengths. SQL_SUCCESS_WITH_INFO still carries a name, for example one cut to
                    // fit 256 characters, so that name is kept. Any other code, including the
                    // no-more-data code at the end, ends the loop.
                    while ((rc = SQLDataSources(env, direction, name, (short)name.Capacity, out nameLength, driver, (short)driver.Capacity, out driverLength)) == SQL_SUCCESS
                        || rc == SQL_SUCCESS_WITH_INFO)
                    {
                        list.Add(new ODBCDSN(name.ToString()));
                        // Only the first call may use FETCH_FIRST_SYSTEM, because repeating it
                        // would return the first source every time and never end.
                        direction = SQL_FETCH_NEXT;
                    }
                }
                finally
                {
                    // This runs on every path after a successful allocation, including when
                    // marshalling throws.
                    SQLFreeHandle(SQL_HANDLE_ENV, env);
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// The system data source of that name; throws ArgumentException for an unknown name.
        /// </summary>
        public static ODBCDSN GetSystemDSN(string name)
        {
            // Each call re-enumerates through SystemDSNList, and when two names differ only in
            // case, the first one returned wins.
            foreach (ODBCDSN dsn in SystemDSNList)
            {
                if (string.Equals(dsn.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return dsn;
                }
            }
            throw new ArgumentException("No ODBC system data source named " + name);
        }
    }
}
