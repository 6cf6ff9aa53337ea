using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// The four kinds of routing rule, under the names the rule editor lists and the rule store
    /// keeps.
    /// </summary>
    public enum FaxRoutingRuleType
    {
        /// <summary>The rule data is an enterprise id.</summary>
        enterprise = 0,
        /// <summary>The rule data is "enterpriseId,practiceId".</summary>
        practice = 1,
        /// <summary>The rule data is a location id.</summary>
        location = 2,
        /// <summary>The rule data is a fax number mask.</summary>
        regex = 3
    }

    /// <summary>
    /// A routing rule of a fax queue: a fax whose key matches RuleData goes to DestinationFolder.
    /// </summary>
    public abstract class FaxRoutingRule
    {
        private string m_ruleId = string.Empty;
        private FaxQueue m_queue;
        private FaxRoutingRuleType m_ruleType;
        private string m_ruleData = string.Empty;
        private string m_destinationFolder = string.Empty;
        private int m_priority = 5;

        /// <summary>
        /// The rule of that type, its other values empty.
        /// </summary>
        protected FaxRoutingRule(FaxRoutingRuleType ruleType)
        {
            m_ruleType = ruleType;
        }

        /// <summary>
        /// The rule's id: the queue's DataSource and a four-digit number.
        /// </summary>
        public string RuleId
        {
            get { return m_ruleId; }
            set { m_ruleId = value; }
        }

        /// <summary>
        /// The queue the rule belongs to.
        /// </summary>
        public FaxQueue Queue
        {
            get { return m_queue; }
            set { m_queue = value; }
        }

        /// <summary>
        /// The rule's kind, which decides how Evaluate matches.
        /// </summary>
        public FaxRoutingRuleType RuleType
        {
            get { return m_ruleType; }
            set { m_ruleType = value; }
        }

        /// <summary>
        /// The id, or the mask, that a fax's key is matched against.
        /// </summary>
        public string RuleData
        {
            get { return m_ruleData; }
            set { m_ruleData = value; }
        }

        /// <summary>
        /// Where a matching fax goes.
        /// </summary>
        public string DestinationFolder
        {
            get { return m_destinationFolder; }
            set { m_destinationFolder = value; }
        }

        /// <summary>
        /// The rule's priority, as stored.
        /// </summary>
        public int Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        /// <summary>
        /// The more specific the kind, the more it weighs: enterprise, practice, location, mask.
        /// </summary>
        public int RuleWeight
        {
            get
            {
                switch (m_ruleType)
                {
                    case FaxRoutingRuleType.enterprise:
                        return 10;
                    case FaxRoutingRuleType.practice:
                        return 20;
                    case FaxRoutingRuleType.location:
                        return 30;
                    default:
                        return 40;
                }
            }
        }

        /// <summary>
        /// An id rule matches when RuleData equals key (a practice key is "enterpriseId,practiceId").
        /// A mask rule matches the digits of key against the mask: "+" zero or more digits, "~"
        /// zero or one digit, "?" exactly one digit, a digit itself.
        /// </summary>
        public bool Evaluate(string key)
        {
            if (m_ruleType != FaxRoutingRuleType.regex)
            {
                return string.Equals(m_ruleData, key);
            }
            StringBuilder pattern = new StringBuilder("^");
            foreach (char c in m_ruleData)
            {
                if (c == '+')
                {
                    pattern.Append(@"\d*");
                }
                else if (c == '~')
                {
                    pattern.Append(@"\d?");
                }
                else if (c == '?')
                {
                    pattern.Append(@"\d");
                }
                else if (c >= '0' && c <= '9')
                {
                    pattern.Append(c);
                }
            }
            pattern.Append('$');
            return Regex.IsMatch(Regex.Replace(key ?? string.Empty, "[^0-9]", string.Empty), pattern.ToString());
        }

        /// <summary>
        /// The rule a row of the rule store holds.
        /// </summary>
        internal static FaxRoutingRule FromRow(DataRow row, FaxQueue queue)
        {
            FaxRoutingRuleType ruleType = (FaxRoutingRuleType)Enum.Parse(typeof(FaxRoutingRuleType), row["RuleType"].ToString(), true);
            FaxRoutingRule rule;
            switch (ruleType)
            {
                case FaxRoutingRuleType.enterprise:
                    rule = new EnterpriseIDRule();
                    break;
                case FaxRoutingRuleType.practice:
                    rule = new PracticeIDRule();
                    break;
                default:
                    rule = new LocationIDRule();
                    break;
            }
            rule.RuleId = row["RuleId"].ToString();
            rule.Queue = queue;
            rule.RuleType = ruleType;
            rule.RuleData = row["RuleData"].ToString();
            rule.DestinationFolder = row["DestinationFolder"].ToString();
            rule.Priority = (int)row["Priority"];
            return rule;
        }
    }

    /// <summary>
    /// A rule on the fax's enterprise.
    /// </summary>
    public class EnterpriseIDRule : FaxRoutingRule
    {
        /// <summary>
        /// An empty enterprise rule.
        /// </summary>
        public EnterpriseIDRule() : base(FaxRoutingRuleType.enterprise)
        {
        }
    }

    /// <summary>
    /// A rule on the fax's practice.
    /// </summary>
    public class PracticeIDRule : FaxRoutingRule
    {
        /// <summary>
        /// An empty practice rule.
        /// </summary>
        public PracticeIDRule() : base(FaxRoutingRuleType.practice)
        {
        }
    }

    /// <summary>
    /// A rule on the fax's location; it also holds fax mask rules.
    /// </summary>
    public class LocationIDRule : FaxRoutingRule
    {
        /// <summary>
        /// An empty location rule.
        /// </summary>
        public LocationIDRule() : base(FaxRoutingRuleType.location)
        {
        }
    }
}
