/*
 * Lets a user try a fax queue's routing rules against sample input and see which rules match. On
 * load the form scans the queue's rules to decide which inputs are needed (enterprise, practice,
 * location or fax text), fills the enterprise and location lists from the queue, and disables OK.
 * Choosing an enterprise loads its practices, and every selection or text change reruns
 * SetUserControl, which enables OK only when each needed input is present. OK walks the rules in
 * order, builds a search key for each, evaluates it and shows a per-rule report. Queue must be set
 * before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Data;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    public partial class frmRulesTest : System.Windows.Forms.Form
    {
        /// <summary>
        /// These flags are set only in Load, from the rule types the queue holds, and decide which
        /// inputs are enabled and which SetUserControl treats as required.
        /// </summary>
        private bool m_showEnterprise = false;
        private bool m_showLocation = false;
        private bool m_showPractice = false;
        private bool m_showFaxNumber = false;
 
        FaxQueue m_faxQueue = null;

        public FaxQueue Queue
        {
            get { return m_faxQueue; }
            set { m_faxQueue = value; }
        }
    
        public frmRulesTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads Queue.FaxRoutingRules directly, so a null Queue makes loading throw; rule types
        /// other than the four tested here change no flag.
        /// </summary>
        private void frmRulesTest_Load(object sender, System.EventArgs e)
        {
            foreach (FaxRoutingRule rule in Queue.FaxRoutingRules)
            {
                if (rule.RuleType == FaxRoutingRuleType.enterprise)
                {
                    m_showEnterprise = true;
                    continue;
                }
                if (rule.RuleType == FaxRoutingRuleType.practice)
                {
                    m_showPractice = true;
                    continue;
                }
                if (rule.RuleType == FaxRoutingRuleType.location)
                {
                    m_showLocation = true;
                    continue;
                }
                if (rule.RuleType == FaxRoutingRuleType.regex)
                {
                    m_showFaxNumber = true;
                    continue;
                }
            }
            // Practice rules also need the enterprise list, because practices are loaded per
            // selected enterprise and the practice key starts with the enterprise id.
            if (m_showEnterprise == true || m_showPractice == true)
            {
                lvwEnterprise.BeginUpdate();
                SmartDataTable table = this.Queue.GetAllEnterprises();
                for (int i = 0; i < table.Count; i++)
                {
                    SmartRow enterpriseRow = table[i];
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(enterpriseRow["enterprise_name"].ToString());
                    // The id kept in Name is what later serves as the search key and as the
                    // argument to GetAllPractices.
                    item.Name = enterpriseRow["enterprise_id"].ToString();
                    this.lvwEnterprise.Items.Add(item);
                }
                lvwEnterprise.EndUpdate();
                lvwEnterprise.Enabled = true;
            }
            else
            {
                lvwEnterprise.Enabled = false;
            }
            // The practice list always starts disabled and is enabled only once an enterprise is
            // selected.
            lvwPractice.Enabled = false;
            if (m_showLocation == true)
            {
                lvwLocation.BeginUpdate();
                SmartDataTable table = this.Queue.GetAllLocations();
                for (int i = 0; i < table.Count; i++)
                {
                    SmartRow locationRow = table[i];
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(locationRow["location_name"].ToString());
                    item.Name = locationRow["location_id"].ToString();
                    this.lvwLocation.Items.Add(item);
                }
                lvwLocation.EndUpdate();
                lvwLocation.Enabled = true;
            }
            else
            {
                lvwLocation.Enabled = false;
            }
            if (m_showFaxNumber == true)
            {
                txtFaxNumber.Enabled = true;
            }
            else
            {
                txtFaxNumber.Enabled = false;
            }
            // OK starts disabled until SetUserControl finds every required input filled.
            cmdOK.Enabled = false;
        }

        /// <summary>
        /// Expects at least one selected enterprise, which its caller checks; clearing first makes
        /// a new enterprise choice replace the old practices instead of adding to them.
        /// </summary>
        private void LoadPracticeList()
        {
            lvwPractice.BeginUpdate();
            lvwPractice.Items.Clear();
            SmartDataTable table = Queue.GetAllPractices(lvwEnterprise.SelectedItems[0].Name);
            for (int i = 0; i < table.Count; i++)
            {
                SmartRow practiceRow = table[i];
                System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(practiceRow["practice_name"].ToString());
                item.Name = practiceRow["practice_id"].ToString();
                item.Tag = practiceRow["enterprise_id"].ToString();
                this.lvwPractice.Items.Add(item);
            }
            lvwPractice.EndUpdate();
        }
        private void cmdClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Practices are loaded only when practice rules exist and an enterprise is selected; with
        /// no selection the practice list is just disabled, and OK is then rechecked.
        /// </summary>
        private void lvwEnterprise_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_showPractice == true && lvwEnterprise.SelectedItems.Count > 0)
            {
                LoadPracticeList();
                lvwPractice.Enabled = true;
            }
            else
            {
                lvwPractice.Enabled = false;
            }
            SetUserControl(sender, e);
        }
        private void SetUserControl(System.Object sender, System.EventArgs e)
        {
            // Blocks OK if any required input is missing. Example: with only practice and regex
            // rules, an enterprise, a practice and non-empty text are needed, while the location
            // list is ignored.
            if (((m_showEnterprise == true || m_showPractice == true) && lvwEnterprise.SelectedItems.Count == 0) || (m_showPractice == true && lvwPractice.SelectedItems.Count == 0) || (m_showLocation == true && lvwLocation.SelectedItems.Count == 0) || (m_showFaxNumber == true && txtFaxNumber.Text.Length == 0))
            {
                cmdOK.Enabled = false;
            }
            else
            {
                cmdOK.Enabled = true;
            }
        }
        private void cmdOK_Click(object sender, System.EventArgs e)
        {
            // Holds the weight of the last match; a later rule is considered only if its weight is
            // strictly higher. Example: matching rules weighted 5, 3, 8 give a match at 5, a skip
            // for 3 (3 <= 5), then a match at 8.
            int lastMatchWeight = 0;
            int ruleIndex = 0;
            string searchKey = String.Empty;
            System.Text.StringBuilder resultBuilder = new StringBuilder();
            foreach (FaxRoutingRule rule in Queue.FaxRoutingRules)
            {
                ruleIndex++;
                resultBuilder.Append("Rule " + ruleIndex.ToString());
                try
                {
                    switch (rule.RuleType)
                    {
                        case FaxRoutingRuleType.enterprise:
                            resultBuilder.Append(" Enterprise Id ");
                            searchKey = lvwEnterprise.SelectedItems[0].Name;
                            break;
                        case FaxRoutingRuleType.practice:
                            resultBuilder.Append(" Practice Id ");
                            // Practice rules are tested against a combined key, e.g. enterprise id
                            // 12 and practice id 40 give "12,40".
                            searchKey = lvwEnterprise.SelectedItems[0].Name + "," + lvwPractice.SelectedItems[0].Name;
                            break;
                        case FaxRoutingRuleType.location:
                            resultBuilder.Append(" Location Id ");
                            searchKey = lvwLocation.SelectedItems[0].Name;
                            break;
                        case FaxRoutingRuleType.regex:
                            resultBuilder.Append(" Fax Mask ");
                            searchKey = txtFaxNumber.Text.Trim();
                            break;
                    }
                    resultBuilder.Append(rule.RuleData + " and fax " + searchKey);
                    // Because of short-circuit evaluation, Evaluate runs only for rules heavier
                    // than the last match, so skipped rules are never evaluated.
                    if (rule.RuleWeight > lastMatchWeight && rule.Evaluate(searchKey) == true)
                    {
                        lastMatchWeight = rule.RuleWeight;
                        resultBuilder.Append(" Match at weight " + lastMatchWeight.ToString());
                    }
                    else
                    {
                        // Separates the two reasons for no match: too low a weight, or a failed
                        // evaluation.
                        if (rule.RuleWeight <= lastMatchWeight)
                        {
                            resultBuilder.Append(" Skipped because weight is " + rule.RuleWeight.ToString());
                        }
                        else
                        {
                            resultBuilder.Append(" Don't Match");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while building the key or evaluating is written on that rule's
                    // line, and the loop goes on with the next rule.
                    resultBuilder.Append(" Exception " + ex.Message);
                }
                // Ends the line so the report shows one line per rule, numbered from 1 in rule
                // order.
                resultBuilder.Append("\n");

            }
            MessageBox.Show(resultBuilder.ToString());
            
        }
    }
}
