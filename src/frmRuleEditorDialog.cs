/*
 * Modal editor for one FaxRoutingRule. The caller assigns RoutingRule before showing the form, the
 * Load handler fills the controls from that rule, and OK writes the rule type, rule data and
 * destination folder back into the same object. The rule type picks the input: enterprise,
 * practice and location show a list filled from the rule's Queue, while regex and any other type
 * show a free text box. Selecting a list item copies its key into the hidden text box, so RuleData
 * is always taken from txtRuleData. m_loadingControls keeps SetUserControls from changing the OK
 * button while Load fills the controls.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GalraNo.Data;
using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Faxing.FaxUtilities;

using System.IO;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
	/// <summary>
	/// Summary description for RuleEditorDialog.
	/// </summary>
	public class frmRuleEditorDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView lvwRuleData;
		private System.Windows.Forms.Button cmdDestinationBrowse;

		/// <summary>
		/// Rule being edited. It must be set through RoutingRule before Load, which uses it without
		/// a null check, and OK updates it in place.
		/// </summary>
		private GalraNo.Faxing.FaxRoutingInterface.FaxRoutingRule m_routingRule = null;
	
		/// <summary>
		/// True while Load fills the controls. SetUserControls does nothing while it is set, so the
		/// events raised during loading do not enable OK.
		/// </summary>
		private bool m_loadingControls = false;
		private bool m_enableApply = false;

		private System.Windows.Forms.ColumnHeader chPracticeId;
		private System.Windows.Forms.ColumnHeader chPracticeName;
		private System.Windows.Forms.TextBox txtDestinationFolder;
		private System.Windows.Forms.Label lblDestinationFolder;
		private System.Windows.Forms.TextBox txtRuleData;
		private System.Windows.Forms.Label lblRuleData;
		private System.Windows.Forms.Label lblRuleType;
		private System.Windows.Forms.ComboBox cboRuleType;
		private System.Windows.Forms.Label lblRuleNumberLabel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblInformation2;
		private System.Windows.Forms.Label lblInformation1;
		private System.Windows.Forms.Label lblRuleNumber;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDlg;

		public frmRuleEditorDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRuleEditorDialog));
            this.lvwRuleData = new System.Windows.Forms.ListView();
            this.chPracticeId = new System.Windows.Forms.ColumnHeader();
            this.chPracticeName = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.lblInformation2 = new System.Windows.Forms.Label();
            this.cmdDestinationBrowse = new System.Windows.Forms.Button();
            this.txtDestinationFolder = new System.Windows.Forms.TextBox();
            this.lblDestinationFolder = new System.Windows.Forms.Label();
            this.txtRuleData = new System.Windows.Forms.TextBox();
            this.lblRuleData = new System.Windows.Forms.Label();
            this.lblRuleType = new System.Windows.Forms.Label();
            this.cboRuleType = new System.Windows.Forms.ComboBox();
            this.lblRuleNumberLabel = new System.Windows.Forms.Label();
            this.lblInformation1 = new System.Windows.Forms.Label();
            this.lblRuleNumber = new System.Windows.Forms.Label();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.folderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lvwRuleData
            // 
            this.lvwRuleData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chPracticeId,
            this.chPracticeName});
            this.lvwRuleData.FullRowSelect = true;
            this.lvwRuleData.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwRuleData.HideSelection = false;
            this.lvwRuleData.Location = new System.Drawing.Point(12, 122);
            this.lvwRuleData.MultiSelect = false;
            this.lvwRuleData.Name = "lvwRuleData";
            this.lvwRuleData.ShowItemToolTips = true;
            this.lvwRuleData.Size = new System.Drawing.Size(340, 184);
            this.lvwRuleData.TabIndex = 25;
            this.lvwRuleData.UseCompatibleStateImageBehavior = false;
            this.lvwRuleData.View = System.Windows.Forms.View.Details;
            this.lvwRuleData.SelectedIndexChanged += new System.EventHandler(this.lvwRuleData_SelectedIndexChanged);
            // 
            // chPracticeId
            // 
            this.chPracticeId.Text = "Practice Id";
            this.chPracticeId.Width = 80;
            // 
            // chPracticeName
            // 
            this.chPracticeName.Text = "Practice Name";
            this.chPracticeName.Width = 260;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 193);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(340, 24);
            this.label2.TabIndex = 31;
            this.label2.Text = "?    Matches exactly one digit";
            // 
            // lblInformation2
            // 
            this.lblInformation2.Location = new System.Drawing.Point(12, 169);
            this.lblInformation2.Name = "lblInformation2";
            this.lblInformation2.Size = new System.Drawing.Size(340, 24);
            this.lblInformation2.TabIndex = 30;
            this.lblInformation2.Text = "~    Matches zero or one digit";
            // 
            // cmdDestinationBrowse
            // 
            this.cmdDestinationBrowse.Image = ((System.Drawing.Image)(resources.GetObject("cmdDestinationBrowse.Image")));
            this.cmdDestinationBrowse.Location = new System.Drawing.Point(321, 334);
            this.cmdDestinationBrowse.Name = "cmdDestinationBrowse";
            this.cmdDestinationBrowse.Size = new System.Drawing.Size(31, 21);
            this.cmdDestinationBrowse.TabIndex = 28;
            this.cmdDestinationBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdDestinationBrowse.Click += new System.EventHandler(this.cmdDestinationBrowse_Click);
            // 
            // txtDestinationFolder
            // 
            this.txtDestinationFolder.Location = new System.Drawing.Point(12, 334);
            this.txtDestinationFolder.Name = "txtDestinationFolder";
            this.txtDestinationFolder.Size = new System.Drawing.Size(303, 20);
            this.txtDestinationFolder.TabIndex = 27;
            this.txtDestinationFolder.TextChanged += new System.EventHandler(this.txtDestinationFolder_TextChanged);
            // 
            // lblDestinationFolder
            // 
            this.lblDestinationFolder.AutoSize = true;
            this.lblDestinationFolder.Location = new System.Drawing.Point(9, 318);
            this.lblDestinationFolder.Name = "lblDestinationFolder";
            this.lblDestinationFolder.Size = new System.Drawing.Size(92, 13);
            this.lblDestinationFolder.TabIndex = 26;
            this.lblDestinationFolder.Text = "Destination Folder";
            // 
            // txtRuleData
            // 
            this.txtRuleData.Location = new System.Drawing.Point(12, 122);
            this.txtRuleData.Name = "txtRuleData";
            this.txtRuleData.Size = new System.Drawing.Size(340, 20);
            this.txtRuleData.TabIndex = 24;
            this.txtRuleData.Visible = false;
            this.txtRuleData.TextChanged += new System.EventHandler(this.txtRuleData_TextChanged);
            // 
            // lblRuleData
            // 
            this.lblRuleData.Location = new System.Drawing.Point(9, 104);
            this.lblRuleData.Name = "lblRuleData";
            this.lblRuleData.Size = new System.Drawing.Size(170, 15);
            this.lblRuleData.TabIndex = 23;
            this.lblRuleData.Text = "Rule Data";
            // 
            // lblRuleType
            // 
            this.lblRuleType.Location = new System.Drawing.Point(9, 45);
            this.lblRuleType.Name = "lblRuleType";
            this.lblRuleType.Size = new System.Drawing.Size(170, 15);
            this.lblRuleType.TabIndex = 21;
            this.lblRuleType.Text = "Rule Type";
            // 
            // cboRuleType
            // 
            this.cboRuleType.FormattingEnabled = true;
            this.cboRuleType.Location = new System.Drawing.Point(12, 63);
            this.cboRuleType.Name = "cboRuleType";
            this.cboRuleType.Size = new System.Drawing.Size(167, 21);
            this.cboRuleType.TabIndex = 22;
            this.cboRuleType.SelectedIndexChanged += new System.EventHandler(this.cboRuleType_SelectedIndexChanged);
            // 
            // lblRuleNumberLabel
            // 
            this.lblRuleNumberLabel.Location = new System.Drawing.Point(9, 15);
            this.lblRuleNumberLabel.Name = "lblRuleNumberLabel";
            this.lblRuleNumberLabel.Size = new System.Drawing.Size(78, 20);
            this.lblRuleNumberLabel.TabIndex = 19;
            this.lblRuleNumberLabel.Text = "Rule Number:";
            // 
            // lblInformation1
            // 
            this.lblInformation1.Location = new System.Drawing.Point(12, 145);
            this.lblInformation1.Name = "lblInformation1";
            this.lblInformation1.Size = new System.Drawing.Size(340, 24);
            this.lblInformation1.TabIndex = 29;
            this.lblInformation1.Text = "+    Matches zero or more digits (must be at the end)";
            // 
            // lblRuleNumber
            // 
            this.lblRuleNumber.Location = new System.Drawing.Point(93, 15);
            this.lblRuleNumber.Name = "lblRuleNumber";
            this.lblRuleNumber.Size = new System.Drawing.Size(111, 20);
            this.lblRuleNumber.TabIndex = 32;
            this.lblRuleNumber.Text = "01";
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(202, 376);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(72, 24);
            this.cmdCancel.TabIndex = 34;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(280, 376);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(72, 24);
            this.cmdOK.TabIndex = 33;
            this.cmdOK.Text = "&OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // folderBrowserDlg
            // 
            this.folderBrowserDlg.Description = "Select the correct folder ...";
            this.folderBrowserDlg.SelectedPath = "C:\\";
            // 
            // frmRuleEditorDialog
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(368, 411);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.lblRuleNumber);
            this.Controls.Add(this.cmdDestinationBrowse);
            this.Controls.Add(this.txtDestinationFolder);
            this.Controls.Add(this.lblDestinationFolder);
            this.Controls.Add(this.lblRuleData);
            this.Controls.Add(this.lblRuleType);
            this.Controls.Add(this.cboRuleType);
            this.Controls.Add(this.lblRuleNumberLabel);
            this.Controls.Add(this.txtRuleData);
            this.Controls.Add(this.lvwRuleData);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblInformation2);
            this.Controls.Add(this.lblInformation1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRuleEditorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rule Editor";
            this.Load += new System.EventHandler(this.frmRuleEditorDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		public FaxRoutingRule RoutingRule
		{
			get { return m_routingRule;	}
			set { m_routingRule = value; }
		}

		/// <summary>
		/// For enterprise, practice and location a list item must be selected, or SelectedItems[0]
		/// throws. Enterprise and practice return the name column. Location returns the item text,
		/// which holds the location name.
		/// </summary>
		public string RuleDataDetails
		{
			get 
			{ 
				switch( m_routingRule.RuleType )
				{
					case FaxRoutingRuleType.enterprise:
						return lvwRuleData.SelectedItems[0].SubItems[1].Text;

					case FaxRoutingRuleType.practice:
						return lvwRuleData.SelectedItems[0].SubItems[1].Text; 

					case FaxRoutingRuleType.location:
						return lvwRuleData.SelectedItems[0].Text;

					case FaxRoutingRuleType.regex:
						return txtRuleData.Text;

					default:
						return txtRuleData.Text;
				}
			}
		}

		/// <summary>
		/// The combo text is parsed case-sensitively, so it must match an enum name exactly. For
		/// list rule types, RuleData receives the selected item's key held in txtRuleData, such as
		/// "3,17" for a practice, not its display text.
		/// </summary>
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// get the rest of the controls data
			m_routingRule.RuleType = (FaxRoutingRuleType)Enum.Parse( typeof( FaxRoutingRuleType ), cboRuleType.Text );
			m_routingRule.RuleData = txtRuleData.Text;
			m_routingRule.DestinationFolder = txtDestinationFolder.Text;
			// Set here because cmdOK, unlike cmdCancel, has no DialogResult of its own.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void frmRuleEditorDialog_Load(object sender, System.EventArgs e)
		{
			m_loadingControls = true;

			// Shows the last four characters of RuleId as a number, so a RuleId ending in "0012"
			// shows 12. A RuleId shorter than four characters, or with non-digits there, throws.
			lblRuleNumber.Text = ( int.Parse( m_routingRule.RuleId.Substring( m_routingRule.RuleId.Length - 4 ) ) ).ToString();

			cboRuleType.Items.Add( FaxRoutingRuleType.enterprise.ToString() );
			cboRuleType.Items.Add( FaxRoutingRuleType.practice.ToString() );
			cboRuleType.Items.Add( FaxRoutingRuleType.location.ToString() );
			cboRuleType.Items.Add( FaxRoutingRuleType.regex.ToString() );

			// Setting Text to a listed item selects it, which raises
			// cboRuleType_SelectedIndexChanged while m_loadingControls is still true.
			cboRuleType.Text = RoutingRule.RuleType.ToString();

			// Loaded before the list is built, so the stored key is available for the lookup
			// below.
			txtRuleData.Text = m_routingRule.RuleData;
			SetupRuleDataListView( m_routingRule.RuleType );
		
			if ( m_routingRule.RuleType != FaxRoutingRuleType.regex )
			{
				try
				{    
					// The indexer finds items by Name, the key stored as RuleData. When no item
					// has that key it returns null, and the resulting exception is swallowed,
					// leaving nothing selected. Selecting an item fires
					// lvwRuleData_SelectedIndexChanged, which writes the same key back into
					// txtRuleData.
					lvwRuleData.Items[txtRuleData.Text].Selected = true;
					lvwRuleData.Items[txtRuleData.Text].EnsureVisible();
				}
				catch {}
			}

			txtDestinationFolder.Text = m_routingRule.DestinationFolder;

			// OK starts disabled and is enabled only by SetUserControls after a user edit, because
			// the change events raised during loading were ignored.
			cmdOK.Enabled = false;

			m_loadingControls = false;
	
		}

		/// <summary>
		/// Recomputes whether OK may be pressed and is called from each edit handler.
		/// Directory.Exists returns false for an empty or malformed path, so a blank folder keeps
		/// OK disabled.
		/// </summary>
		private void SetUserControls()
		{
			if( !m_loadingControls )
			{
				// OK needs a rule type, plus either a selection in the visible list or non-empty
				// text in the visible box. The destination folder must also exist on disk.
				if( ( cboRuleType.SelectedIndex >= 0 )
					&&
					( ( ( lvwRuleData.Visible ) && ( lvwRuleData.SelectedItems.Count > 0 ) )
					|| 
					( ( txtRuleData.Visible ) && ( txtRuleData.Text.Length > 0 ) ) ) 
					&&
					( Directory.Exists( txtDestinationFolder.Text ) )
					)
				{
					cmdOK.Enabled = true;
				}
				else
				{
					cmdOK.Enabled = false;
				}
			}
		
			
		}

		/// <summary>
		/// Swaps the rule-data input to match ruleType. For enterprise, practice and location it
		/// rebuilds the columns, groups and items from the Queue, which drops any selection. If
		/// Queue is null, the list is shown without being refilled. Regex and unknown types hide
		/// the list and show the text box with the "+" hint.
		/// </summary>
		private void SetupRuleDataListView( FaxRoutingRuleType ruleType )
		{
			switch( ruleType )
			{
				case FaxRoutingRuleType.enterprise:			// enterprise
                    
					if( m_routingRule.Queue != null )
					{
						lvwRuleData.BeginUpdate();
						// Groups are cleared for every list type because the practice view leaves
						// enterprise groups behind.
						lvwRuleData.Groups.Clear();
						lvwRuleData.Items.Clear();
						lvwRuleData.Columns.Clear();

						ColumnHeader h;	

						h = new ColumnHeader();
						h.Name = "chEnterpriseId";
						h.Text = "Enterprise Id";
						h.Width = 100;
						lvwRuleData.Columns.Add( h );
						h = null;
				
						h = new ColumnHeader();
						h.Name = "chEnterpriseName";
						h.Text = "Enterprise Name";
						h.Width = 300;
						lvwRuleData.Columns.Add( h );
						h = null;
                
						SmartDataTable dt;

						dt = m_routingRule.Queue.GetAllEnterprises();

						for( int i = 0; i < dt.Count; i++ )
						{
							SmartRow newRow;
							ListViewItem newItem;
					
							newRow = dt[i];	//	enterprise
							newItem = new ListViewItem( newRow["enterprise_id"].ToString() );
							lvwRuleData.Items.Add( newItem );
							// Name is the lookup key that becomes RuleData; for enterprises it is
							// the enterprise id.
							newItem.Name = newRow["enterprise_id"].ToString();
							newItem.SubItems.Add( newRow["enterprise_name"].ToString() );
						}

						lvwRuleData.EndUpdate();
					}

					lvwRuleData.Visible = true;
					txtRuleData.Visible = false;
					lblInformation1.Visible = false;

					break;

				case FaxRoutingRuleType.practice:
                   
					if( m_routingRule.Queue != null )
					{
						lvwRuleData.BeginUpdate();
						lvwRuleData.Groups.Clear();
						lvwRuleData.Items.Clear();
						lvwRuleData.Columns.Clear();

						ColumnHeader gh;

						gh = new ColumnHeader();
						gh.Name = "chPracticeId";
						gh.Text = "Practice Id";
						gh.Width = 100;
						lvwRuleData.Columns.Add( gh );
						gh = null;
				
						gh = new ColumnHeader();
						gh.Name = "chPracticeName";
						gh.Text = "Practice Name";
						gh.Width = 300;
						lvwRuleData.Columns.Add( gh );
						gh = null;
                
						ListViewGroup lvg;

						SmartDataTable dt;

						dt = m_routingRule.Queue.GetAllPractices();

						for( int i = 0; i < dt.Count; i++ )
						{
							SmartRow newRow;
							ListViewItem newItem;
					
							newRow = dt[i];	//	practice
					
							// Groups are keyed by enterprise_id and created the first time an
							// enterprise appears. Practices of the same enterprise therefore share
							// one group, whatever order the rows arrive in.
							lvg = lvwRuleData.Groups[ newRow["enterprise_id"].ToString() ];

							if( lvg == null )
							{
								lvg = new ListViewGroup( newRow["enterprise_id"].ToString(), "Enterprise Id: " + newRow["enterprise_id"].ToString() );
								lvg.Name = newRow["enterprise_id"].ToString();
								lvg.Tag = newRow["enterprise_id"].ToString();
								lvwRuleData.Groups.Add( lvg );
							}
					
							newItem = new ListViewItem( newRow["practice_id"].ToString() );
							lvwRuleData.Items.Add( newItem );
							// The key combines both ids, so enterprise 3 and practice 17 give
							// "3,17".
							newItem.Name = newRow["enterprise_id"].ToString() + "," + newRow["practice_id"].ToString() ;
							newItem.Tag = "Enterprise: " + newRow["enterprise_id"].ToString() + ", Practice: " + newRow["practice_id"].ToString();
							newItem.Group = lvwRuleData.Groups[newRow["enterprise_id"].ToString()];
							newItem.SubItems.Add( newRow["practice_name"].ToString() );
						}

						lvwRuleData.EndUpdate();
					}

					lvwRuleData.Visible = true;
					txtRuleData.Visible = false;
					lblInformation1.Visible = false;

					break;

				case FaxRoutingRuleType.location:			// location
                   
					if( m_routingRule.Queue != null )
					{
						lvwRuleData.BeginUpdate();
						lvwRuleData.Groups.Clear();
						lvwRuleData.Items.Clear();
						lvwRuleData.Columns.Clear();

						ColumnHeader lvh;

				
						lvh = new ColumnHeader();
						lvh.Name = "chLocationName";
						lvh.Text = "Location Name";
						lvh.Width = 300;
						lvwRuleData.Columns.Add( lvh );
						lvh = null;
                
						SmartDataTable dt;

						dt = m_routingRule.Queue.GetAllLocations();

						for( int i = 0; i < dt.Count; i++ )
						{
							SmartRow newRow;
							ListViewItem newItem;
					
							newRow = dt[i];	//	location
					
							newItem = new ListViewItem( newRow["location_id"].ToString() );
							lvwRuleData.Items.Add( newItem );
							newItem.Name = newRow["location_id"].ToString() ;
							// The item was created with the id, and its Text is now replaced by
							// the name while Name keeps the id. The single column therefore shows
							// names, and RuleData stores ids.
							newItem.Text = newRow["location_name"].ToString();
						}

						lvwRuleData.EndUpdate();
					}

					lvwRuleData.Visible = true;
					txtRuleData.Visible = false;
					lblInformation1.Visible = false;

					break;
				
				case FaxRoutingRuleType.regex:				// user defined

					lvwRuleData.Visible = false;
					txtRuleData.Visible = true;
					lblInformation1.Visible = true;

					break;
				
				default:

					lvwRuleData.Visible = false;
					txtRuleData.Visible = true;
					lblInformation1.Visible = true;

					break;
			}
		}

		private void cboRuleType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FaxRoutingRuleType ruleType;
			
			// Parsed ignoring case, unlike in cmdOK_Click. Combo text that matches no enum name
			// throws here.
			ruleType = (FaxRoutingRuleType)Enum.Parse( typeof( FaxRoutingRuleType ), cboRuleType.Text, true );
			
			// Rebuilding the list drops the selection, so for list types OK stays disabled until
			// an item is picked again. Until then, the hidden text box keeps the old value.
			SetupRuleDataListView( ruleType );

			if( !m_loadingControls )
			{
				SetUserControls();
			}

		}

		private void lvwRuleData_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// An empty selection, as when the list is cleared or an item is deselected, leaves
			// txtRuleData unchanged.
			if( lvwRuleData.SelectedItems.Count > 0 )
			{
				txtRuleData.Text = lvwRuleData.SelectedItems[0].Name;

				if( !m_loadingControls )
				{
					SetUserControls();
				}
			}
		}

		private void cmdDestinationBrowse_Click(object sender, System.EventArgs e)
		{
			// Opens the browser at the folder currently typed.
			folderBrowserDlg.SelectedPath = txtDestinationFolder.Text;

			if( DialogResult.OK == folderBrowserDlg.ShowDialog() )
			{
				// Assigning Text raises txtDestinationFolder_TextChanged, which also re-evaluates
				// OK.
				txtDestinationFolder.Text = FaxUtils.MakeDirPath( folderBrowserDlg.SelectedPath );

				if( !m_loadingControls )
				{
					SetUserControls();
				}
			}

		}

		private void txtRuleData_TextChanged(object sender, System.EventArgs e)
		{
			if( !m_loadingControls )
			{
				SetUserControls();
			}
		}

		/// <summary>
		/// No m_loadingControls check is needed here, because SetUserControls checks the flag
		/// itself.
		/// </summary>
		private void txtDestinationFolder_TextChanged(object sender, System.EventArgs e)
		{
			SetUserControls();
		}
	}
}
