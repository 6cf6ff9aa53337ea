using System;
using System.Collections.Generic;
using System.Data;
using GalraNo.Data;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// A folder of faxes to route, with the database (ODBC system data source and login) whose
    /// enterprises, practices and locations its routing rules name.
    /// </summary>
    public class FaxQueue
    {
        private string m_folderPath = string.Empty;
        private string m_dataSource = string.Empty;
        private string m_loginName = string.Empty;
        private string m_password = string.Empty;
        private string m_defaultTargetPath = string.Empty;
        private readonly List<FaxRoutingRule> m_faxRoutingRules = new List<FaxRoutingRule>();

        /// <summary>
        /// An empty queue.
        /// </summary>
        public FaxQueue()
        {
        }

        /// <summary>
        /// A queue with its folder, data source, login and default destination.
        /// </summary>
        public FaxQueue(string folderPath, string dataSource, string loginName, string password, string defaultTargetPath)
        {
            m_folderPath = folderPath;
            m_dataSource = dataSource;
            m_loginName = loginName;
            m_password = password;
            m_defaultTargetPath = defaultTargetPath;
        }

        /// <summary>
        /// The folder the faxes arrive in.
        /// </summary>
        public string FolderPath
        {
            get { return m_folderPath; }
            set { m_folderPath = value; }
        }

        /// <summary>
        /// Where a fax goes that no rule matches.
        /// </summary>
        public string DefaultTargetPath
        {
            get { return m_defaultTargetPath; }
            set { m_defaultTargetPath = value; }
        }

        /// <summary>
        /// The ODBC system data source of the queue's database; it also names the queue.
        /// </summary>
        public string DataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; }
        }

        /// <summary>
        /// The database login.
        /// </summary>
        public string LoginName
        {
            get { return m_loginName; }
            set { m_loginName = value; }
        }

        /// <summary>
        /// The database password.
        /// </summary>
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>
        /// A client for the queue's database.
        /// </summary>
        public DBClient DBClient
        {
            get { return new DBClient(m_dataSource, m_loginName, m_password); }
        }

        /// <summary>
        /// The queue's routing rules in RuleId order, as LoadRules read them.
        /// </summary>
        public List<FaxRoutingRule> FaxRoutingRules
        {
            get { return m_faxRoutingRules; }
        }

        /// <summary>
        /// Reads the queue's rules from the rule store.
        /// </summary>
        public void LoadRules()
        {
            m_faxRoutingRules.Clear();
            foreach (DataRow row in FaxRoutingRuleDB.Instance.GetRowsByQueue(m_dataSource))
            {
                m_faxRoutingRules.Add(FaxRoutingRule.FromRow(row, this));
            }
        }

        /// <summary>
        /// enterprise_id and enterprise_name of every enterprise.
        /// </summary>
        public SmartDataTable GetAllEnterprises()
        {
            return new SmartDataTable("SELECT enterprise_id, enterprise_name FROM enterprises ORDER BY enterprise_id", DBClient, new SmartParam[0]);
        }

        /// <summary>
        /// enterprise_id, practice_id and practice_name of every practice.
        /// </summary>
        public SmartDataTable GetAllPractices()
        {
            return new SmartDataTable("SELECT enterprise_id, practice_id, practice_name FROM practices ORDER BY enterprise_id, practice_id", DBClient, new SmartParam[0]);
        }

        /// <summary>
        /// enterprise_id, practice_id and practice_name of the enterprise's practices.
        /// </summary>
        public SmartDataTable GetAllPractices(string enterpriseId)
        {
            return new SmartDataTable("SELECT enterprise_id, practice_id, practice_name FROM practices WHERE enterprise_id = ? ORDER BY practice_id",
                DBClient, new SmartParam[] { new SmartParam("enterprise_id", enterpriseId) });
        }

        /// <summary>
        /// location_id and location_name of every location.
        /// </summary>
        public SmartDataTable GetAllLocations()
        {
            return new SmartDataTable("SELECT location_id, location_name FROM locations ORDER BY location_id", DBClient, new SmartParam[0]);
        }

        /// <summary>
        /// The enterprise's name, empty when unknown.
        /// </summary>
        public string GetEnterpriseName(string enterpriseId)
        {
            return ReadName("enterprise_name", "SELECT enterprise_name FROM enterprises WHERE enterprise_id = ?", new SmartParam("enterprise_id", enterpriseId));
        }

        /// <summary>
        /// The practice's name, empty when unknown.
        /// </summary>
        public string GetPracticeName(string enterpriseId, string practiceId)
        {
            return ReadName("practice_name", "SELECT practice_name FROM practices WHERE enterprise_id = ? AND practice_id = ?",
                new SmartParam("enterprise_id", enterpriseId), new SmartParam("practice_id", practiceId));
        }

        /// <summary>
        /// The location's name, empty when unknown.
        /// </summary>
        public string GetLocationName(string locationId)
        {
            return ReadName("location_name", "SELECT location_name FROM locations WHERE location_id = ?", new SmartParam("location_id", locationId));
        }

        private string ReadName(string column, string sql, params SmartParam[] parameters)
        {
            using (SmartDataReader reader = new SmartDataReader(sql, DBClient, parameters))
            {
                return reader.Read() ? reader[column].Value.ToString() : string.Empty;
            }
        }
    }
}
