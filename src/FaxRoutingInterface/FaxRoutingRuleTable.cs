using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// The routing rules of all queues, kept in FaxRoutingRuleDB.xml in the fax DBs folder.
    /// </summary>
    public class FaxRoutingRuleTable
    {
        private readonly DataSet m_dataSet = new DataSet("FaxRoutingRuleDB");
        private readonly DataTable m_table;

        /// <summary>
        /// An empty rule table.
        /// </summary>
        public FaxRoutingRuleTable()
        {
            m_table = m_dataSet.Tables.Add("FaxRoutingRule");
            m_table.Columns.Add("RuleId", typeof(string));
            m_table.Columns.Add("Queue", typeof(string));
            m_table.Columns.Add("RuleType", typeof(string));
            m_table.Columns.Add("RuleData", typeof(string));
            m_table.Columns.Add("DestinationFolder", typeof(string));
            m_table.Columns.Add("Priority", typeof(int));
            m_table.PrimaryKey = new DataColumn[] { m_table.Columns["RuleId"] };
        }

        /// <summary>
        /// The rule file's path.
        /// </summary>
        public string Filename
        {
            get { return WorkingFolders.FaxDbsFolder + "FaxRoutingRuleDB.xml"; }
        }

        /// <summary>
        /// Reads the file again; a missing file gives no rules.
        /// </summary>
        public void LoadData()
        {
            m_table.Clear();
            if (File.Exists(Filename))
            {
                m_dataSet.ReadXml(Filename, XmlReadMode.IgnoreSchema);
            }
        }

        /// <summary>
        /// Writes the file.
        /// </summary>
        public void SaveData()
        {
            m_dataSet.WriteXml(Filename);
        }

        /// <summary>
        /// The rows of the queue with that DataSource, in RuleId order.
        /// </summary>
        public DataRow[] GetRowsByQueue(string dataSource)
        {
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in m_table.Rows)
            {
                if (row["Queue"].ToString() == dataSource)
                {
                    rows.Add(row);
                }
            }
            rows.Sort(delegate(DataRow a, DataRow b) { return string.CompareOrdinal(a["RuleId"].ToString(), b["RuleId"].ToString()); });
            return rows.ToArray();
        }

        /// <summary>
        /// Removes the rule with that id, if there is one.
        /// </summary>
        public void DeleteRow(string ruleId)
        {
            DataRow row = m_table.Rows.Find(ruleId);
            if (row != null)
            {
                m_table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Adds the rule, or replaces the one with its RuleId.
        /// </summary>
        public void UpdateRow(FaxRoutingRule rule)
        {
            DataRow row = m_table.Rows.Find(rule.RuleId);
            if (row == null)
            {
                row = m_table.NewRow();
                row["RuleId"] = rule.RuleId;
                m_table.Rows.Add(row);
            }
            row["Queue"] = rule.Queue.DataSource;
            row["RuleType"] = rule.RuleType.ToString();
            row["RuleData"] = rule.RuleData;
            row["DestinationFolder"] = rule.DestinationFolder;
            row["Priority"] = rule.Priority;
        }

        /// <summary>
        /// UpdateRow, then SaveData.
        /// </summary>
        public void UpdateAndSave(FaxRoutingRule rule)
        {
            UpdateRow(rule);
            SaveData();
        }
    }

    /// <summary>
    /// The program's rule store.
    /// </summary>
    public static class FaxRoutingRuleDB
    {
        private static readonly FaxRoutingRuleTable m_instance = new FaxRoutingRuleTable();

        /// <summary>
        /// The rules of all queues.
        /// </summary>
        public static FaxRoutingRuleTable Instance
        {
            get { return m_instance; }
        }
    }
}
