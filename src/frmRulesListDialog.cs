/*
 * Shows the routing rules of one fax queue in a modal list and lets the user add, edit, remove and
 * test them. Loading reads the rule rows for the queue's DataSource from the shared
 * FaxRoutingRuleDB instance. Each change is written through that instance, and the queue then
 * reloads its rules with LoadRules. Removal renumbers the rule ids of the rules that remain, so
 * the ids stay a gapless sequence. Queue must be set before the form is shown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Faxing.FaxUtilities;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    public class frmRulesListDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		#region Constructor and Destructor

        /// <summary>
        /// The form has no state beyond its controls until the caller assigns Queue.
        /// </summary>
        public frmRulesListDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

        /// <summary>
        /// Columns are number, type, display data and folder. SubItems[2].Tag keeps the raw
        /// RuleData behind the display text, and each item's Name and Tag hold its RuleId.
        /// </summary>
        private System.Windows.Forms.ListView lvwRules;
		private System.Windows.Forms.Button cmdNew;
		private System.Windows.Forms.ColumnHeader chRuleNumber;
		private System.Windows.Forms.ColumnHeader chRuleType;
		private System.Windows.Forms.ColumnHeader chRuleData;
		private System.Windows.Forms.ColumnHeader chDestinationFolder;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDlg;
        private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.Button cmdRemove;
        private System.Windows.Forms.Button cmdSelect;
		private System.Windows.Forms.Button cmdTest;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lvwRules = new System.Windows.Forms.ListView();
            this.chRuleNumber = new System.Windows.Forms.ColumnHeader();
            this.chRuleType = new System.Windows.Forms.ColumnHeader();
            this.chRuleData = new System.Windows.Forms.ColumnHeader();
            this.chDestinationFolder = new System.Windows.Forms.ColumnHeader();
            this.cmdNew = new System.Windows.Forms.Button();
            this.folderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdRemove = new System.Windows.Forms.Button();
            this.cmdSelect = new System.Windows.Forms.Button();
            this.cmdTest = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvwRules
            // 
            this.lvwRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chRuleNumber,
            this.chRuleType,
            this.chRuleData,
            this.chDestinationFolder});
            this.lvwRules.FullRowSelect = true;
            this.lvwRules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwRules.HideSelection = false;
            this.lvwRules.Location = new System.Drawing.Point(12, 12);
            this.lvwRules.MultiSelect = false;
            this.lvwRules.Name = "lvwRules";
            this.lvwRules.Size = new System.Drawing.Size(739, 317);
            this.lvwRules.TabIndex = 0;
            this.lvwRules.UseCompatibleStateImageBehavior = false;
            this.lvwRules.View = System.Windows.Forms.View.Details;
            this.lvwRules.SelectedIndexChanged += new System.EventHandler(this.lvwRules_SelectedIndexChanged);
            this.lvwRules.DoubleClick += new System.EventHandler(this.cmdEditRule_Click);
            // 
            // chRuleNumber
            // 
            this.chRuleNumber.Text = "Rule Number";
            this.chRuleNumber.Width = 80;
            // 
            // chRuleType
            // 
            this.chRuleType.Text = "Rule Type";
            this.chRuleType.Width = 100;
            // 
            // chRuleData
            // 
            this.chRuleData.Text = "Rule Data";
            this.chRuleData.Width = 270;
            // 
            // chDestinationFolder
            // 
            this.chDestinationFolder.Text = "Destination Folder";
            this.chDestinationFolder.Width = 280;
            // 
            // cmdNew
            // 
            this.cmdNew.Location = new System.Drawing.Point(523, 347);
            this.cmdNew.Name = "cmdNew";
            this.cmdNew.Size = new System.Drawing.Size(72, 24);
            this.cmdNew.TabIndex = 11;
            this.cmdNew.Text = "&New";
            this.cmdNew.UseVisualStyleBackColor = true;
            this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
            // 
            // folderBrowserDlg
            // 
            this.folderBrowserDlg.Description = "Select the correct folder ...";
            this.folderBrowserDlg.SelectedPath = "C:\\";
            // 
            // cmdClose
            // 
            this.cmdClose.Location = new System.Drawing.Point(679, 347);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(72, 24);
            this.cmdClose.TabIndex = 15;
            this.cmdClose.Text = "Cl&ose";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdRemove
            // 
            this.cmdRemove.Location = new System.Drawing.Point(445, 347);
            this.cmdRemove.Name = "cmdRemove";
            this.cmdRemove.Size = new System.Drawing.Size(72, 24);
            this.cmdRemove.TabIndex = 12;
            this.cmdRemove.Text = "&Remove";
            this.cmdRemove.UseVisualStyleBackColor = true;
            this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
            // 
            // cmdSelect
            // 
            this.cmdSelect.Location = new System.Drawing.Point(601, 347);
            this.cmdSelect.Name = "cmdSelect";
            this.cmdSelect.Size = new System.Drawing.Size(72, 24);
            this.cmdSelect.TabIndex = 19;
            this.cmdSelect.Text = "&Select";
            this.cmdSelect.UseVisualStyleBackColor = true;
            this.cmdSelect.Click += new System.EventHandler(this.cmdEditRule_Click);
            // 
            // cmdTest
            // 
            this.cmdTest.Location = new System.Drawing.Point(12, 347);
            this.cmdTest.Name = "cmdTest";
            this.cmdTest.Size = new System.Drawing.Size(72, 24);
            this.cmdTest.TabIndex = 20;
            this.cmdTest.Text = "&Test";
            this.cmdTest.UseVisualStyleBackColor = true;
            this.cmdTest.Click += new System.EventHandler(this.cmdTest_Click);
            // 
            // frmRulesListDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 386);
            this.Controls.Add(this.cmdTest);
            this.Controls.Add(this.cmdSelect);
            this.Controls.Add(this.cmdRemove);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdNew);
            this.Controls.Add(this.lvwRules);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRulesListDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rule Editor Dialog";
            this.Load += new System.EventHandler(this.frmRulesListDialog_Load);
            this.ResumeLayout(false);

		}
		#endregion

		#region Properties

        /// <summary>
        /// Queue whose rules are listed; its DataSource is both the database filter and the prefix
        /// of every rule id.
        /// </summary>
        private FaxQueue m_faxQueue = null;
        public FaxQueue Queue { get { return m_faxQueue; } set { m_faxQueue = value; } }

		#endregion

        #region LoadScreen

        /// <summary>
        /// Builds one list item per stored rule row, in the order GetRowsByQueue returns them, then
        /// sets the button state.
        /// </summary>
        private void frmRulesListDialog_Load(object sender, EventArgs e)
        {
            try
            {
                // Reloads the database before querying so the list reflects what is stored, not an
                // earlier in-memory copy.
                FaxRoutingRuleDB.Instance.LoadData();

                // A null queue throws here and ends up in the catch block with an empty list.
                System.Data.DataRow[] dr = FaxRoutingRuleDB.Instance.GetRowsByQueue(m_faxQueue.DataSource);
                int sequence = 0;
                foreach (System.Data.DataRow row in dr)
                {
                    sequence++;
                    // The first column is a 1-based display position, not the stored id.
                    ListViewItem item = new ListViewItem(sequence.ToString()); 
                    item.Name = row["RuleId"].ToString();
                    item.Tag = row["RuleId"].ToString();
                    item.SubItems.Add(row["RuleType"].ToString());
                    // Parsing ignores case; an unknown type string throws, and the loop stops with
                    // only the earlier rows listed.
                    FaxRoutingRuleType ruleType = (FaxRoutingRuleType)Enum.Parse(typeof(FaxRoutingRuleType), row["RuleType"].ToString(), true);
                    const string REGEX_SPLIT_COMMA = @",";
                    switch (ruleType)
                    {
                        case FaxRoutingRuleType.enterprise:
                        {
                                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, GetEnterpriseName(row["RuleData"].ToString())); 
                                item.SubItems.Add(subItem);
                            break;
                        }
                        case FaxRoutingRuleType.practice:
                        {
                            // Practice data is "enterprise,practice". For "E1, P2" the split gives
                            // two parts, upper bound 1, so the name comes from
                            // GetPracticeName("E1", "P2"). One part or three parts falls through
                            // to the raw text.
                            string[] ruleData = row["RuleData"].ToString().Split(REGEX_SPLIT_COMMA.ToCharArray());
                            if (ruleData.GetUpperBound(0) == 1)
                            {
                                    ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, GetPracticeName(ruleData[0].Trim(), ruleData[1].Trim()));
                                    item.SubItems.Add(subItem);
                            }
                            else
                            {
                                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, row["RuleData"].ToString()); 
                                item.SubItems.Add(subItem);
                            }
                            break;
                        }
                        case FaxRoutingRuleType.location:
                        {
                                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, GetLocationName(row["RuleData"].ToString()));
                                item.SubItems.Add(subItem);
                            break;
                        }
                        default:
                        {
                            ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, row["RuleData"].ToString());
                            item.SubItems.Add(subItem);
                            break;
                        }
                    }
                    // Whatever the display text is, the raw data is kept on the tag so the editor
                    // receives ids rather than resolved names.
                    item.SubItems[2].Tag = row["RuleData"].ToString();
                    item.SubItems.Add(row["DestinationFolder"].ToString());
                    // Priority becomes a fifth subitem with no column of its own, so it is stored
                    // but not visible.
                    item.SubItems.Add(row["Priority"].ToString());

                    lvwRules.Items.Add(item);
                }

                SetUserControls();
            }
            catch (Exception ex)
            {
                // Items added before the failure stay in the list; the error is logged and shown,
                // and the buttons still get a consistent state.
                Logger.Error(MethodBase.GetCurrentMethod(), ex.Message);
                MessageBox.Show(ex.Message, frmFaxRoutingSvcManager.AppName);
                SetUserControls();
            }
        }

        /// <summary>
        /// Select and Remove act on the selected item, so they are enabled only while one is
        /// selected.
        /// </summary>
        private void SetUserControls()
        {
            if (this.lvwRules.SelectedItems.Count > 0)
            {
                cmdSelect.Enabled = true;
                cmdRemove.Enabled = true;
            }
            else
            {
                cmdSelect.Enabled = false;
                cmdRemove.Enabled = false;
            }
        }

        /// <summary>
        /// Returns an empty string when no queue is set; otherwise the lookup is left to the queue.
        /// </summary>
        public string GetEnterpriseName(string enterpriseId)
        {
            string name = string.Empty;

            if (m_faxQueue != null)
            {
                name = this.m_faxQueue.GetEnterpriseName(enterpriseId);
            }

            return name;
        }

        public string GetPracticeName(string enterpriseId, string practiceId)
        {
            string name = string.Empty;

            if (m_faxQueue != null)
            {
                name = this.m_faxQueue.GetPracticeName(enterpriseId, practiceId);
            }

            return name;
        }

        public string GetLocationName(string locationId)
        {
            string name = string.Empty;

            if (m_faxQueue != null)
            {
                name = this.m_faxQueue.GetLocationName(locationId);
            }

            return name;
        }

        #endregion

        #region Control events
        
        bool m_loadingControls = false;
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            SetUserControls();
        }

        private void lvwRules_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetUserControls();
        }

        /// <summary>
        /// Refreshes button state on control changes unless m_loadingControls is set.
        /// </summary>
        private void UserControlChanged(object sender, System.EventArgs e)
        {
            if (!m_loadingControls)
            {
                SetUserControls();
            }
        }

        #endregion

        #region Buttons controls

        private void cmdClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Deletes the selected rule after confirmation, then rewrites every remaining rule under a
        /// renumbered id.
        /// </summary>
        private void cmdRemove_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show("Are you sure?", "Deleting routing rule", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                lvwRules.BeginUpdate();

                // The list index is used as the index into FaxRoutingRules, so both must be in the
                // same order. The list item is removed last because these two lines still read the
                // selection.
                FaxRoutingRuleDB.Instance.DeleteRow(m_faxQueue.FaxRoutingRules[lvwRules.SelectedItems[0].Index].RuleId);
                m_faxQueue.FaxRoutingRules.RemoveAt(lvwRules.SelectedItems[0].Index);
                lvwRules.Items.RemoveAt(lvwRules.SelectedItems[0].Index);

                // Each remaining rule is renumbered: with DataSource "Q", position 0 becomes
                // "Q0001", matching the id format used for new rules. The rule's old row is
                // deleted before the new id is assigned.
                for (int i = 0; i < lvwRules.Items.Count; i++)
                {
                    lvwRules.Items[i].Text = (i + 1).ToString();
                    lvwRules.Items[i].Tag = m_faxQueue.DataSource + (i + 1).ToString("0000");
                    lvwRules.Items[i].Name = lvwRules.Items[i].Tag.ToString();
                    FaxRoutingRuleDB.Instance.DeleteRow(m_faxQueue.FaxRoutingRules[i].RuleId);
                    m_faxQueue.FaxRoutingRules[i].RuleId = lvwRules.Items[i].Tag.ToString();
                }

                // Runs only after all old rows are gone, so no rewritten rule shares its new id
                // with a row still holding another rule.
                for (int j = 0; j < lvwRules.Items.Count; j++)
                {
                    FaxRoutingRuleDB.Instance.UpdateRow(m_faxQueue.FaxRoutingRules[j]);
                }

                FaxRoutingRuleDB.Instance.SaveData();
                // Reloads the queue's rules so its list matches the saved database.
                m_faxQueue.LoadRules();

                lvwRules.EndUpdate();
            }
            SetUserControls();
        }

        /// <summary>
        /// Serves both the Select button and a double-click on the list. A new rule object of the
        /// matching concrete type is filled from the selected item and passed to the editor.
        /// </summary>
        private void cmdEditRule_Click(object sender, System.EventArgs e)
        {
            ListViewItem item = lvwRules.SelectedItems[0];

            FaxRoutingRuleType ruleType = (FaxRoutingRuleType)Enum.Parse(typeof(FaxRoutingRuleType), item.SubItems[1].Text, true);
            FaxRoutingRule rule = GetRoutingRule(ruleType);
            // The item's Name holds the RuleId.
            rule.RuleId = item.Name;
            rule.Queue = m_faxQueue;
            rule.RuleType = ruleType;
            // Uses the raw data from the tag, not the display text, which may be a resolved name.
            rule.RuleData = item.SubItems[2].Tag.ToString();
            rule.DestinationFolder = FaxUtils.MakeDirPath(item.SubItems[3].Text);
            // Priority is fixed at 5, the same value new rules get.
            rule.Priority = 5;
            frmRuleEditorDialog dialog = new frmRuleEditorDialog();
            dialog.RoutingRule = rule;
            // Only on OK is the row updated, saved and the queue reloaded. Edits made on a
            // cancelled dialog are discarded with the rule object.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                item.SubItems[1].Text = rule.RuleType.ToString();
                item.SubItems[2].Tag = rule.RuleData;
                item.SubItems[2].Text = dialog.RuleDataDetails;
                item.SubItems[3].Text = rule.DestinationFolder;

                FaxRoutingRuleDB.Instance.UpdateAndSave(rule);
                m_faxQueue.LoadRules();
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            dialog.Dispose();
        }

        private void cmdNew_Click(object sender, System.EventArgs e)
        {
            FaxRoutingRuleType ruleType = FaxRoutingRuleType.enterprise;
            if (lvwRules.Items.Count > 0)
            {
                // A new rule starts with the type of the last rule in the list, or enterprise
                // when the list is empty.
                ruleType = (FaxRoutingRuleType)Enum.Parse(typeof(FaxRoutingRuleType), lvwRules.Items[lvwRules.Items.Count - 1].SubItems[1].Text, true);
            }
            FaxRoutingRule rule = GetRoutingRule(ruleType);
            // The id is the queue prefix plus the next position in four digits. With three rules
            // and DataSource "Q" it is "Q0004".
            rule.RuleId = Queue.DataSource + (lvwRules.Items.Count + 1).ToString("0000");
            rule.Queue = m_faxQueue;
            rule.RuleType = ruleType;
            rule.RuleData = "";
            rule.DestinationFolder = "";
            rule.Priority = 5;
            frmRuleEditorDialog dialog = new frmRuleEditorDialog();
            dialog.RoutingRule = rule;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The count is read before Add, so the new item shows the same position number
                // that its id encodes.
                ListViewItem item = new ListViewItem((lvwRules.Items.Count + 1).ToString());
                item.Name = rule.RuleId;
                item.Tag = rule.RuleId;
                item.SubItems.Add(rule.RuleType.ToString());
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, dialog.RuleDataDetails);
                subItem.Tag = rule.RuleData;
                item.SubItems.Add(subItem);
                item.SubItems.Add(rule.DestinationFolder);
                lvwRules.Items.Add(item);

                FaxRoutingRuleDB.Instance.UpdateAndSave(rule);
                m_faxQueue.LoadRules();
            }
            dialog.Dispose();

            SetUserControls();
        }

        /// <summary>
        /// Maps a rule type to its rule class; any type other than enterprise or practice gets a
        /// LocationIDRule.
        /// </summary>
        private FaxRoutingRule GetRoutingRule(FaxRoutingRuleType ruleType)
        {
            FaxRoutingRule rule;
            switch (ruleType)
            {
                case FaxRoutingRuleType.enterprise:
                    rule = new EnterpriseIDRule();
                    break;
                case FaxRoutingRuleType.practice:
                    rule = new PracticeIDRule();
                    break;
                case FaxRoutingRuleType.location:
                    rule = new LocationIDRule();
                    break;
                default:
                    rule = new LocationIDRule();
                    break;
            }
            return rule;
        }
        #endregion

        /// <summary>
        /// Opens the rule test dialog for the same queue and disposes it once it closes.
        /// </summary>
        private void cmdTest_Click(object sender, EventArgs e)
        {
            frmRulesTest dialog = new frmRulesTest();
            dialog.Queue = m_faxQueue;
            dialog.ShowDialog();
            dialog.Dispose();
            dialog = null;
        }
	}
}
