/*
 * About box: a fixed-size dialog laid out in InitializeComponent. Its only runtime work is
 * About_Load, which replaces the placeholder text of lblVersion with the executing assembly's
 * version, minus the last part. btnOK carries DialogResult.OK, so pressing it closes the dialog
 * when the dialog is shown with ShowDialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GalraNo.AutoUpgrade;


namespace GalraNo.Faxing.FaxRoutingSvcManager
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	public class FrmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox ngEmrLogo;
		private System.Windows.Forms.Panel pnlAbout1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnOK;

		private System.ComponentModel.Container components = null;

		public FrmAbout()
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAbout));
            this.ngEmrLogo = new System.Windows.Forms.PictureBox();
            this.pnlAbout1 = new System.Windows.Forms.Panel();
            this.lblVersion = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ngEmrLogo)).BeginInit();
            this.pnlAbout1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ngEmrLogo
            // 
            this.ngEmrLogo.Image = ((System.Drawing.Image)(resources.GetObject("ngEmrLogo.Image")));
            this.ngEmrLogo.Location = new System.Drawing.Point(0, 0);
            this.ngEmrLogo.Name = "ngEmrLogo";
            this.ngEmrLogo.Size = new System.Drawing.Size(171, 75);
            this.ngEmrLogo.TabIndex = 0;
            this.ngEmrLogo.TabStop = false;
            // 
            // pnlAbout1
            // 
            this.pnlAbout1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlAbout1.Controls.Add(this.lblVersion);
            this.pnlAbout1.Controls.Add(this.label2);
            this.pnlAbout1.Controls.Add(this.label1);
            this.pnlAbout1.Controls.Add(this.ngEmrLogo);
            this.pnlAbout1.Location = new System.Drawing.Point(16, 7);
            this.pnlAbout1.Name = "pnlAbout1";
            this.pnlAbout1.Size = new System.Drawing.Size(312, 75);
            this.pnlAbout1.TabIndex = 1;
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(176, 51);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(123, 17);
            this.lblVersion.TabIndex = 3;
            this.lblVersion.Text = "Version";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(176, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(123, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "Fax Routing Manager";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(176, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(123, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "GalraNo® EMR ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(15, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(233, 16);
            this.label3.TabIndex = 2;
            this.label3.Text = "Copyright © 1999-2006";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(240, 14);
            this.label4.TabIndex = 3;
            this.label4.Text = "GalraNo Software, Inc.";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 124);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(233, 16);
            this.label5.TabIndex = 4;
            this.label5.Text = "All rights reserved.";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 146);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(233, 16);
            this.label6.TabIndex = 5;
            this.label6.Text = "This application is subject to the GalraNo ";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(16, 160);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(233, 16);
            this.label7.TabIndex = 6;
            this.label7.Text = "Software License and Services Agreement.";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(272, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(64, 24);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            // 
            // FrmAbout
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(412, 216);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pnlAbout1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About GalraNo Fax Routing Manager";
            this.Load += new System.EventHandler(this.About_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ngEmrLogo)).EndInit();
            this.pnlAbout1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void About_Load(object sender, System.EventArgs e)
		{
			string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

			string[] versionDetails;
			versionDetails = assemblyName.Split( new char[] { ',' } );

			int index;
			index = versionDetails[ 1 ].LastIndexOf( '.' );

			lblVersion.Text = versionDetails[ 1 ].Substring( 0, index ).TrimStart().Replace( '=', ' ' );
		}
	}

}
