namespace DownloadRates
{
    partial class License
    {
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.Label lblLicensee;
        internal System.Windows.Forms.TextBox txtLicensee;
        internal System.Windows.Forms.Label lblLicenseKey;
        internal System.Windows.Forms.TextBox txtLicenseKey;
        internal System.Windows.Forms.Button btnOK;
        internal System.Windows.Forms.Button btnCancel;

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
            this.lblLicensee = new System.Windows.Forms.Label();
            this.txtLicensee = new System.Windows.Forms.TextBox();
            this.lblLicenseKey = new System.Windows.Forms.Label();
            this.txtLicenseKey = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblLicensee
            // 
            this.lblLicensee.AutoSize = true;
            this.lblLicensee.Location = new System.Drawing.Point(12, 15);
            this.lblLicensee.Name = "lblLicensee";
            this.lblLicensee.Size = new System.Drawing.Size(50, 13);
            this.lblLicensee.TabIndex = 0;
            this.lblLicensee.Text = "Licensee";
            // 
            // txtLicensee
            // 
            this.txtLicensee.Location = new System.Drawing.Point(90, 12);
            this.txtLicensee.Name = "txtLicensee";
            this.txtLicensee.Size = new System.Drawing.Size(300, 20);
            this.txtLicensee.TabIndex = 1;
            // 
            // lblLicenseKey
            // 
            this.lblLicenseKey.AutoSize = true;
            this.lblLicenseKey.Location = new System.Drawing.Point(12, 41);
            this.lblLicenseKey.Name = "lblLicenseKey";
            this.lblLicenseKey.Size = new System.Drawing.Size(65, 13);
            this.lblLicenseKey.TabIndex = 2;
            this.lblLicenseKey.Text = "License Key";
            // 
            // txtLicenseKey
            // 
            this.txtLicenseKey.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtLicenseKey.Location = new System.Drawing.Point(90, 38);
            this.txtLicenseKey.Name = "txtLicenseKey";
            this.txtLicenseKey.Size = new System.Drawing.Size(300, 20);
            this.txtLicenseKey.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(234, 72);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(315, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // License
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 107);
            this.Controls.Add(this.lblLicensee);
            this.Controls.Add(this.txtLicensee);
            this.Controls.Add(this.lblLicenseKey);
            this.Controls.Add(this.txtLicenseKey);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "License";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
