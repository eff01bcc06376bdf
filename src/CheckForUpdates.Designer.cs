namespace DownloadRates
{
    partial class CheckForUpdates
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblBuild;
        private System.Windows.Forms.Label lblBuildDate;
        private System.Windows.Forms.LinkLabel lnkHomePage;
        private System.Windows.Forms.Button okButton;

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

        private void InitializeComponent()
        {
            this.lblBuild = new System.Windows.Forms.Label();
            this.lblBuildDate = new System.Windows.Forms.Label();
            this.lnkHomePage = new System.Windows.Forms.LinkLabel();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblBuild
            // 
            this.lblBuild.Location = new System.Drawing.Point(12, 12);
            this.lblBuild.Name = "lblBuild";
            this.lblBuild.Size = new System.Drawing.Size(400, 17);
            this.lblBuild.TabIndex = 0;
            // 
            // lblBuildDate
            // 
            this.lblBuildDate.Location = new System.Drawing.Point(12, 38);
            this.lblBuildDate.Name = "lblBuildDate";
            this.lblBuildDate.Size = new System.Drawing.Size(400, 30);
            this.lblBuildDate.TabIndex = 1;
            // 
            // lnkHomePage
            // 
            this.lnkHomePage.Location = new System.Drawing.Point(12, 74);
            this.lnkHomePage.Name = "lnkHomePage";
            this.lnkHomePage.Size = new System.Drawing.Size(400, 17);
            this.lnkHomePage.TabIndex = 2;
            this.lnkHomePage.TabStop = true;
            this.lnkHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHomePage_LinkClicked);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(337, 100);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "&OK";
            // 
            // CheckForUpdates
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 135);
            this.Controls.Add(this.lblBuild);
            this.Controls.Add(this.lblBuildDate);
            this.Controls.Add(this.lnkHomePage);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckForUpdates";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
