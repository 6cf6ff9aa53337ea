/*
 * Program entry point: shows a borderless splash that relays progress messages from the main
 * manager form while that form loads, then hides once the main form is shown. A one-second timer
 * shows the main form on its first tick and hides the splash on the first tick after the main
 * form's Shown event. The splash stays the form passed to Application.Run, so it is only hidden,
 * and closing the main form closes it and ends the application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    public class frmSplash : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblProgressStatus;

        /// <summary>
        /// Created as a field initializer, before the splash's own constructor body runs.
        /// </summary>
        private frmFaxRoutingSvcManager dlg = new frmFaxRoutingSvcManager();
        private Boolean bFirst = true;
        private bool bHideSplash;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplash));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblProgressStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblProgressStatus
            // 
            this.lblProgressStatus.AutoEllipsis = true;
            this.lblProgressStatus.AutoSize = true;
            this.lblProgressStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblProgressStatus.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lblProgressStatus.Location = new System.Drawing.Point(32, 161);
            this.lblProgressStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblProgressStatus.Name = "lblProgressStatus";
            this.lblProgressStatus.Size = new System.Drawing.Size(150, 13);
            this.lblProgressStatus.TabIndex = 0;
            this.lblProgressStatus.Text = "Initializing Server parameters...";
            // 
            // frmSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::GalraNo.Faxing.FaxRoutingSvcManager.Properties.Resources.Splash;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(412, 216);
            this.Controls.Add(this.lblProgressStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "frmSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Splash";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmSplash_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public frmSplash()
        {

            InitializeComponent();

            // Subscribed before the main form is shown, so progress raised while it loads reaches
            // the label.
            dlg.ProgressUpdate += new EventHandler<ProgressEventArg>(dlg_Progress);


        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmSplash());
        }

        void frmSplash_Load(object sender, EventArgs e)
        {
            timer1.Start();

            this.CenterToScreen();
            dlg.Shown += new EventHandler(dlg_Shown);
            dlg.FormClosed += new FormClosedEventHandler(dlg_FormClosed);
        }

        private void dlg_Progress(object sender, ProgressEventArg e)
        {
            lblProgressStatus.Text = e.Message;
            // Refresh repaints the label at once, so each message appears even while the UI thread
            // is busy loading the main form.
            lblProgressStatus.Refresh();
            System.Diagnostics.Trace.WriteLine(e.Message);

        }

        private void dlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Close();
        }

        private void dlg_Shown(object sender, EventArgs e)
        {
            bHideSplash = true;
        }

        private void HideSplash()
        {
            timer1.Stop();
            this.Hide();
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The main form is shown on the first tick only, about a second after the splash
            // loads.
            if (bFirst == true)
            {
                System.Diagnostics.Trace.WriteLine("Show the dialog...");
                dlg.Show();
            }

            bFirst = false;
            if (bHideSplash == true)
            {
                // Unhooking stops updates to the hidden splash; FormClosed stays attached so
                // closing the main form still ends the program.
                dlg.ProgressUpdate -= new EventHandler<ProgressEventArg>(dlg_Progress);
                dlg.Shown -= new EventHandler(dlg_Shown);
                HideSplash();
            }
        }
    }
}
