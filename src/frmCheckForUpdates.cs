/*
 * Shows the running assembly's version, checks an upgrade manifest for newer files and, on
 * request, stops the fax routing service and hands over to the upgrade before exiting. Load starts
 * timCheckForUpdates, whose single tick creates upgAuto, lists each available file with its
 * version and size, and enables Update only when something was found. Update starts
 * timStopServices, which polls once a second until the service is no longer running, then calls
 * upgAuto again with true and exits the application. Because of that order, upgAuto is always set
 * before the stop timer can run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    /// ------------------------------------------------------------------
    /// <summary>
    /// Check for updates form
    /// </summary>
    public class frmCheckForUpdates : System.Windows.Forms.Form
    {
        /// <summary>
        /// The base location for updates; the manifest file name is appended to it when the check
        /// runs.
        /// </summary>
        private const string HTTP_UPDATE_URI = "http://productupdates.example/ProductUpdates/FaxRoutingService/";
        private System.ComponentModel.IContainer components;

        private Label lblVersion;
        private Button cmdUpdate;
        private Label lblStatus;
        private System.Windows.Forms.Timer timStopServices;
        private ListView lvwUpdates;
        private ColumnHeader chName;
        private ColumnHeader chVersion;
        private ColumnHeader chSize;
        private System.Windows.Forms.Timer timCheckForUpdates;
        /// --------------------------------------------------------------
        /// <summary>
        /// Upgrade manifest reader used to list and install the updates
        /// </summary>
        private GalraNo.AutoUpgrade.AutoUpgrade upgAuto;
        /// -------------------------------------------------------------
        /// <summary>
        /// Cleans up the unmanaged Windows resources and references to
        /// trapped events.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Clean up any resources being used.
            if( disposing && components != null) 
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        /// -------------------------------------------------------------
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblVersion = new System.Windows.Forms.Label();
            this.cmdUpdate = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.timStopServices = new System.Windows.Forms.Timer(this.components);
            this.lvwUpdates = new System.Windows.Forms.ListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chVersion = new System.Windows.Forms.ColumnHeader();
            this.chSize = new System.Windows.Forms.ColumnHeader();
            this.timCheckForUpdates = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(12, 9);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(123, 17);
            this.lblVersion.TabIndex = 4;
            this.lblVersion.Text = "Current Version";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdUpdate
            // 
            this.cmdUpdate.Enabled = false;
            this.cmdUpdate.Location = new System.Drawing.Point(284, 211);
            this.cmdUpdate.Name = "cmdUpdate";
            this.cmdUpdate.Size = new System.Drawing.Size(116, 27);
            this.cmdUpdate.TabIndex = 6;
            this.cmdUpdate.Text = "&Update";
            this.cmdUpdate.UseVisualStyleBackColor = true;
            this.cmdUpdate.Click += new System.EventHandler(this.cmdUpdate_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 186);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(388, 22);
            this.lblStatus.TabIndex = 7;
            this.lblStatus.Text = "Checking for updates, contacting server, please wait.....";
            // 
            // timStopServices
            // 
            this.timStopServices.Interval = 1000;
            this.timStopServices.Tick += new System.EventHandler(this.timStopServices_Tick);
            // 
            // lvwUpdates
            // 
            this.lvwUpdates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chVersion,
            this.chSize});
            this.lvwUpdates.Location = new System.Drawing.Point(15, 38);
            this.lvwUpdates.MultiSelect = false;
            this.lvwUpdates.Name = "lvwUpdates";
            this.lvwUpdates.Size = new System.Drawing.Size(385, 140);
            this.lvwUpdates.TabIndex = 8;
            this.lvwUpdates.TabStop = false;
            this.lvwUpdates.UseCompatibleStateImageBehavior = false;
            this.lvwUpdates.View = System.Windows.Forms.View.Details;
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 220;
            // 
            // chVersion
            // 
            this.chVersion.Text = "Version";
            this.chVersion.Width = 90;
            // 
            // chSize
            // 
            this.chSize.Text = "Size (KB)";
            this.chSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chSize.Width = 70;
            // 
            // timCheckForUpdates
            // 
            this.timCheckForUpdates.Interval = 1000;
            this.timCheckForUpdates.Tick += new System.EventHandler(this.timCheckForUpdates_Tick);
            // 
            // frmCheckForUpdates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(415, 250);
            this.Controls.Add(this.lvwUpdates);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.cmdUpdate);
            this.Controls.Add(this.lblVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCheckForUpdates";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Check For Updates";
            this.Load += new System.EventHandler(this.frmCheckForUpdates_Load);
            this.ResumeLayout(false);
        }
        /// -------------------------------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public frmCheckForUpdates()
        {   
            InitializeComponent();
        }
        /// -------------------------------------------------------------
        /// <summary>
        /// load the form event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmCheckForUpdates_Load(object sender, EventArgs e)
        {
            string[] sa;

            // An assembly full name has the form "Name, Version=a.b.c.d, Culture=...,
            // PublicKeyToken=...", so element 1 is " Version=a.b.c.d" with its leading space.
            sa = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(new char[] { ',' });

            // Display the version part of the assembly name as "Version x.x.x.x"
            lblVersion.Text = sa[1].TrimStart().Replace('=', ' ');
            // The check runs on the timer's tick, after Load has returned, so the form can first
            // show its waiting status.
            timCheckForUpdates.Enabled = true;
        }

        /// -------------------------------------------------------------
        /// <summary>
        /// OnClick event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdUpdate_Click(object sender, EventArgs e)
        {
            // While the stop timer runs, further clicks do nothing; the button stays disabled
            // until a stop attempt fails.
            if (!timStopServices.Enabled)
            {
                lblStatus.Text = "Stopping Fax Routing Service";
                cmdUpdate.Enabled = false;
                timStopServices.Enabled = true;
            }
        }
        //------------------------------------------------------
        /// <summary>
        /// timer event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timStopServices_Tick(object sender, EventArgs e)
        {
            FaxSvcControl fsc = new FaxSvcControl();

            // A fresh controller is asked on each tick; while the service is running a stop is
            // requested, and the next tick checks again.
            if (fsc.IsRunning)
            {
                // If the stop request fails, polling ends and Update is re-enabled so the user can
                // try again.
                if (!fsc.StopSvc())
                {
                    lblStatus.Text = "Failed to stop GalraNo Fax Routing Service";
                    timStopServices.Enabled = false;
                    cmdUpdate.Enabled = true;
                }
            }
            else
            {
                lblStatus.Text = "Exiting application";
                // DoEvents lets the status text paint before the call below, which runs on this
                // thread.
                Application.DoEvents();
                upgAuto.IsUpgradeAvailable(true);

                Application.Exit();
                // Under Mono, Application.Exit from inside this dialog's loop leaves the start-up
                // loop waiting forever for a quit message it cannot get; end the process here.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    Environment.Exit(0);
                }
            }
        }

        private void timCheckForUpdates_Tick(object sender, EventArgs e)
        {
            // Disabled first so the check runs only once, however long the server takes to answer.
            timCheckForUpdates.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            
            upgAuto = GalraNo.AutoUpgrade.AutoUpgrade.Create(HTTP_UPDATE_URI+"FaxRoutingManifest.xml");
            if (upgAuto.IsUpgradeAvailable())
            {
                foreach (GalraNo.AutoUpgrade.AutoUpgrade.File f in upgAuto.UpgradeFiles)
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Name = f.Name;
                    lvi.Text = f.Name;
                    lvi.SubItems.Add(f.Version);
                    // The size is shown in whole kilobytes, truncated: 2047 bytes gives 1.
                    lvi.SubItems.Add(((int)(f.Size / 1024)).ToString());

                    lvwUpdates.Items.Add(lvi);
                }
                lblStatus.Text = "";
                // Update becomes clickable only here, after upgAuto has been created and has
                // reported files.
                cmdUpdate.Enabled = true;
            }
            else
            {
                lblStatus.Text = "Updates are not available!";
            }

            Cursor.Current = Cursors.Default;
        }

    }
}
