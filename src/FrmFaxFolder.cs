/*
 * Edits a fax queue's settings in a dialog: the fax folder, the default destination folder, and an
 * ODBC system data source with a login and password. Load copies the queue's values into the
 * controls and fills the data-source list. Every edit sets m_dataChanged. Edits to the data
 * source, login or password also clear m_dbVerified, and SetCommandButtons then works out which
 * buttons are enabled. OK calls Save, which re-verifies the database through a temporary queue
 * when needed, checks that both folders exist, and writes the control values onto the queue. Edit
 * Rules saves pending changes first and opens the rules dialog only if that save succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GalraNo.Faxing.FaxUtilities;
using GalraNo.Faxing.FaxRoutingInterface;

/// ----------------------------------------------------------------------------
namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    /// <summary>
    /// Summary description for FrmFaxFolder.
    /// </summary>
    public class FrmFaxFolder : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblFolderPath;
        private System.Windows.Forms.Button btnAppDataFolderBrowse;
        private System.Windows.Forms.TextBox txtFaxFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDlg;
        private System.Windows.Forms.ComboBox cmbDataSource;
        private System.Windows.Forms.Label lblDataSource;
        private System.Windows.Forms.TextBox txtLoginName;
        private System.Windows.Forms.Label lblLoginName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btnTestConn;
        /// <summary>
        /// The queue being edited; Load reads its values into the controls, a successful Save
        /// writes the control values back onto it, and the rules dialog is handed this same object.
        /// </summary>
        private GalraNo.Faxing.FaxRoutingInterface.FaxQueue m_faxQueue;
        private System.Windows.Forms.TextBox txtDefaultDestinationFolder;
        private System.Windows.Forms.Button cmdDefaultDestinationBrowse;
        private System.Windows.Forms.Label lblDefaultFolder;
        private System.Windows.Forms.Button cmdEditRules;
        /// <summary>
        /// Set by every edit handler and cleared by Load and after a successful save;
        /// SetCommandButtons enables OK only while it is true, and cmdEditRules_Click uses it to
        /// decide whether to save first.
        /// </summary>
        private bool m_dataChanged = false;
        /// <summary>
        /// True once the current data source, login and password have passed verification; while it
        /// is true Save skips both the database check and the folder existence checks. Data-source,
        /// login and password edits clear it, but folder edits leave it as it is.
        /// </summary>
        private bool m_dbVerified = true;

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="queue"></param>
        public FrmFaxFolder(FaxQueue queue)
        {
            // Only stored here; the queue's values reach the controls in FrmFaxFolder_Load.
            m_faxQueue = queue;
            InitializeComponent();
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFaxFolder));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblFolderPath = new System.Windows.Forms.Label();
            this.txtFaxFolder = new System.Windows.Forms.TextBox();
            this.folderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.cmbDataSource = new System.Windows.Forms.ComboBox();
            this.lblDataSource = new System.Windows.Forms.Label();
            this.txtLoginName = new System.Windows.Forms.TextBox();
            this.lblLoginName = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.btnTestConn = new System.Windows.Forms.Button();
            this.txtDefaultDestinationFolder = new System.Windows.Forms.TextBox();
            this.lblDefaultFolder = new System.Windows.Forms.Label();
            this.cmdDefaultDestinationBrowse = new System.Windows.Forms.Button();
            this.btnAppDataFolderBrowse = new System.Windows.Forms.Button();
            this.cmdEditRules = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(159, 196);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 24);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(233, 196);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(68, 24);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            // 
            // lblFolderPath
            // 
            this.lblFolderPath.Location = new System.Drawing.Point(14, 6);
            this.lblFolderPath.Name = "lblFolderPath";
            this.lblFolderPath.Size = new System.Drawing.Size(100, 15);
            this.lblFolderPath.TabIndex = 0;
            this.lblFolderPath.Text = "Fax Folder:";
            // 
            // txtFaxFolder
            // 
            this.txtFaxFolder.Location = new System.Drawing.Point(14, 24);
            this.txtFaxFolder.Name = "txtFaxFolder";
            this.txtFaxFolder.Size = new System.Drawing.Size(251, 20);
            this.txtFaxFolder.TabIndex = 1;
            this.txtFaxFolder.TextChanged += new System.EventHandler(this.txtFaxFolder_TextChanged);
            // 
            // folderBrowserDlg
            // 
            this.folderBrowserDlg.Description = "Select the correct folder ...";
            this.folderBrowserDlg.SelectedPath = "C:\\";
            // 
            // cmbDataSource
            // 
            this.cmbDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataSource.Location = new System.Drawing.Point(14, 106);
            this.cmbDataSource.Name = "cmbDataSource";
            this.cmbDataSource.Size = new System.Drawing.Size(287, 21);
            this.cmbDataSource.TabIndex = 7;
            this.cmbDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbDataSource_SelectedIndexChanged);
            // 
            // lblDataSource
            // 
            this.lblDataSource.Location = new System.Drawing.Point(14, 89);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new System.Drawing.Size(114, 15);
            this.lblDataSource.TabIndex = 6;
            this.lblDataSource.Text = "ODBC Data Source:";
            // 
            // txtLoginName
            // 
            this.txtLoginName.Location = new System.Drawing.Point(14, 158);
            this.txtLoginName.Name = "txtLoginName";
            this.txtLoginName.Size = new System.Drawing.Size(128, 20);
            this.txtLoginName.TabIndex = 9;
            this.txtLoginName.TextChanged += new System.EventHandler(this.Edit_TextChanged);
            // 
            // lblLoginName
            // 
            this.lblLoginName.Location = new System.Drawing.Point(14, 142);
            this.lblLoginName.Name = "lblLoginName";
            this.lblLoginName.Size = new System.Drawing.Size(82, 15);
            this.lblLoginName.TabIndex = 8;
            this.lblLoginName.Text = "Login Name:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(159, 158);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(142, 20);
            this.txtPassword.TabIndex = 11;
            this.txtPassword.TextChanged += new System.EventHandler(this.Edit_TextChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(157, 142);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(82, 15);
            this.lblPassword.TabIndex = 10;
            this.lblPassword.Text = "Password:";
            // 
            // btnTestConn
            // 
            this.btnTestConn.Location = new System.Drawing.Point(14, 196);
            this.btnTestConn.Name = "btnTestConn";
            this.btnTestConn.Size = new System.Drawing.Size(128, 24);
            this.btnTestConn.TabIndex = 12;
            this.btnTestConn.Text = "Verify Database";
            this.btnTestConn.Click += new System.EventHandler(this.btnTestConn_Click);
            // 
            // txtDefaultDestinationFolder
            // 
            this.txtDefaultDestinationFolder.Location = new System.Drawing.Point(14, 66);
            this.txtDefaultDestinationFolder.Name = "txtDefaultDestinationFolder";
            this.txtDefaultDestinationFolder.Size = new System.Drawing.Size(251, 20);
            this.txtDefaultDestinationFolder.TabIndex = 4;
            this.txtDefaultDestinationFolder.TextChanged += new System.EventHandler(this.txtDefaultDestinationFolder_TextChanged);
            // 
            // lblDefaultFolder
            // 
            this.lblDefaultFolder.Location = new System.Drawing.Point(12, 48);
            this.lblDefaultFolder.Name = "lblDefaultFolder";
            this.lblDefaultFolder.Size = new System.Drawing.Size(100, 15);
            this.lblDefaultFolder.TabIndex = 3;
            this.lblDefaultFolder.Text = "Default Destination Folder:";
            // 
            // cmdDefaultDestinationBrowse
            // 
            this.cmdDefaultDestinationBrowse.Image = ((System.Drawing.Image)(resources.GetObject("cmdDefaultDestinationBrowse.Image")));
            this.cmdDefaultDestinationBrowse.Location = new System.Drawing.Point(270, 65);
            this.cmdDefaultDestinationBrowse.Name = "cmdDefaultDestinationBrowse";
            this.cmdDefaultDestinationBrowse.Size = new System.Drawing.Size(31, 21);
            this.cmdDefaultDestinationBrowse.TabIndex = 5;
            this.cmdDefaultDestinationBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdDefaultDestinationBrowse.Click += new System.EventHandler(this.cmdDefaultDestinationBrowse_Click);
            // 
            // btnAppDataFolderBrowse
            // 
            this.btnAppDataFolderBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnAppDataFolderBrowse.Image")));
            this.btnAppDataFolderBrowse.Location = new System.Drawing.Point(270, 23);
            this.btnAppDataFolderBrowse.Name = "btnAppDataFolderBrowse";
            this.btnAppDataFolderBrowse.Size = new System.Drawing.Size(31, 21);
            this.btnAppDataFolderBrowse.TabIndex = 2;
            this.btnAppDataFolderBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAppDataFolderBrowse.Click += new System.EventHandler(this.btnAppDataFolderBrowse_Click);
            // 
            // cmdEditRules
            // 
            this.cmdEditRules.Location = new System.Drawing.Point(308, 197);
            this.cmdEditRules.Name = "cmdEditRules";
            this.cmdEditRules.Size = new System.Drawing.Size(79, 22);
            this.cmdEditRules.TabIndex = 15;
            this.cmdEditRules.Text = "&Edit Rules";
            this.cmdEditRules.UseVisualStyleBackColor = true;
            this.cmdEditRules.Click += new System.EventHandler(this.cmdEditRules_Click);
            // 
            // FrmFaxFolder
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(407, 235);
            this.Controls.Add(this.cmdEditRules);
            this.Controls.Add(this.txtDefaultDestinationFolder);
            this.Controls.Add(this.cmdDefaultDestinationBrowse);
            this.Controls.Add(this.lblDefaultFolder);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtLoginName);
            this.Controls.Add(this.txtFaxFolder);
            this.Controls.Add(this.btnTestConn);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblLoginName);
            this.Controls.Add(this.lblDataSource);
            this.Controls.Add(this.cmbDataSource);
            this.Controls.Add(this.btnAppDataFolderBrowse);
            this.Controls.Add(this.lblFolderPath);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmFaxFolder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setup Fax Queue Folder";
            this.Load += new System.EventHandler(this.FrmFaxFolder_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Load event handler (called by .NET framework)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmFaxFolder_Load(object sender, System.EventArgs e)
        {
            // Assigning these texts fires the TextChanged handlers, which mark the data changed
            // and may enable buttons, so the flags and buttons are reset further down, after every
            // control is filled.
            txtFaxFolder.Text = m_faxQueue.FolderPath;
            txtDefaultDestinationFolder.Text = m_faxQueue.DefaultTargetPath;
            txtLoginName.Text = m_faxQueue.LoginName;
            txtPassword.Text = m_faxQueue.Password;
            
            // A null list leaves the combo box empty, so no data source can be chosen and both OK
            // and Verify Database stay disabled.
            ODBCDSN[] sysList = ODBCManager.SystemDSNList;
            if ( sysList != null )
            {
                foreach( ODBCDSN dsn in ODBCManager.SystemDSNList )
                {
                    cmbDataSource.Items.Add( dsn.Name );
                }
            }
            // IndexOf gives -1 when the queue's data source is not among the system DSNs, leaving
            // nothing selected; a match changes the index and fires
            // cmbDataSource_SelectedIndexChanged.
            cmbDataSource.SelectedIndex = cmbDataSource.Items.IndexOf( m_faxQueue.DataSource );
            // These overwrite whatever the handlers fired above did, so the dialog opens with
            // nothing to save and the connection unverified.
            btnOK.Enabled = false;
            btnTestConn.Enabled = false;
            m_dbVerified = false;
            m_dataChanged = false;

            // A queue with every field blank has never been saved, so there are no rules to edit
            // yet.
            if ( this.IsNew() )
            {
                cmdEditRules.Enabled = false;
            }
            else
            {
                cmdEditRules.Enabled = true;
            }
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// brose AppData folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAppDataFolderBrowse_Click(object sender, System.EventArgs e)
        {
            // The browser starts at the current text; choosing a folder replaces it, which also
            // fires txtFaxFolder_TextChanged with the same flag update.
            folderBrowserDlg.SelectedPath = txtFaxFolder.Text;
            if( folderBrowserDlg.ShowDialog() == DialogResult.OK)
            {
                txtFaxFolder.Text = folderBrowserDlg.SelectedPath;
                m_dataChanged = true;
                SetCommandButtons();
            }
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// OK form event - saves configuration info
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // DialogResult and the cleared flag are set only on a successful save; a failed Save
            // has already shown its message and leaves the dialog open with the changes still
            // pending.
            if ( Save() == true )
            {
                DialogResult = DialogResult.OK;
                m_dataChanged = false;
                this.SetCommandButtons();
            }
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Verify Database Test - Checks for a valid connection & tables
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTestConn_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A failed verification arrives as ApplicationException and clears m_dbVerified.
                // Any other exception, such as the one thrown when no data source is selected,
                // only shows its message and leaves m_dbVerified unchanged.
                this.VerifyDatabase();

                MessageBox.Show("Test successful", 
                    frmFaxRoutingSvcManager.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                m_dbVerified = true;
                SetCommandButtons();
            }
            catch (ApplicationException _ex)
            {
                MessageBox.Show(_ex.Message,
                    frmFaxRoutingSvcManager.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_dbVerified = false;
                SetCommandButtons();
            }
            catch( Exception _ex )
            {
                MessageBox.Show(_ex.Message, 
                    frmFaxRoutingSvcManager.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// If this throws, don't mark the data as verified.  If successful, these properties
        /// will be correct for when you finally save and close the dialog.
        /// </summary>
        private void VerifyDatabase()
        {
            // The edited queue is not touched here; a separate queue is built from the current
            // control values, with an empty fifth argument, and only its DBClient is checked.
            FaxQueue kTestQueue =
                new FaxQueue(txtFaxFolder.Text,
                    cmbDataSource.SelectedItem.ToString(),
                    txtLoginName.Text, txtPassword.Text, "");

            // VerifyDB reports failure by throwing; Save matches two of its message texts so that
            // the user can accept a version mismatch.
            NgVersion.VerifyDB (kTestQueue.DBClient);

        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Datasource event. 
        /// Looks up the selected system DSN; the connection must be verified again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDataSource_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The looked-up DSN is not kept and serves only as a check. If the lookup throws,
                // the error is shown and neither the flags nor the buttons change.
                ODBCManager.GetSystemDSN(cmbDataSource.SelectedItem.ToString());
                m_dbVerified = false;
                m_dataChanged = true;
                SetCommandButtons();
            }
            catch
            {
                MessageBox.Show("ERROR: wrong database.", frmFaxRoutingSvcManager.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// changed the fax folder 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFaxFolder_TextChanged(object sender, System.EventArgs e)
        {
            // Unlike Edit_TextChanged, this leaves m_dbVerified as it is, so a verified connection
            // stays verified across folder edits.
            m_dataChanged = true;
            this.SetCommandButtons();
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// if login name, ODBC DSN or any other input controls are trandgressed, call
        /// this method for processing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Edit_TextChanged(object sender, System.EventArgs e)
        {
            // Enabled directly here; SetCommandButtons disables it again when the login or the
            // data source is missing.
            btnTestConn.Enabled = true;
            m_dbVerified = false;
            m_dataChanged = true;
            SetCommandButtons();
        }
        /// ----------------------------------------------------------------------------
        private void cmdDefaultDestinationBrowse_Click(object sender, System.EventArgs e)
        {
            // folderBrowserDlg is shared with the fax-folder browse button, so its SelectedPath is
            // reset from this text box first.
            folderBrowserDlg.SelectedPath = txtDefaultDestinationFolder.Text;
            if( folderBrowserDlg.ShowDialog() == DialogResult.OK)
            {
                txtDefaultDestinationFolder.Text = folderBrowserDlg.SelectedPath;
                m_dataChanged = true;
                SetCommandButtons();
            }
        }
        /// ----------------------------------------------------------------------------
        private void txtDefaultDestinationFolder_TextChanged(object sender, System.EventArgs e)
        {
            m_dataChanged = true;
            SetCommandButtons();
        }
        /// ----------------------------------------------------------------------------
        private void cmdEditRules_Click(object sender, System.EventArgs e)
        {
            // Saving goes through btnOK_Click, which on success also sets DialogResult and Save
            // hides this form.
            if ( m_dataChanged == true )
            {
                // btnOK_Click clears m_dataChanged only when Save returns true, which is what the
                // check below relies on.
                this.btnOK_Click(sender, e) ;
                // The rules are not opened for settings that were not saved.
                if ( m_dataChanged == true )
                {
                    return;
                }
            }
            // Show the edit rules form
            frmRulesListDialog f = new frmRulesListDialog();
            // At this point the queue already holds the saved values, so the rules dialog works on
            // the saved settings.
            f.Queue = m_faxQueue;
            f.ShowDialog() ; 

            f = null ;
        }
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Save the changes.
        /// </summary>
        private bool Save()
        {
            // The result of Save: true only when the database was verified or the user accepted a
            // version mismatch.
            bool bDBIsVerified = false;
            try
            {
                // A connection already verified since the last relevant edit skips both the
                // database check and the folder existence checks below.
                if( m_dbVerified == false )
                {
                    try
                    {
                        this.VerifyDatabase();
                        bDBIsVerified = true;
                        m_dbVerified = true;
                    }
                    catch( System.ApplicationException _ex )
                    {
                        // Only these two version-mismatch messages can be overridden. Choosing OK
                        // continues the save, but m_dbVerified stays false, so the next save
                        // verifies again.
                        if ( _ex.Message.Contains( "Database Schema Version is not up to date!" )
                            || (_ex.Message.Contains( "Software Version is older than the database!" )) )
                        {
                            if ( MessageBox.Show( _ex.Message,
                                frmFaxRoutingSvcManager.AppName,
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK )
                            {
                                bDBIsVerified = true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Any other verification failure cancels the save.
                            MessageBox.Show(_ex.Message,
                                frmFaxRoutingSvcManager.AppName,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }

                    if( bDBIsVerified == true )
                    {
                        // Both folders must already exist; Save never creates them.
                        if( Directory.Exists( txtFaxFolder.Text ) == false)
                        {
                            MessageBox.Show(
                                string.Format("Path does not exist\n{0}", txtFaxFolder.Text),
                                frmFaxRoutingSvcManager.AppName,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                        if( Directory.Exists( txtDefaultDestinationFolder.Text ) == false)
                        {
                            MessageBox.Show(
                                string.Format("Path does not exist\n{0}", txtDefaultDestinationFolder.Text),
                                frmFaxRoutingSvcManager.AppName,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    bDBIsVerified = true;
                }

                // Reached only with a verified or accepted connection; the queue is changed here
                // and nowhere else in the dialog.
                m_faxQueue.FolderPath = txtFaxFolder.Text;
                m_faxQueue.DefaultTargetPath = txtDefaultDestinationFolder.Text;
                m_faxQueue.LoginName = txtLoginName.Text;
                m_faxQueue.Password = txtPassword.Text;
                // With no data source selected, the queue keeps its previous one.
                if (cmbDataSource.SelectedItem != null)
                {
                    m_faxQueue.DataSource = cmbDataSource.SelectedItem.ToString();
                }
                // The form is hidden on success; btnOK_Click then sets DialogResult.
                Hide();
            }
            catch( Exception _ex )
            {
                // Any other error is shown here and fails the save, including a
                // non-ApplicationException from VerifyDatabase such as the one from having no data
                // source selected.
                MessageBox.Show(_ex.Message, frmFaxRoutingSvcManager.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return bDBIsVerified;
        }
        //--------------------------------------------------------
        /// <summary>
        /// Same as the add edit form so enable/disable the command buttons
        /// </summary>
        private void SetCommandButtons()
        {
            // OK is disabled when a required field is blank, nothing is selected, or either folder
            // does not exist on disk; the password alone may be blank.
            if (txtFaxFolder.Text == string.Empty || 
                txtDefaultDestinationFolder.Text == string.Empty ||
                txtLoginName.Text == string.Empty || 
                cmbDataSource.SelectedItem == null ||
                cmbDataSource.SelectedIndex == -1 ||
                Directory.Exists( txtFaxFolder.Text ) == false ||
                Directory.Exists( txtDefaultDestinationFolder.Text ) == false )
            {
                btnOK.Enabled = false;
            }
            else if (m_dataChanged == true)
            {
                // With all fields valid, OK is enabled only after an edit; with valid fields and
                // no edit, OK keeps its previous state. Edit Rules is enabled here as well, so a
                // new queue becomes editable once its fields are valid, and clicking it then saves
                // first.
                btnOK.Enabled = true;
                cmdEditRules.Enabled = true;
            }
            // Verify Database needs only a login and a selected data source; the folders and the
            // password play no part in enabling it.
            if (txtLoginName.Text != string.Empty  &&
                cmbDataSource.SelectedItem != null &&
                cmbDataSource.SelectedIndex != -1)
            {
                btnTestConn.Enabled = true;
            }
            else
            {
                btnTestConn.Enabled = false;
            }
        }

        private bool IsNew()
        {
            // Load calls this after filling the controls, so the check is true only when the queue
            // supplied no values and its data source matched no system DSN.
            if (txtFaxFolder.Text == string.Empty &&
                txtDefaultDestinationFolder.Text == string.Empty  &&
                txtLoginName.Text == string.Empty &&
                txtPassword.Text == string.Empty &&
                cmbDataSource.SelectedIndex == -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
