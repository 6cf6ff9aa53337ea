namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    partial class frmRulesTest
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblPhoneNumber;
        private System.Windows.Forms.TextBox txtFaxNumber;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.ListView lvwEnterprise;
        private System.Windows.Forms.ColumnHeader chEnterpriseName;
        private System.Windows.Forms.ListView lvwPractice;
        private System.Windows.Forms.ColumnHeader chPracticeName;
        private System.Windows.Forms.ListView lvwLocation;
        private System.Windows.Forms.ColumnHeader chLocationName;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPhoneNumber = new System.Windows.Forms.Label();
            this.txtFaxNumber = new System.Windows.Forms.TextBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.lvwEnterprise = new System.Windows.Forms.ListView();
            this.chEnterpriseName = new System.Windows.Forms.ColumnHeader();
            this.lvwPractice = new System.Windows.Forms.ListView();
            this.chPracticeName = new System.Windows.Forms.ColumnHeader();
            this.lvwLocation = new System.Windows.Forms.ListView();
            this.chLocationName = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblPhoneNumber
            // 
            this.lblPhoneNumber.AutoSize = true;
            this.lblPhoneNumber.Location = new System.Drawing.Point(238, 231);
            this.lblPhoneNumber.Name = "lblPhoneNumber";
            this.lblPhoneNumber.Size = new System.Drawing.Size(112, 13);
            this.lblPhoneNumber.TabIndex = 0;
            this.lblPhoneNumber.Text = "Enter a phone number";
            // 
            // txtFaxNumber
            // 
            this.txtFaxNumber.Location = new System.Drawing.Point(356, 231);
            this.txtFaxNumber.Name = "txtFaxNumber";
            this.txtFaxNumber.Size = new System.Drawing.Size(170, 20);
            this.txtFaxNumber.TabIndex = 1;
            this.txtFaxNumber.TextChanged += new System.EventHandler(this.SetUserControl);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(391, 275);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(72, 24);
            this.cmdOK.TabIndex = 2;
            this.cmdOK.Text = "&OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.Location = new System.Drawing.Point(313, 275);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(72, 24);
            this.cmdClose.TabIndex = 3;
            this.cmdClose.Text = "&Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // lvwEnterprise
            // 
            this.lvwEnterprise.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chEnterpriseName});
            this.lvwEnterprise.FullRowSelect = true;
            this.lvwEnterprise.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwEnterprise.HideSelection = false;
            this.lvwEnterprise.Location = new System.Drawing.Point(12, 32);
            this.lvwEnterprise.MultiSelect = false;
            this.lvwEnterprise.Name = "lvwEnterprise";
            this.lvwEnterprise.ShowItemToolTips = true;
            this.lvwEnterprise.Size = new System.Drawing.Size(244, 184);
            this.lvwEnterprise.TabIndex = 26;
            this.lvwEnterprise.UseCompatibleStateImageBehavior = false;
            this.lvwEnterprise.View = System.Windows.Forms.View.Details;
            this.lvwEnterprise.SelectedIndexChanged += new System.EventHandler(this.lvwEnterprise_SelectedIndexChanged);
            // 
            // chEnterpriseName
            // 
            this.chEnterpriseName.Text = "Enterprise Name";
            this.chEnterpriseName.Width = 240;
            // 
            // lvwPractice
            // 
            this.lvwPractice.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chPracticeName});
            this.lvwPractice.FullRowSelect = true;
            this.lvwPractice.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwPractice.HideSelection = false;
            this.lvwPractice.Location = new System.Drawing.Point(262, 32);
            this.lvwPractice.MultiSelect = false;
            this.lvwPractice.Name = "lvwPractice";
            this.lvwPractice.ShowItemToolTips = true;
            this.lvwPractice.Size = new System.Drawing.Size(244, 184);
            this.lvwPractice.TabIndex = 27;
            this.lvwPractice.UseCompatibleStateImageBehavior = false;
            this.lvwPractice.View = System.Windows.Forms.View.Details;
            this.lvwPractice.SelectedIndexChanged += new System.EventHandler(this.SetUserControl);
            // 
            // chPracticeName
            // 
            this.chPracticeName.Text = "Practice Name";
            this.chPracticeName.Width = 240;
            // 
            // lvwLocation
            // 
            this.lvwLocation.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chLocationName});
            this.lvwLocation.FullRowSelect = true;
            this.lvwLocation.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwLocation.HideSelection = false;
            this.lvwLocation.Location = new System.Drawing.Point(512, 32);
            this.lvwLocation.MultiSelect = false;
            this.lvwLocation.Name = "lvwLocation";
            this.lvwLocation.ShowItemToolTips = true;
            this.lvwLocation.Size = new System.Drawing.Size(244, 184);
            this.lvwLocation.TabIndex = 28;
            this.lvwLocation.UseCompatibleStateImageBehavior = false;
            this.lvwLocation.View = System.Windows.Forms.View.Details;
            this.lvwLocation.SelectedIndexChanged += new System.EventHandler(this.SetUserControl);
            // 
            // chLocationName
            // 
            this.chLocationName.Text = "Location Name";
            this.chLocationName.Width = 240;
            // 
            // frmRulesTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 315);
            this.Controls.Add(this.lvwLocation);
            this.Controls.Add(this.lvwPractice);
            this.Controls.Add(this.lvwEnterprise);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.txtFaxNumber);
            this.Controls.Add(this.lblPhoneNumber);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRulesTest";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rules Test";
            this.Load += new System.EventHandler(this.frmRulesTest_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
