/*
 * Lets the user set the server's application data folder and its list of fax queue folders. The
 * constructor copies WorkingFolders.FaxQueues into m_queueList, and add, edit and delete work on
 * that list, with RefreshListView rebuilding the rows from it. OK writes the folder and the list
 * back to WorkingFolders, saves the file, and then deletes the routing rules of queues in
 * m_deletedQueues. OK starts disabled and only a change enables it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GalraNo.Faxing.FaxRoutingInterface;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
	public class FrmWorkingFolders : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAppDataFolder;
		private System.Windows.Forms.Label lblFaxFolder;
		private System.Windows.Forms.TextBox txtAppDataFolder;
		private System.Windows.Forms.ListView lvwFaxFolders;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button btnAppDataFolderBrowse;
		private System.Windows.Forms.Button btnAddFolder;
		private System.Windows.Forms.Button btnEditFolder;
		private System.Windows.Forms.Button btnDelFolder;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDlg;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Row i of lvwFaxFolders shows item i of this list. EditSelectedItem and
		/// DeleteSelectedItem use a selected row index directly as a list index, so both must keep
		/// the same order.
		/// </summary>
		private ArrayList m_queueList = new ArrayList();
		
		/// <summary>
		/// Queues deleted from the working copy; their routing rules are deleted on OK.
		/// </summary>
		private ArrayList m_deletedQueues = new ArrayList();

		public FrmWorkingFolders()
		{
			//
			// Required for Windows Form Designer support
			//
			ServerParams.Initialize(false);
			InitializeComponent();

			// Because the queues sit in a separate list, adding or removing queues changes
			// WorkingFolders only when OK rewrites it.
			foreach(FaxQueue q in WorkingFolders.FaxQueues)
			{
				m_queueList.Add(q);
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWorkingFolders));
			this.lblAppDataFolder = new System.Windows.Forms.Label();
			this.lblFaxFolder = new System.Windows.Forms.Label();
			this.txtAppDataFolder = new System.Windows.Forms.TextBox();
			this.lvwFaxFolders = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.btnAppDataFolderBrowse = new System.Windows.Forms.Button();
			this.btnAddFolder = new System.Windows.Forms.Button();
			this.btnEditFolder = new System.Windows.Forms.Button();
			this.btnDelFolder = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.folderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// lblAppDataFolder
			// 
			this.lblAppDataFolder.Location = new System.Drawing.Point(16, 11);
			this.lblAppDataFolder.Name = "lblAppDataFolder";
			this.lblAppDataFolder.Size = new System.Drawing.Size(128, 16);
			this.lblAppDataFolder.TabIndex = 0;
			this.lblAppDataFolder.Text = "Application Data Folder:";
			// 
			// lblFaxFolder
			// 
			this.lblFaxFolder.Location = new System.Drawing.Point(16, 61);
			this.lblFaxFolder.Name = "lblFaxFolder";
			this.lblFaxFolder.Size = new System.Drawing.Size(128, 16);
			this.lblFaxFolder.TabIndex = 3;
			this.lblFaxFolder.Text = "Fax Queue Folders:";
			// 
			// txtAppDataFolder
			// 
			this.txtAppDataFolder.Location = new System.Drawing.Point(16, 29);
			this.txtAppDataFolder.Name = "txtAppDataFolder";
			this.txtAppDataFolder.Size = new System.Drawing.Size(288, 20);
			this.txtAppDataFolder.TabIndex = 1;
			this.txtAppDataFolder.TextChanged += new System.EventHandler(this.txtAppDataFolder_TextChanged);
			// 
			// lvwFaxFolders
			// 
			this.lvwFaxFolders.AutoArrange = false;
			this.lvwFaxFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeader1,
																							this.columnHeader2});
			this.lvwFaxFolders.FullRowSelect = true;
			this.lvwFaxFolders.GridLines = true;
			this.lvwFaxFolders.Location = new System.Drawing.Point(16, 80);
			this.lvwFaxFolders.MultiSelect = false;
			this.lvwFaxFolders.Name = "lvwFaxFolders";
			this.lvwFaxFolders.Size = new System.Drawing.Size(288, 120);
			this.lvwFaxFolders.TabIndex = 4;
			this.lvwFaxFolders.UseCompatibleStateImageBehavior = false;
			this.lvwFaxFolders.View = System.Windows.Forms.View.Details;
			this.lvwFaxFolders.DoubleClick += new System.EventHandler(this.lvwFaxFolders_DoubleClick);
			this.lvwFaxFolders.SelectedIndexChanged += new System.EventHandler(this.lvwFaxFolders_SelectedIndexChanged);
			this.lvwFaxFolders.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwFaxFolders_KeyDown);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Fax Folder Path";
			this.columnHeader1.Width = 144;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "DataSource Name";
			this.columnHeader2.Width = 141;
			// 
			// btnAppDataFolderBrowse
			// 
			this.btnAppDataFolderBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnAppDataFolderBrowse.Image")));
			this.btnAppDataFolderBrowse.Location = new System.Drawing.Point(309, 28);
			this.btnAppDataFolderBrowse.Name = "btnAppDataFolderBrowse";
			this.btnAppDataFolderBrowse.Size = new System.Drawing.Size(31, 21);
			this.btnAppDataFolderBrowse.TabIndex = 2;
			this.btnAppDataFolderBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnAppDataFolderBrowse.Click += new System.EventHandler(this.btnAppDataFolderBrowse_Click);
			// 
			// btnAddFolder
			// 
			this.btnAddFolder.Location = new System.Drawing.Point(310, 80);
			this.btnAddFolder.Name = "btnAddFolder";
			this.btnAddFolder.Size = new System.Drawing.Size(82, 24);
			this.btnAddFolder.TabIndex = 5;
			this.btnAddFolder.Text = "Add Folder ...";
			this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
			// 
			// btnEditFolder
			// 
			this.btnEditFolder.Enabled = false;
			this.btnEditFolder.Location = new System.Drawing.Point(309, 110);
			this.btnEditFolder.Name = "btnEditFolder";
			this.btnEditFolder.Size = new System.Drawing.Size(82, 24);
			this.btnEditFolder.TabIndex = 6;
			this.btnEditFolder.Text = "Edit Folder ...";
			this.btnEditFolder.Click += new System.EventHandler(this.btnEditFolder_Click);
			// 
			// btnDelFolder
			// 
			this.btnDelFolder.Enabled = false;
			this.btnDelFolder.Location = new System.Drawing.Point(309, 140);
			this.btnDelFolder.Name = "btnDelFolder";
			this.btnDelFolder.Size = new System.Drawing.Size(82, 24);
			this.btnDelFolder.TabIndex = 7;
			this.btnDelFolder.Text = "Delete Folder";
			this.btnDelFolder.Click += new System.EventHandler(this.btnDelFolder_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(208, 216);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(82, 24);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(309, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(82, 24);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			// 
			// folderBrowserDlg
			// 
			this.folderBrowserDlg.Description = "Select the correct folder ...";
			this.folderBrowserDlg.SelectedPath = "C:\\";
			// 
			// FrmWorkingFolders
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(405, 253);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOK,
																		  this.btnDelFolder,
																		  this.btnEditFolder,
																		  this.btnAddFolder,
																		  this.btnAppDataFolderBrowse,
																		  this.lvwFaxFolders,
																		  this.txtAppDataFolder,
																		  this.lblFaxFolder,
																		  this.lblAppDataFolder});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmWorkingFolders";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Setup Server Working Folders";
			this.Load += new System.EventHandler(this.FrmWorkingFolders_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnAppDataFolderBrowse_Click(object sender, System.EventArgs e)
		{
			if (folderBrowserDlg.ShowDialog() == DialogResult.OK)
			{
				txtAppDataFolder.Text = folderBrowserDlg.SelectedPath;
				// Setting Text from code leaves TextBox.Modified false, so the TextChanged handler
				// would not enable OK; it is enabled here instead.
				btnOK.Enabled = true;
			}
		}

		/// <summary>
		/// A path typed by the user, not one set by the code, enables OK.
		/// </summary>
		private void txtAppDataFolder_TextChanged(object sender, System.EventArgs e)
		{
			if (txtAppDataFolder.Modified)
			{
				btnOK.Enabled = true;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			WorkingFolders.AppDataFolder = txtAppDataFolder.Text;
			// The stored queues are resized to the working count and refilled by position, so with
			// three queues SetFaxQueue gets indices 0, 1 and 2 in row order.
			WorkingFolders.ResetFaxQueues(m_queueList.Count);
			int count = 0;
			
			foreach(FaxQueue q in m_queueList)
			{
				WorkingFolders.SetFaxQueue(count++, q);
			}
			
			WorkingFolders.SaveFile();
			
			// remove all routing rules of the deleted queues ...
			foreach(FaxQueue q in m_deletedQueues)
			{
				// Rules are deleted one RuleId at a time, and SaveData runs once for each deleted
				// queue. With no deleted queues the rule database is not touched.
				foreach(FaxRoutingRule r in q.FaxRoutingRules)
				{
					FaxRoutingRuleDB.Instance.DeleteRow(r.RuleId);
				}
				
				FaxRoutingRuleDB.Instance.SaveData();
			}
		}

		private void btnAddFolder_Click(object sender, System.EventArgs e)
		{
			FaxQueue q = new FaxQueue();
			FrmFaxFolder frm = new FrmFaxFolder(q);
			// The new queue joins the list only when FrmFaxFolder returns OK. On cancel it is
			// dropped.
			if (frm.ShowDialog() == DialogResult.OK)
			{
				m_queueList.Add(q);
				RefreshListView();
				btnOK.Enabled = true;
			}
			frm.Dispose();
		}
		
		private void EditSelectedItem()
		{
			// Edit and Delete are enabled on any selection change, including a cleared selection,
			// so this guard handles the empty case.
			if (lvwFaxFolders.SelectedIndices.Count == 0)
				return;
			
			// MultiSelect is false, so at most one row is selected, and its index is also the
			// queue's position in m_queueList.
			int index = lvwFaxFolders.SelectedIndices[0];
			FaxQueue q = (FaxQueue)m_queueList[index];
			FrmFaxFolder frm = new FrmFaxFolder(q);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				// The rebuild clears the rows and with them the selection, so Edit and Delete stay
				// disabled until a row is picked again.
				RefreshListView();
				btnDelFolder.Enabled = false;
				btnEditFolder.Enabled = false;
				btnOK.Enabled = true;
			}
			else
			{
				lvwFaxFolders.Select();
			}
			frm.Dispose();
		}

		private void btnEditFolder_Click(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}

		private void lvwFaxFolders_DoubleClick(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}
		
		/// <summary>
		/// The queue's routing rules are deleted only on OK, so cancelling the dialog keeps them.
		/// </summary>
		private void DeleteSelectedItem()
		{
			if (lvwFaxFolders.SelectedIndices.Count == 0)
				return;
			
			int index = lvwFaxFolders.SelectedIndices[0];
			FaxQueue q = (FaxQueue)m_queueList[index];
			
			m_deletedQueues.Add(q);
			
			q = null;
			// Removing the same index from the list and from the rows keeps them aligned without a
			// full rebuild.
			m_queueList.RemoveAt(index);
			lvwFaxFolders.Items.RemoveAt(index);
			btnDelFolder.Enabled = false;
			btnEditFolder.Enabled = false;
			btnOK.Enabled = true;
		}
		
		private void btnDelFolder_Click(object sender, System.EventArgs e)
		{
			// Only the button asks for confirmation; the Delete key in lvwFaxFolders_KeyDown
			// removes the row directly.
			if (MessageBox.Show("Are you sure?", "Removing Fax Queue Folder", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				DeleteSelectedItem();
			}
		}

		private void lvwFaxFolders_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteSelectedItem();		
			}
		}
		
		private void RefreshListView()
		{
			lvwFaxFolders.BeginUpdate();
			lvwFaxFolders.Items.Clear();
			
			foreach(FaxQueue q in m_queueList)
			{
				System.Windows.Forms.ListViewItem item = lvwFaxFolders.Items.Add(q.FolderPath);
				item.SubItems.Add(q.DataSource);
			}
			
			// The path column fits its longest entry and the data source column takes the rest,
			// less 4 pixels. A 288-pixel list with a 150-pixel path column leaves 134.
			columnHeader1.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
			
			columnHeader2.Width = lvwFaxFolders.Width - columnHeader1.Width - 4;
			
			lvwFaxFolders.EndUpdate();
		}

		private void FrmWorkingFolders_Load(object sender, System.EventArgs e)
		{
			// This is set from code, so Modified stays false and OK stays disabled until the user
			// changes something.
			txtAppDataFolder.Text = GalraNo.Faxing.FaxRoutingInterface.WorkingFolders.AppDataFolder;
			RefreshListView();
		}

		private void lvwFaxFolders_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			btnEditFolder.Enabled = true;
			btnDelFolder.Enabled = true;
		}
	}

}
