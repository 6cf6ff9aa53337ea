/*
 * Shows server settings in a property grid and saves them on OK. The combo box holds one entry,
 * and selecting it puts a new SchedulerProps in the grid. SchedulerProps keeps no state of its
 * own: each property reads, and where it has a setter writes, static AppParams or ServerParams
 * values. Grid edits therefore change ServerParams at once, and btnOK_Click persists them with
 * ServerParams.SaveFile. Cancel does not call SaveFile.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GalraNo.Faxing.FaxUtilities;
using GalraNo.Faxing.FaxRoutingInterface;


namespace GalraNo.Faxing.FaxRoutingSvcManager
{
	public class frmServerConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PropertyGrid prpServer;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cmbSvrProps;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmServerConfig()
		{
			//
			// Required for Windows Form Designer support
			//
			ServerParams.Initialize(false);
			// This runs after ServerParams.Initialize, so the values the grid shows on Load come
			// from initialized parameters.
			InitializeComponent();

			prpServer.Focus();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmServerConfig));
			this.prpServer = new System.Windows.Forms.PropertyGrid();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbSvrProps = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// prpServer
			// 
			this.prpServer.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.prpServer.Location = new System.Drawing.Point(17, 35);
			this.prpServer.Name = "prpServer";
			this.prpServer.Size = new System.Drawing.Size(535, 312);
			this.prpServer.TabIndex = 1;
			this.prpServer.ToolbarVisible = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(367, 360);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(463, 360);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// cmbSvrProps
			// 
			this.cmbSvrProps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSvrProps.Location = new System.Drawing.Point(17, 6);
			this.cmbSvrProps.Name = "cmbSvrProps";
			this.cmbSvrProps.Size = new System.Drawing.Size(536, 21);
			this.cmbSvrProps.TabIndex = 0;
			this.cmbSvrProps.SelectedIndexChanged += new System.EventHandler(this.cmbSvrProps_SelectedIndexChanged);
			// 
			// frmServerConfig
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(572, 400);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmbSvrProps,
																		  this.btnCancel,
																		  this.btnOK,
																		  this.prpServer});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmServerConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Fax Server Properties";
			this.Load += new System.EventHandler(this.ServerConfig_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ServerConfig_Load(object sender, System.EventArgs e)
		{
			cmbSvrProps.Items.Add("Server Scheduler Properties");
			// Setting the index raises cmbSvrProps_SelectedIndexChanged, which already fills the
			// grid before the next line assigns another instance.
			cmbSvrProps.SelectedIndex = 0;
			prpServer.SelectedObject = new SchedulerProps();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The grid's setters have already put the values in ServerParams, so saving the file
			// is all OK needs to do.
			ServerParams.SaveFile();
			Dispose();
		}

		private void cmbSvrProps_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Each case index matches an entry added in ServerConfig_Load. A new instance is
			// enough because SchedulerProps reads the current values on every get.
			switch (cmbSvrProps.SelectedIndex)
			{
				case 0:		// Scheduler Config ...
					prpServer.SelectedObject = new SchedulerProps();
					break;       
			}
		}
	}
	
	[DefaultProperty("SchedulerProps")]
	public class SchedulerProps
	{
		public SchedulerProps()
		{
		}
		
		/// <summary>
		/// Properties without a setter, such as this one, AppFolder and ServerPort, appear
		/// read-only in the grid. Category groups the rows and Description fills the help pane.
		/// </summary>
		[Category("General"), Description("The release version of the server software.")]
		public string AppVersion
		{
			get { return AppParams.AppVer; }
		}
		
		[Category("General"), Description("The directory from which the server runs from.")]
		public string AppFolder
		{
			get { return AppParams.AppDir; }
		}

		[Category("Parameters"), Description("The HTTP port at which the server runs.")]
		public int ServerPort
		{
			get { return ServerParams.HttpPort; }
		}

		/// <summary>
		/// The grid edits an enum-typed property through a drop-down of the LogLevel values.
		/// </summary>
		[Category("Logging"), Description("How much details to log into file.")]
		public LogLevel LoggingLevel
		{
			get { return ServerParams.LogLevel; }
			set { ServerParams.LogLevel = value; }
		}

		[Category("Logging"), Description("The maximum size of the log file.")]
		public int LogFileSize
		{
			get { return ServerParams.LogFileSize; }
			set { ServerParams.LogFileSize = value; }
		}

		[Category("Admin"), Description("The SMTP server for sending emails.")]
		public string SmtpServer
		{
			get { return ServerParams.SmtpServer; }
			set { ServerParams.SmtpServer = value; }
		}

		[Category("Admin"), Description("The SMTP server port for sending emails (usually 25).")]
		public int SmtpPort
		{
			get { return ServerParams.SmtpPort; }
			set { ServerParams.SmtpPort = value; }
		}

		[Category("Admin"), Description("The email address for notifying server failures.")]
		public string AdminEmail
		{
			get { return ServerParams.AdminEmail; }
			set { ServerParams.AdminEmail = value; }
		}

		/// <summary>
		/// The grid edits a TimeSpan as text, so a run time of half past two is entered as
		/// 02:30:00.
		/// </summary>
		[Category("Admin"), Description("Run archiving and purging at this time.")]
		public TimeSpan DataMaintenanceRunTime
		{
			get { return ServerParams.DataMaintenanceRunTime; }
			set { ServerParams.DataMaintenanceRunTime = value;}
		}

		[Category("Admin"), Description("Archive log files after specified number of days.")]
		public int AgedData
		{
			get { return ServerParams.AgedData; }
			set { ServerParams.AgedData = value;}
		}

		[Category("Admin"), Description("Purge log files after specified number of days. (To disable set to 0)")]
		public int PurgeLogFilesDays
		{
			get { return ServerParams.PurgeLogFilesDays; }
			set { ServerParams.PurgeLogFilesDays = value;}
		}

		[Category("Admin"), Description("Interval to check DB connection and reconnect if necessary. (Expressed in seconds, Valid range is 30 to 300 or set to 0 to disable)")]
		public int DBHealthCheck
		{
			get { return ServerParams.DBHealthCheckInterval; }
			set { ServerParams.DBHealthCheckInterval = value; }
		}

	}
}
