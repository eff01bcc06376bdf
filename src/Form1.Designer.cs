namespace DownloadRates
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.TabPage tabSettings;
        internal System.Windows.Forms.Button btnSave;
        internal System.Windows.Forms.Button btnSignOnTest;
        internal System.Windows.Forms.TextBox txtAccpacCompany;
        internal System.Windows.Forms.Label lblAccpacLoginDB;
        internal System.Windows.Forms.TextBox txtAccpacPassword;
        internal System.Windows.Forms.TextBox txtAccpacUser;
        internal System.Windows.Forms.Label lblAccpacPass;
        internal System.Windows.Forms.Label lblAccpacUser;
        internal System.Windows.Forms.Label lblSettingsFile;
        internal System.Windows.Forms.Button btnSettingsFile;
        internal System.Windows.Forms.TextBox txtSettingsFile;
        internal System.Windows.Forms.TabPage tabLog;
        internal System.Windows.Forms.TextBox txtLog;
        internal System.Windows.Forms.MenuStrip MenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem FileToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem CloseToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem UserGuideToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem AboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ToolStripMenuItem LicenseInformationToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem LansaTraSoftwareIncHomePageToolStripMenuItem;
        internal System.Windows.Forms.Button btnProcess;
        internal System.Windows.Forms.SaveFileDialog SaveFileDialog1;
        internal System.Windows.Forms.OpenFileDialog OpenFileDialog1;
        internal System.Windows.Forms.TabControl tabConfig;
        internal System.Windows.Forms.Button btnClose;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.ComboBox cboProvider;
        private System.Windows.Forms.TabPage tabRates;
        private System.Windows.Forms.DataGridView dgCurrencyRates;
        private System.Windows.Forms.TabPage tabOanda;
        internal System.Windows.Forms.TextBox txtOandaUser;
        internal System.Windows.Forms.Label lblOandaUser;
        internal System.Windows.Forms.TextBox txtOandaURL;
        internal System.Windows.Forms.Label lblOandaURL;
        internal System.Windows.Forms.TabPage tabEmail;
        internal System.Windows.Forms.CheckBox chkSendMailTo;
        internal System.Windows.Forms.GroupBox gpbEmail;
        internal System.Windows.Forms.TextBox txtMailSubject;
        internal System.Windows.Forms.Label lblMailSubject;
        internal System.Windows.Forms.Button btnDefaultEmail;
        internal System.Windows.Forms.Label lblSMTPPassword;
        internal System.Windows.Forms.TextBox txtSMTPPassword;
        internal System.Windows.Forms.TextBox txtSMTPAccountName;
        internal System.Windows.Forms.Label lblSMTPAccountName;
        internal System.Windows.Forms.CheckBox chkEnableSSL;
        internal System.Windows.Forms.Button btnMailTest;
        internal System.Windows.Forms.TextBox txtSmtpPort;
        internal System.Windows.Forms.TextBox txtMailTo;
        internal System.Windows.Forms.TextBox txtMailFrom;
        internal System.Windows.Forms.TextBox txtSmtpServer;
        internal System.Windows.Forms.Label lblSmtpPort;
        internal System.Windows.Forms.Label lblMailFrom;
        internal System.Windows.Forms.Label lblMailTo;
        internal System.Windows.Forms.Label lblSmtpServer;
        internal System.Windows.Forms.CheckBox chkPropagateRates;
        internal System.Windows.Forms.TextBox txtTaskName;
        internal System.Windows.Forms.Label lblTaskName;
        internal System.Windows.Forms.Label lblFtpDelay1;
        internal System.Windows.Forms.Label lblFtpRetries1;
        internal System.Windows.Forms.TextBox txtDelay;
        internal System.Windows.Forms.TextBox txtMaxDelay;
        internal System.Windows.Forms.Label lblFtpDelay;
        internal System.Windows.Forms.Label lblFtpRetries;
        internal System.Windows.Forms.Label lblRateDateTo;
        internal System.Windows.Forms.Label lblRateDateFrom;
        private System.Windows.Forms.DateTimePicker dateTo;
        private System.Windows.Forms.DateTimePicker dateFrom;
        internal System.Windows.Forms.TextBox txtAccpacCompanyName;
        internal System.Windows.Forms.Label lblAccpacCompanyName;
        private System.Windows.Forms.Button btnLogFiles;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnSelectNone;
        private System.Windows.Forms.Button btnSelectAll;
        internal System.Windows.Forms.TextBox txtCBUrl;
        internal System.Windows.Forms.Label lblUrlCB;
        private System.Windows.Forms.TabPage tabCodeMap;
        private System.Windows.Forms.DataGridView dgCurrencyCodeMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.TabPage tabCurrencyLayer;
        internal System.Windows.Forms.TextBox txtCurrencyLayerAPIAccessKey;
        internal System.Windows.Forms.Label lblCurrencyLayerAPIAccessKey;
        internal System.Windows.Forms.TextBox txtCurrencyLayerURL;
        internal System.Windows.Forms.Label lblCurrencyLayerURL;
        internal System.Windows.Forms.ComboBox cboRates;
        internal System.Windows.Forms.Label lblRates;
        private System.Windows.Forms.LinkLabel lblProvider;
        internal System.Windows.Forms.Button btnCreateScheduledTask;
        internal System.Windows.Forms.Button btnStartTaskScheduler;
        internal System.Windows.Forms.Label lblDateMatch;
        internal System.Windows.Forms.ComboBox cboDateMatch;
        internal System.Windows.Forms.Label lblRateOperator;
        internal System.Windows.Forms.ComboBox cboRateOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn Functional;
        private System.Windows.Forms.DataGridViewTextBoxColumn Source;
        private System.Windows.Forms.DataGridViewTextBoxColumn RateType;
        private System.Windows.Forms.DataGridViewTextBoxColumn AverageRatetype;
        private System.Windows.Forms.DataGridViewComboBoxColumn Rate;
        private System.Windows.Forms.DataGridViewTextBoxColumn RateAdjustment;
        private System.Windows.Forms.DataGridViewTextBoxColumn Spread;
        private System.Windows.Forms.DataGridViewCheckBoxColumn RateEnabled;
        private System.Windows.Forms.ToolStripMenuItem checkForProductUpdatesToolStripMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.tabSettings = new System.Windows.Forms.TabPage();
            this.lblProvider = new System.Windows.Forms.LinkLabel();
            this.lblRates = new System.Windows.Forms.Label();
            this.cboRates = new System.Windows.Forms.ComboBox();
            this.txtCBUrl = new System.Windows.Forms.TextBox();
            this.lblUrlCB = new System.Windows.Forms.Label();
            this.txtAccpacCompanyName = new System.Windows.Forms.TextBox();
            this.lblAccpacCompanyName = new System.Windows.Forms.Label();
            this.lblRateDateTo = new System.Windows.Forms.Label();
            this.lblRateDateFrom = new System.Windows.Forms.Label();
            this.dateTo = new System.Windows.Forms.DateTimePicker();
            this.dateFrom = new System.Windows.Forms.DateTimePicker();
            this.txtTaskName = new System.Windows.Forms.TextBox();
            this.lblTaskName = new System.Windows.Forms.Label();
            this.cboProvider = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnSignOnTest = new System.Windows.Forms.Button();
            this.txtAccpacCompany = new System.Windows.Forms.TextBox();
            this.lblAccpacLoginDB = new System.Windows.Forms.Label();
            this.txtAccpacPassword = new System.Windows.Forms.TextBox();
            this.txtAccpacUser = new System.Windows.Forms.TextBox();
            this.lblAccpacPass = new System.Windows.Forms.Label();
            this.lblAccpacUser = new System.Windows.Forms.Label();
            this.lblSettingsFile = new System.Windows.Forms.Label();
            this.btnSettingsFile = new System.Windows.Forms.Button();
            this.txtSettingsFile = new System.Windows.Forms.TextBox();
            this.tabLog = new System.Windows.Forms.TabPage();
            this.btnPrint = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.MenuStrip1 = new System.Windows.Forms.MenuStrip();
            this.FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UserGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LicenseInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.LansaTraSoftwareIncHomePageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnProcess = new System.Windows.Forms.Button();
            this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tabConfig = new System.Windows.Forms.TabControl();
            this.tabRates = new System.Windows.Forms.TabPage();
            this.lblRateOperator = new System.Windows.Forms.Label();
            this.cboRateOperator = new System.Windows.Forms.ComboBox();
            this.lblDateMatch = new System.Windows.Forms.Label();
            this.cboDateMatch = new System.Windows.Forms.ComboBox();
            this.btnSelectNone = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.lblFtpDelay1 = new System.Windows.Forms.Label();
            this.lblFtpRetries1 = new System.Windows.Forms.Label();
            this.txtDelay = new System.Windows.Forms.TextBox();
            this.txtMaxDelay = new System.Windows.Forms.TextBox();
            this.lblFtpDelay = new System.Windows.Forms.Label();
            this.lblFtpRetries = new System.Windows.Forms.Label();
            this.chkPropagateRates = new System.Windows.Forms.CheckBox();
            this.dgCurrencyRates = new System.Windows.Forms.DataGridView();
            this.Functional = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Source = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RateType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AverageRatetype = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Rate = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.RateAdjustment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Spread = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RateEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabOanda = new System.Windows.Forms.TabPage();
            this.txtOandaUser = new System.Windows.Forms.TextBox();
            this.lblOandaUser = new System.Windows.Forms.Label();
            this.txtOandaURL = new System.Windows.Forms.TextBox();
            this.lblOandaURL = new System.Windows.Forms.Label();
            this.tabCurrencyLayer = new System.Windows.Forms.TabPage();
            this.txtCurrencyLayerAPIAccessKey = new System.Windows.Forms.TextBox();
            this.lblCurrencyLayerAPIAccessKey = new System.Windows.Forms.Label();
            this.txtCurrencyLayerURL = new System.Windows.Forms.TextBox();
            this.lblCurrencyLayerURL = new System.Windows.Forms.Label();
            this.tabCodeMap = new System.Windows.Forms.TabPage();
            this.dgCurrencyCodeMap = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabEmail = new System.Windows.Forms.TabPage();
            this.chkSendMailTo = new System.Windows.Forms.CheckBox();
            this.gpbEmail = new System.Windows.Forms.GroupBox();
            this.txtMailSubject = new System.Windows.Forms.TextBox();
            this.lblMailSubject = new System.Windows.Forms.Label();
            this.btnDefaultEmail = new System.Windows.Forms.Button();
            this.lblSMTPPassword = new System.Windows.Forms.Label();
            this.txtSMTPPassword = new System.Windows.Forms.TextBox();
            this.txtSMTPAccountName = new System.Windows.Forms.TextBox();
            this.lblSMTPAccountName = new System.Windows.Forms.Label();
            this.chkEnableSSL = new System.Windows.Forms.CheckBox();
            this.btnMailTest = new System.Windows.Forms.Button();
            this.txtSmtpPort = new System.Windows.Forms.TextBox();
            this.txtMailTo = new System.Windows.Forms.TextBox();
            this.txtMailFrom = new System.Windows.Forms.TextBox();
            this.txtSmtpServer = new System.Windows.Forms.TextBox();
            this.lblSmtpPort = new System.Windows.Forms.Label();
            this.lblMailFrom = new System.Windows.Forms.Label();
            this.lblMailTo = new System.Windows.Forms.Label();
            this.lblSmtpServer = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnLogFiles = new System.Windows.Forms.Button();
            this.btnCreateScheduledTask = new System.Windows.Forms.Button();
            this.btnStartTaskScheduler = new System.Windows.Forms.Button();
            this.checkForProductUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabSettings.SuspendLayout();
            this.tabLog.SuspendLayout();
            this.MenuStrip1.SuspendLayout();
            this.tabConfig.SuspendLayout();
            this.tabRates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCurrencyRates)).BeginInit();
            this.tabOanda.SuspendLayout();
            this.tabCurrencyLayer.SuspendLayout();
            this.tabCodeMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCurrencyCodeMap)).BeginInit();
            this.tabEmail.SuspendLayout();
            this.gpbEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.lblProvider);
            this.tabSettings.Controls.Add(this.lblRates);
            this.tabSettings.Controls.Add(this.cboRates);
            this.tabSettings.Controls.Add(this.txtCBUrl);
            this.tabSettings.Controls.Add(this.lblUrlCB);
            this.tabSettings.Controls.Add(this.txtAccpacCompanyName);
            this.tabSettings.Controls.Add(this.lblAccpacCompanyName);
            this.tabSettings.Controls.Add(this.lblRateDateTo);
            this.tabSettings.Controls.Add(this.lblRateDateFrom);
            this.tabSettings.Controls.Add(this.dateTo);
            this.tabSettings.Controls.Add(this.dateFrom);
            this.tabSettings.Controls.Add(this.txtTaskName);
            this.tabSettings.Controls.Add(this.lblTaskName);
            this.tabSettings.Controls.Add(this.cboProvider);
            this.tabSettings.Controls.Add(this.btnSave);
            this.tabSettings.Controls.Add(this.btnSignOnTest);
            this.tabSettings.Controls.Add(this.txtAccpacCompany);
            this.tabSettings.Controls.Add(this.lblAccpacLoginDB);
            this.tabSettings.Controls.Add(this.txtAccpacPassword);
            this.tabSettings.Controls.Add(this.txtAccpacUser);
            this.tabSettings.Controls.Add(this.lblAccpacPass);
            this.tabSettings.Controls.Add(this.lblAccpacUser);
            this.tabSettings.Controls.Add(this.lblSettingsFile);
            this.tabSettings.Controls.Add(this.btnSettingsFile);
            this.tabSettings.Controls.Add(this.txtSettingsFile);
            this.tabSettings.Location = new System.Drawing.Point(4, 22);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Size = new System.Drawing.Size(715, 375);
            this.tabSettings.TabIndex = 8;
            this.tabSettings.Text = "Settings";
            this.tabSettings.UseVisualStyleBackColor = true;
            // 
            // lblProvider
            // 
            this.lblProvider.AutoSize = true;
            this.lblProvider.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProvider.Location = new System.Drawing.Point(4, 208);
            this.lblProvider.Name = "lblProvider";
            this.lblProvider.Size = new System.Drawing.Size(59, 16);
            this.lblProvider.TabIndex = 25;
            this.lblProvider.TabStop = true;
            this.lblProvider.Text = "Provider";
            this.lblProvider.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblProvider_LinkClicked);
            // 
            // lblRates
            // 
            this.lblRates.AutoSize = true;
            this.lblRates.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRates.Location = new System.Drawing.Point(417, 208);
            this.lblRates.Name = "lblRates";
            this.lblRates.Size = new System.Drawing.Size(44, 16);
            this.lblRates.TabIndex = 17;
            this.lblRates.Text = "Rates";
            // 
            // cboRates
            // 
            this.cboRates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRates.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboRates.FormattingEnabled = true;
            this.cboRates.Items.AddRange(new object[] {
            "Live",
            "Historical"});
            this.cboRates.Location = new System.Drawing.Point(467, 205);
            this.cboRates.Name = "cboRates";
            this.cboRates.Size = new System.Drawing.Size(160, 24);
            this.cboRates.TabIndex = 18;
            this.cboRates.SelectedIndexChanged += new System.EventHandler(this.cboRates_SelectedIndexChanged);
            // 
            // txtCBUrl
            // 
            this.txtCBUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCBUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCBUrl.Location = new System.Drawing.Point(122, 261);
            this.txtCBUrl.Name = "txtCBUrl";
            this.txtCBUrl.Size = new System.Drawing.Size(589, 22);
            this.txtCBUrl.TabIndex = 24;
            // 
            // lblUrlCB
            // 
            this.lblUrlCB.AutoSize = true;
            this.lblUrlCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUrlCB.Location = new System.Drawing.Point(4, 264);
            this.lblUrlCB.Name = "lblUrlCB";
            this.lblUrlCB.Size = new System.Drawing.Size(35, 16);
            this.lblUrlCB.TabIndex = 23;
            this.lblUrlCB.Text = "URL";
            // 
            // txtAccpacCompanyName
            // 
            this.txtAccpacCompanyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccpacCompanyName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAccpacCompanyName.Location = new System.Drawing.Point(122, 93);
            this.txtAccpacCompanyName.Name = "txtAccpacCompanyName";
            this.txtAccpacCompanyName.Size = new System.Drawing.Size(339, 22);
            this.txtAccpacCompanyName.TabIndex = 7;
            // 
            // lblAccpacCompanyName
            // 
            this.lblAccpacCompanyName.AutoSize = true;
            this.lblAccpacCompanyName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccpacCompanyName.Location = new System.Drawing.Point(4, 96);
            this.lblAccpacCompanyName.Name = "lblAccpacCompanyName";
            this.lblAccpacCompanyName.Size = new System.Drawing.Size(106, 16);
            this.lblAccpacCompanyName.TabIndex = 6;
            this.lblAccpacCompanyName.Text = "Company Name";
            // 
            // lblRateDateTo
            // 
            this.lblRateDateTo.AutoSize = true;
            this.lblRateDateTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRateDateTo.Location = new System.Drawing.Point(218, 237);
            this.lblRateDateTo.Name = "lblRateDateTo";
            this.lblRateDateTo.Size = new System.Drawing.Size(25, 16);
            this.lblRateDateTo.TabIndex = 21;
            this.lblRateDateTo.Text = "To";
            // 
            // lblRateDateFrom
            // 
            this.lblRateDateFrom.AutoSize = true;
            this.lblRateDateFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRateDateFrom.Location = new System.Drawing.Point(4, 237);
            this.lblRateDateFrom.Name = "lblRateDateFrom";
            this.lblRateDateFrom.Size = new System.Drawing.Size(71, 16);
            this.lblRateDateFrom.TabIndex = 19;
            this.lblRateDateFrom.Text = "Date From";
            // 
            // dateTo
            // 
            this.dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTo.Location = new System.Drawing.Point(249, 235);
            this.dateTo.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dateTo.Name = "dateTo";
            this.dateTo.Size = new System.Drawing.Size(90, 20);
            this.dateTo.TabIndex = 22;
            this.dateTo.Tag = "Date To";
            // 
            // dateFrom
            // 
            this.dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateFrom.Location = new System.Drawing.Point(122, 235);
            this.dateFrom.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dateFrom.Name = "dateFrom";
            this.dateFrom.Size = new System.Drawing.Size(90, 20);
            this.dateFrom.TabIndex = 20;
            this.dateFrom.Tag = "Date From";
            // 
            // txtTaskName
            // 
            this.txtTaskName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTaskName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTaskName.Location = new System.Drawing.Point(122, 65);
            this.txtTaskName.Name = "txtTaskName";
            this.txtTaskName.Size = new System.Drawing.Size(505, 22);
            this.txtTaskName.TabIndex = 5;
            // 
            // lblTaskName
            // 
            this.lblTaskName.AutoSize = true;
            this.lblTaskName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTaskName.Location = new System.Drawing.Point(4, 68);
            this.lblTaskName.Name = "lblTaskName";
            this.lblTaskName.Size = new System.Drawing.Size(79, 16);
            this.lblTaskName.TabIndex = 4;
            this.lblTaskName.Text = "Task Name";
            // 
            // cboProvider
            // 
            this.cboProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProvider.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboProvider.FormattingEnabled = true;
            this.cboProvider.Location = new System.Drawing.Point(122, 205);
            this.cboProvider.Name = "cboProvider";
            this.cboProvider.Size = new System.Drawing.Size(217, 24);
            this.cboProvider.TabIndex = 16;
            this.cboProvider.SelectedIndexChanged += new System.EventHandler(this.cboProvider_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(633, 36);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(78, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "&Save...";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSignOnTest
            // 
            this.btnSignOnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSignOnTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSignOnTest.Location = new System.Drawing.Point(467, 92);
            this.btnSignOnTest.Name = "btnSignOnTest";
            this.btnSignOnTest.Size = new System.Drawing.Size(160, 25);
            this.btnSignOnTest.TabIndex = 8;
            this.btnSignOnTest.Text = "Test Accpac Sign-on";
            this.btnSignOnTest.UseVisualStyleBackColor = true;
            this.btnSignOnTest.Click += new System.EventHandler(this.btnSignOnTest_Click);
            // 
            // txtAccpacCompany
            // 
            this.txtAccpacCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccpacCompany.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtAccpacCompany.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAccpacCompany.Location = new System.Drawing.Point(123, 121);
            this.txtAccpacCompany.MaxLength = 6;
            this.txtAccpacCompany.Name = "txtAccpacCompany";
            this.txtAccpacCompany.Size = new System.Drawing.Size(217, 22);
            this.txtAccpacCompany.TabIndex = 10;
            // 
            // lblAccpacLoginDB
            // 
            this.lblAccpacLoginDB.AutoSize = true;
            this.lblAccpacLoginDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccpacLoginDB.Location = new System.Drawing.Point(4, 124);
            this.lblAccpacLoginDB.Name = "lblAccpacLoginDB";
            this.lblAccpacLoginDB.Size = new System.Drawing.Size(82, 16);
            this.lblAccpacLoginDB.TabIndex = 9;
            this.lblAccpacLoginDB.Text = "Company ID";
            // 
            // txtAccpacPassword
            // 
            this.txtAccpacPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccpacPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAccpacPassword.Location = new System.Drawing.Point(122, 177);
            this.txtAccpacPassword.MaxLength = 40;
            this.txtAccpacPassword.Name = "txtAccpacPassword";
            this.txtAccpacPassword.PasswordChar = '*';
            this.txtAccpacPassword.Size = new System.Drawing.Size(217, 22);
            this.txtAccpacPassword.TabIndex = 14;
            // 
            // txtAccpacUser
            // 
            this.txtAccpacUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccpacUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtAccpacUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAccpacUser.Location = new System.Drawing.Point(122, 149);
            this.txtAccpacUser.MaxLength = 8;
            this.txtAccpacUser.Name = "txtAccpacUser";
            this.txtAccpacUser.Size = new System.Drawing.Size(217, 22);
            this.txtAccpacUser.TabIndex = 12;
            // 
            // lblAccpacPass
            // 
            this.lblAccpacPass.AutoSize = true;
            this.lblAccpacPass.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccpacPass.Location = new System.Drawing.Point(4, 180);
            this.lblAccpacPass.Name = "lblAccpacPass";
            this.lblAccpacPass.Size = new System.Drawing.Size(68, 16);
            this.lblAccpacPass.TabIndex = 13;
            this.lblAccpacPass.Text = "Password";
            // 
            // lblAccpacUser
            // 
            this.lblAccpacUser.AutoSize = true;
            this.lblAccpacUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccpacUser.Location = new System.Drawing.Point(4, 152);
            this.lblAccpacUser.Name = "lblAccpacUser";
            this.lblAccpacUser.Size = new System.Drawing.Size(37, 16);
            this.lblAccpacUser.TabIndex = 11;
            this.lblAccpacUser.Text = "User";
            // 
            // lblSettingsFile
            // 
            this.lblSettingsFile.AutoSize = true;
            this.lblSettingsFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSettingsFile.Location = new System.Drawing.Point(4, 10);
            this.lblSettingsFile.Name = "lblSettingsFile";
            this.lblSettingsFile.Size = new System.Drawing.Size(81, 16);
            this.lblSettingsFile.TabIndex = 0;
            this.lblSettingsFile.Text = "Settings File";
            // 
            // btnSettingsFile
            // 
            this.btnSettingsFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSettingsFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSettingsFile.Location = new System.Drawing.Point(633, 7);
            this.btnSettingsFile.Name = "btnSettingsFile";
            this.btnSettingsFile.Size = new System.Drawing.Size(78, 23);
            this.btnSettingsFile.TabIndex = 2;
            this.btnSettingsFile.Text = "Open...";
            this.btnSettingsFile.UseVisualStyleBackColor = true;
            this.btnSettingsFile.Click += new System.EventHandler(this.btnSettingsFile_Click);
            // 
            // txtSettingsFile
            // 
            this.txtSettingsFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSettingsFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSettingsFile.Location = new System.Drawing.Point(122, 7);
            this.txtSettingsFile.Name = "txtSettingsFile";
            this.txtSettingsFile.Size = new System.Drawing.Size(505, 22);
            this.txtSettingsFile.TabIndex = 1;
            // 
            // tabLog
            // 
            this.tabLog.Controls.Add(this.btnPrint);
            this.tabLog.Controls.Add(this.txtLog);
            this.tabLog.Location = new System.Drawing.Point(4, 22);
            this.tabLog.Name = "tabLog";
            this.tabLog.Padding = new System.Windows.Forms.Padding(3);
            this.tabLog.Size = new System.Drawing.Size(715, 375);
            this.tabLog.TabIndex = 7;
            this.tabLog.Text = "Log";
            this.tabLog.UseVisualStyleBackColor = true;
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Location = new System.Drawing.Point(634, 346);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(78, 23);
            this.btnPrint.TabIndex = 3;
            this.btnPrint.Text = "&Print";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLog.Location = new System.Drawing.Point(4, 6);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(705, 334);
            this.txtLog.TabIndex = 2;
            this.txtLog.WordWrap = false;
            // 
            // MenuStrip1
            // 
            this.MenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileToolStripMenuItem,
            this.HelpToolStripMenuItem});
            this.MenuStrip1.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip1.Name = "MenuStrip1";
            this.MenuStrip1.Size = new System.Drawing.Size(749, 24);
            this.MenuStrip1.TabIndex = 0;
            this.MenuStrip1.Text = "MenuStrip1";
            // 
            // FileToolStripMenuItem
            // 
            this.FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CloseToolStripMenuItem});
            this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
            this.FileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.FileToolStripMenuItem.Text = "File";
            // 
            // CloseToolStripMenuItem
            // 
            this.CloseToolStripMenuItem.Name = "CloseToolStripMenuItem";
            this.CloseToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.CloseToolStripMenuItem.Text = "Close";
            this.CloseToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UserGuideToolStripMenuItem,
            this.LicenseInformationToolStripMenuItem,
            this.toolStripSeparator1,
            this.LansaTraSoftwareIncHomePageToolStripMenuItem,
            this.AboutToolStripMenuItem,
            this.checkForProductUpdatesToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            this.HelpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.HelpToolStripMenuItem.Text = "&Help";
            // 
            // UserGuideToolStripMenuItem
            // 
            this.UserGuideToolStripMenuItem.Name = "UserGuideToolStripMenuItem";
            this.UserGuideToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.UserGuideToolStripMenuItem.Text = "User Guide";
            this.UserGuideToolStripMenuItem.Click += new System.EventHandler(this.UserGuideToolStripMenuItem_Click);
            // 
            // LicenseInformationToolStripMenuItem
            // 
            this.LicenseInformationToolStripMenuItem.Name = "LicenseInformationToolStripMenuItem";
            this.LicenseInformationToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.LicenseInformationToolStripMenuItem.Text = "License Information...";
            this.LicenseInformationToolStripMenuItem.Click += new System.EventHandler(this.LicenseInformationToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(222, 6);
            // 
            // LansaTraSoftwareIncHomePageToolStripMenuItem
            // 
            this.LansaTraSoftwareIncHomePageToolStripMenuItem.Name = "LansaTraSoftwareIncHomePageToolStripMenuItem";
            this.LansaTraSoftwareIncHomePageToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.LansaTraSoftwareIncHomePageToolStripMenuItem.Text = "LansaTra Home Page";
            this.LansaTraSoftwareIncHomePageToolStripMenuItem.Click += new System.EventHandler(this.LansaTraSoftwareIncHomePageToolStripMenuItem_Click);
            // 
            // AboutToolStripMenuItem
            // 
            this.AboutToolStripMenuItem.Name = "AboutToolStripMenuItem";
            this.AboutToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.AboutToolStripMenuItem.Text = "&About...";
            this.AboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // btnProcess
            // 
            this.btnProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProcess.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProcess.Location = new System.Drawing.Point(12, 444);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(78, 23);
            this.btnProcess.TabIndex = 2;
            this.btnProcess.Text = "&Download";
            this.btnProcess.UseVisualStyleBackColor = true;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // SaveFileDialog1
            // 
            this.SaveFileDialog1.DefaultExt = "xml";
            this.SaveFileDialog1.Filter = "XML files|*.xml|All files|*.*";
            // 
            // OpenFileDialog1
            // 
            this.OpenFileDialog1.DefaultExt = "xml";
            this.OpenFileDialog1.FileName = "OpenFileDialog1";
            this.OpenFileDialog1.Filter = "XML files|*.xml|All files|*.*";
            // 
            // tabConfig
            // 
            this.tabConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabConfig.Controls.Add(this.tabSettings);
            this.tabConfig.Controls.Add(this.tabRates);
            this.tabConfig.Controls.Add(this.tabOanda);
            this.tabConfig.Controls.Add(this.tabCurrencyLayer);
            this.tabConfig.Controls.Add(this.tabCodeMap);
            this.tabConfig.Controls.Add(this.tabEmail);
            this.tabConfig.Controls.Add(this.tabLog);
            this.tabConfig.Location = new System.Drawing.Point(14, 37);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.SelectedIndex = 0;
            this.tabConfig.Size = new System.Drawing.Size(723, 401);
            this.tabConfig.TabIndex = 0;
            // 
            // tabRates
            // 
            this.tabRates.Controls.Add(this.lblRateOperator);
            this.tabRates.Controls.Add(this.cboRateOperator);
            this.tabRates.Controls.Add(this.lblDateMatch);
            this.tabRates.Controls.Add(this.cboDateMatch);
            this.tabRates.Controls.Add(this.btnSelectNone);
            this.tabRates.Controls.Add(this.btnSelectAll);
            this.tabRates.Controls.Add(this.lblFtpDelay1);
            this.tabRates.Controls.Add(this.lblFtpRetries1);
            this.tabRates.Controls.Add(this.txtDelay);
            this.tabRates.Controls.Add(this.txtMaxDelay);
            this.tabRates.Controls.Add(this.lblFtpDelay);
            this.tabRates.Controls.Add(this.lblFtpRetries);
            this.tabRates.Controls.Add(this.chkPropagateRates);
            this.tabRates.Controls.Add(this.dgCurrencyRates);
            this.tabRates.Location = new System.Drawing.Point(4, 22);
            this.tabRates.Name = "tabRates";
            this.tabRates.Size = new System.Drawing.Size(715, 375);
            this.tabRates.TabIndex = 9;
            this.tabRates.Text = "Rates";
            this.tabRates.UseVisualStyleBackColor = true;
            // 
            // lblRateOperator
            // 
            this.lblRateOperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRateOperator.AutoSize = true;
            this.lblRateOperator.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRateOperator.Location = new System.Drawing.Point(4, 259);
            this.lblRateOperator.Name = "lblRateOperator";
            this.lblRateOperator.Size = new System.Drawing.Size(249, 16);
            this.lblRateOperator.TabIndex = 5;
            this.lblRateOperator.Text = "Rate Operation for New Currency Tables";
            // 
            // cboRateOperator
            // 
            this.cboRateOperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cboRateOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRateOperator.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboRateOperator.FormattingEnabled = true;
            this.cboRateOperator.Items.AddRange(new object[] {
            "Multiply",
            "Divide"});
            this.cboRateOperator.Location = new System.Drawing.Point(262, 256);
            this.cboRateOperator.Name = "cboRateOperator";
            this.cboRateOperator.Size = new System.Drawing.Size(93, 24);
            this.cboRateOperator.TabIndex = 6;
            // 
            // lblDateMatch
            // 
            this.lblDateMatch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDateMatch.AutoSize = true;
            this.lblDateMatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDateMatch.Location = new System.Drawing.Point(4, 229);
            this.lblDateMatch.Name = "lblDateMatch";
            this.lblDateMatch.Size = new System.Drawing.Size(244, 16);
            this.lblDateMatch.TabIndex = 3;
            this.lblDateMatch.Text = "Date Matching for New Currency Tables";
            // 
            // cboDateMatch
            // 
            this.cboDateMatch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cboDateMatch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDateMatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboDateMatch.FormattingEnabled = true;
            this.cboDateMatch.Items.AddRange(new object[] {
            "Exact",
            "Later",
            "Earlier"});
            this.cboDateMatch.Location = new System.Drawing.Point(262, 226);
            this.cboDateMatch.Name = "cboDateMatch";
            this.cboDateMatch.Size = new System.Drawing.Size(93, 24);
            this.cboDateMatch.TabIndex = 4;
            // 
            // btnSelectNone
            // 
            this.btnSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelectNone.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSelectNone.Location = new System.Drawing.Point(105, 185);
            this.btnSelectNone.Name = "btnSelectNone";
            this.btnSelectNone.Size = new System.Drawing.Size(96, 23);
            this.btnSelectNone.TabIndex = 2;
            this.btnSelectNone.Text = "Select None";
            this.btnSelectNone.UseVisualStyleBackColor = true;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSelectAll.Location = new System.Drawing.Point(3, 185);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(96, 23);
            this.btnSelectAll.TabIndex = 1;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // lblFtpDelay1
            // 
            this.lblFtpDelay1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFtpDelay1.AutoSize = true;
            this.lblFtpDelay1.Location = new System.Drawing.Point(269, 345);
            this.lblFtpDelay1.Name = "lblFtpDelay1";
            this.lblFtpDelay1.Size = new System.Drawing.Size(80, 13);
            this.lblFtpDelay1.TabIndex = 12;
            this.lblFtpDelay1.Text = "(0 - 99 Minutes)";
            // 
            // lblFtpRetries1
            // 
            this.lblFtpRetries1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFtpRetries1.AutoSize = true;
            this.lblFtpRetries1.Location = new System.Drawing.Point(269, 317);
            this.lblFtpRetries1.Name = "lblFtpRetries1";
            this.lblFtpRetries1.Size = new System.Drawing.Size(86, 13);
            this.lblFtpRetries1.TabIndex = 10;
            this.lblFtpRetries1.Text = "(0 - 999 Minutes)";
            // 
            // txtDelay
            // 
            this.txtDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtDelay.Location = new System.Drawing.Point(208, 342);
            this.txtDelay.MaxLength = 2;
            this.txtDelay.Name = "txtDelay";
            this.txtDelay.Size = new System.Drawing.Size(55, 20);
            this.txtDelay.TabIndex = 11;
            this.txtDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDelay_KeyDown);
            this.txtDelay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDelay_KeyPress);
            // 
            // txtMaxDelay
            // 
            this.txtMaxDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtMaxDelay.Location = new System.Drawing.Point(208, 314);
            this.txtMaxDelay.MaxLength = 3;
            this.txtMaxDelay.Name = "txtMaxDelay";
            this.txtMaxDelay.Size = new System.Drawing.Size(55, 20);
            this.txtMaxDelay.TabIndex = 9;
            this.txtMaxDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMaxDelay_KeyDown);
            this.txtMaxDelay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMaxDelay_KeyPress);
            // 
            // lblFtpDelay
            // 
            this.lblFtpDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFtpDelay.AutoSize = true;
            this.lblFtpDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFtpDelay.Location = new System.Drawing.Point(4, 345);
            this.lblFtpDelay.Name = "lblFtpDelay";
            this.lblFtpDelay.Size = new System.Drawing.Size(189, 16);
            this.lblFtpDelay.TabIndex = 7;
            this.lblFtpDelay.Text = "Delay Between Retry Attempts";
            // 
            // lblFtpRetries
            // 
            this.lblFtpRetries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFtpRetries.AutoSize = true;
            this.lblFtpRetries.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFtpRetries.Location = new System.Drawing.Point(4, 317);
            this.lblFtpRetries.Name = "lblFtpRetries";
            this.lblFtpRetries.Size = new System.Drawing.Size(138, 16);
            this.lblFtpRetries.TabIndex = 8;
            this.lblFtpRetries.Text = "Maximum Delay Time";
            // 
            // chkPropagateRates
            // 
            this.chkPropagateRates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkPropagateRates.AutoSize = true;
            this.chkPropagateRates.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPropagateRates.Location = new System.Drawing.Point(4, 288);
            this.chkPropagateRates.Name = "chkPropagateRates";
            this.chkPropagateRates.Size = new System.Drawing.Size(233, 20);
            this.chkPropagateRates.TabIndex = 7;
            this.chkPropagateRates.Text = "Propagate Rates to all Companies";
            this.chkPropagateRates.UseVisualStyleBackColor = true;
            // 
            // dgCurrencyRates
            // 
            this.dgCurrencyRates.AllowDrop = true;
            this.dgCurrencyRates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgCurrencyRates.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgCurrencyRates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgCurrencyRates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Functional,
            this.Source,
            this.RateType,
            this.AverageRatetype,
            this.Rate,
            this.RateAdjustment,
            this.Spread,
            this.RateEnabled});
            this.dgCurrencyRates.Location = new System.Drawing.Point(4, 7);
            this.dgCurrencyRates.MultiSelect = false;
            this.dgCurrencyRates.Name = "dgCurrencyRates";
            this.dgCurrencyRates.Size = new System.Drawing.Size(706, 172);
            this.dgCurrencyRates.TabIndex = 0;
            this.dgCurrencyRates.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgCurrencyRates_CellFormatting);
            this.dgCurrencyRates.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgCurrencyRates_CellValidating);
            this.dgCurrencyRates.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgCurrencyRates_EditingControlShowing);
            // 
            // Functional
            // 
            this.Functional.HeaderText = "Functional Currency";
            this.Functional.Name = "Functional";
            this.Functional.Width = 128;
            // 
            // Source
            // 
            this.Source.HeaderText = "Source Currency";
            this.Source.Name = "Source";
            this.Source.Width = 120;
            // 
            // RateType
            // 
            this.RateType.HeaderText = "Rate Type";
            this.RateType.Name = "RateType";
            this.RateType.Width = 80;
            // 
            // AverageRatetype
            // 
            this.AverageRatetype.HeaderText = "Average Rate Type";
            this.AverageRatetype.Name = "AverageRatetype";
            this.AverageRatetype.Width = 124;
            // 
            // Rate
            // 
            this.Rate.HeaderText = "Rate to Use";
            this.Rate.Name = "Rate";
            // 
            // RateAdjustment
            // 
            this.RateAdjustment.HeaderText = "Rate Adjustment %";
            this.RateAdjustment.Name = "RateAdjustment";
            this.RateAdjustment.Width = 123;
            // 
            // Spread
            // 
            dataGridViewCellStyle1.Format = "0.0000000";
            dataGridViewCellStyle1.NullValue = "0";
            this.Spread.DefaultCellStyle = dataGridViewCellStyle1;
            this.Spread.HeaderText = "Spread";
            this.Spread.Name = "Spread";
            this.Spread.Width = 70;
            // 
            // RateEnabled
            // 
            this.RateEnabled.HeaderText = "Enabled";
            this.RateEnabled.Name = "RateEnabled";
            this.RateEnabled.Width = 50;
            // 
            // tabOanda
            // 
            this.tabOanda.Controls.Add(this.txtOandaUser);
            this.tabOanda.Controls.Add(this.lblOandaUser);
            this.tabOanda.Controls.Add(this.txtOandaURL);
            this.tabOanda.Controls.Add(this.lblOandaURL);
            this.tabOanda.Location = new System.Drawing.Point(4, 22);
            this.tabOanda.Name = "tabOanda";
            this.tabOanda.Size = new System.Drawing.Size(715, 375);
            this.tabOanda.TabIndex = 10;
            this.tabOanda.Text = "Oanda";
            this.tabOanda.UseVisualStyleBackColor = true;
            // 
            // txtOandaUser
            // 
            this.txtOandaUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOandaUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOandaUser.Location = new System.Drawing.Point(80, 35);
            this.txtOandaUser.Name = "txtOandaUser";
            this.txtOandaUser.Size = new System.Drawing.Size(622, 22);
            this.txtOandaUser.TabIndex = 3;
            // 
            // lblOandaUser
            // 
            this.lblOandaUser.AutoSize = true;
            this.lblOandaUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOandaUser.Location = new System.Drawing.Point(4, 38);
            this.lblOandaUser.Name = "lblOandaUser";
            this.lblOandaUser.Size = new System.Drawing.Size(55, 16);
            this.lblOandaUser.TabIndex = 2;
            this.lblOandaUser.Text = "API Key";
            // 
            // txtOandaURL
            // 
            this.txtOandaURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOandaURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOandaURL.Location = new System.Drawing.Point(80, 7);
            this.txtOandaURL.Name = "txtOandaURL";
            this.txtOandaURL.Size = new System.Drawing.Size(622, 22);
            this.txtOandaURL.TabIndex = 1;
            // 
            // lblOandaURL
            // 
            this.lblOandaURL.AutoSize = true;
            this.lblOandaURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOandaURL.Location = new System.Drawing.Point(4, 10);
            this.lblOandaURL.Name = "lblOandaURL";
            this.lblOandaURL.Size = new System.Drawing.Size(35, 16);
            this.lblOandaURL.TabIndex = 0;
            this.lblOandaURL.Text = "URL";
            // 
            // tabCurrencyLayer
            // 
            this.tabCurrencyLayer.Controls.Add(this.txtCurrencyLayerAPIAccessKey);
            this.tabCurrencyLayer.Controls.Add(this.lblCurrencyLayerAPIAccessKey);
            this.tabCurrencyLayer.Controls.Add(this.txtCurrencyLayerURL);
            this.tabCurrencyLayer.Controls.Add(this.lblCurrencyLayerURL);
            this.tabCurrencyLayer.Location = new System.Drawing.Point(4, 22);
            this.tabCurrencyLayer.Name = "tabCurrencyLayer";
            this.tabCurrencyLayer.Size = new System.Drawing.Size(715, 375);
            this.tabCurrencyLayer.TabIndex = 14;
            this.tabCurrencyLayer.Text = "currencylayer";
            this.tabCurrencyLayer.UseVisualStyleBackColor = true;
            // 
            // txtCurrencyLayerAPIAccessKey
            // 
            this.txtCurrencyLayerAPIAccessKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCurrencyLayerAPIAccessKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCurrencyLayerAPIAccessKey.Location = new System.Drawing.Point(111, 34);
            this.txtCurrencyLayerAPIAccessKey.Name = "txtCurrencyLayerAPIAccessKey";
            this.txtCurrencyLayerAPIAccessKey.Size = new System.Drawing.Size(589, 22);
            this.txtCurrencyLayerAPIAccessKey.TabIndex = 3;
            // 
            // lblCurrencyLayerAPIAccessKey
            // 
            this.lblCurrencyLayerAPIAccessKey.AutoSize = true;
            this.lblCurrencyLayerAPIAccessKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrencyLayerAPIAccessKey.Location = new System.Drawing.Point(3, 37);
            this.lblCurrencyLayerAPIAccessKey.Name = "lblCurrencyLayerAPIAccessKey";
            this.lblCurrencyLayerAPIAccessKey.Size = new System.Drawing.Size(103, 16);
            this.lblCurrencyLayerAPIAccessKey.TabIndex = 2;
            this.lblCurrencyLayerAPIAccessKey.Text = "API Access Key";
            // 
            // txtCurrencyLayerURL
            // 
            this.txtCurrencyLayerURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCurrencyLayerURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCurrencyLayerURL.Location = new System.Drawing.Point(111, 6);
            this.txtCurrencyLayerURL.Name = "txtCurrencyLayerURL";
            this.txtCurrencyLayerURL.Size = new System.Drawing.Size(589, 22);
            this.txtCurrencyLayerURL.TabIndex = 1;
            // 
            // lblCurrencyLayerURL
            // 
            this.lblCurrencyLayerURL.AutoSize = true;
            this.lblCurrencyLayerURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrencyLayerURL.Location = new System.Drawing.Point(3, 9);
            this.lblCurrencyLayerURL.Name = "lblCurrencyLayerURL";
            this.lblCurrencyLayerURL.Size = new System.Drawing.Size(35, 16);
            this.lblCurrencyLayerURL.TabIndex = 0;
            this.lblCurrencyLayerURL.Text = "URL";
            // 
            // tabCodeMap
            // 
            this.tabCodeMap.Controls.Add(this.dgCurrencyCodeMap);
            this.tabCodeMap.Location = new System.Drawing.Point(4, 22);
            this.tabCodeMap.Name = "tabCodeMap";
            this.tabCodeMap.Size = new System.Drawing.Size(715, 375);
            this.tabCodeMap.TabIndex = 12;
            this.tabCodeMap.Text = "Currency Code Mapping";
            this.tabCodeMap.UseVisualStyleBackColor = true;
            // 
            // dgCurrencyCodeMap
            // 
            this.dgCurrencyCodeMap.AllowDrop = true;
            this.dgCurrencyCodeMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgCurrencyCodeMap.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgCurrencyCodeMap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgCurrencyCodeMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.dgCurrencyCodeMap.Location = new System.Drawing.Point(4, 7);
            this.dgCurrencyCodeMap.MultiSelect = false;
            this.dgCurrencyCodeMap.Name = "dgCurrencyCodeMap";
            this.dgCurrencyCodeMap.Size = new System.Drawing.Size(706, 365);
            this.dgCurrencyCodeMap.TabIndex = 1;
            this.dgCurrencyCodeMap.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgCurrencyCodeMap_CellValidating);
            this.dgCurrencyCodeMap.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgCurrencyCodeMap_EditingControlShowing);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "From ISO Currency Code";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "To Sage 300 ERP Currency Code";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 190;
            // 
            // tabEmail
            // 
            this.tabEmail.Controls.Add(this.chkSendMailTo);
            this.tabEmail.Controls.Add(this.gpbEmail);
            this.tabEmail.Location = new System.Drawing.Point(4, 22);
            this.tabEmail.Name = "tabEmail";
            this.tabEmail.Padding = new System.Windows.Forms.Padding(3);
            this.tabEmail.Size = new System.Drawing.Size(715, 375);
            this.tabEmail.TabIndex = 11;
            this.tabEmail.Text = "Email Notification";
            this.tabEmail.UseVisualStyleBackColor = true;
            // 
            // chkSendMailTo
            // 
            this.chkSendMailTo.AutoSize = true;
            this.chkSendMailTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSendMailTo.Location = new System.Drawing.Point(4, 7);
            this.chkSendMailTo.Name = "chkSendMailTo";
            this.chkSendMailTo.Size = new System.Drawing.Size(130, 20);
            this.chkSendMailTo.TabIndex = 0;
            this.chkSendMailTo.Text = "Email Notification";
            this.chkSendMailTo.UseVisualStyleBackColor = true;
            this.chkSendMailTo.CheckedChanged += new System.EventHandler(this.chkSendMailTo_CheckedChanged);
            // 
            // gpbEmail
            // 
            this.gpbEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpbEmail.Controls.Add(this.txtMailSubject);
            this.gpbEmail.Controls.Add(this.lblMailSubject);
            this.gpbEmail.Controls.Add(this.btnDefaultEmail);
            this.gpbEmail.Controls.Add(this.lblSMTPPassword);
            this.gpbEmail.Controls.Add(this.txtSMTPPassword);
            this.gpbEmail.Controls.Add(this.txtSMTPAccountName);
            this.gpbEmail.Controls.Add(this.lblSMTPAccountName);
            this.gpbEmail.Controls.Add(this.chkEnableSSL);
            this.gpbEmail.Controls.Add(this.btnMailTest);
            this.gpbEmail.Controls.Add(this.txtSmtpPort);
            this.gpbEmail.Controls.Add(this.txtMailTo);
            this.gpbEmail.Controls.Add(this.txtMailFrom);
            this.gpbEmail.Controls.Add(this.txtSmtpServer);
            this.gpbEmail.Controls.Add(this.lblSmtpPort);
            this.gpbEmail.Controls.Add(this.lblMailFrom);
            this.gpbEmail.Controls.Add(this.lblMailTo);
            this.gpbEmail.Controls.Add(this.lblSmtpServer);
            this.gpbEmail.Location = new System.Drawing.Point(4, 33);
            this.gpbEmail.Name = "gpbEmail";
            this.gpbEmail.Size = new System.Drawing.Size(706, 335);
            this.gpbEmail.TabIndex = 1;
            this.gpbEmail.TabStop = false;
            // 
            // txtMailSubject
            // 
            this.txtMailSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMailSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMailSubject.Location = new System.Drawing.Point(142, 181);
            this.txtMailSubject.Name = "txtMailSubject";
            this.txtMailSubject.Size = new System.Drawing.Size(558, 22);
            this.txtMailSubject.TabIndex = 14;
            // 
            // lblMailSubject
            // 
            this.lblMailSubject.AutoSize = true;
            this.lblMailSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMailSubject.Location = new System.Drawing.Point(15, 181);
            this.lblMailSubject.Name = "lblMailSubject";
            this.lblMailSubject.Size = new System.Drawing.Size(53, 16);
            this.lblMailSubject.TabIndex = 13;
            this.lblMailSubject.Text = "Subject";
            // 
            // btnDefaultEmail
            // 
            this.btnDefaultEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDefaultEmail.Location = new System.Drawing.Point(18, 208);
            this.btnDefaultEmail.Name = "btnDefaultEmail";
            this.btnDefaultEmail.Size = new System.Drawing.Size(153, 24);
            this.btnDefaultEmail.TabIndex = 15;
            this.btnDefaultEmail.Text = "Reset Email Settings";
            this.btnDefaultEmail.UseVisualStyleBackColor = true;
            this.btnDefaultEmail.Click += new System.EventHandler(this.btnDefaultEmail_Click);
            // 
            // lblSMTPPassword
            // 
            this.lblSMTPPassword.AutoSize = true;
            this.lblSMTPPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSMTPPassword.Location = new System.Drawing.Point(15, 100);
            this.lblSMTPPassword.Name = "lblSMTPPassword";
            this.lblSMTPPassword.Size = new System.Drawing.Size(68, 16);
            this.lblSMTPPassword.TabIndex = 7;
            this.lblSMTPPassword.Text = "Password";
            // 
            // txtSMTPPassword
            // 
            this.txtSMTPPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSMTPPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSMTPPassword.Location = new System.Drawing.Point(142, 97);
            this.txtSMTPPassword.Name = "txtSMTPPassword";
            this.txtSMTPPassword.PasswordChar = '*';
            this.txtSMTPPassword.Size = new System.Drawing.Size(558, 22);
            this.txtSMTPPassword.TabIndex = 8;
            // 
            // txtSMTPAccountName
            // 
            this.txtSMTPAccountName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSMTPAccountName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSMTPAccountName.Location = new System.Drawing.Point(142, 71);
            this.txtSMTPAccountName.Name = "txtSMTPAccountName";
            this.txtSMTPAccountName.Size = new System.Drawing.Size(558, 22);
            this.txtSMTPAccountName.TabIndex = 6;
            // 
            // lblSMTPAccountName
            // 
            this.lblSMTPAccountName.AutoSize = true;
            this.lblSMTPAccountName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSMTPAccountName.Location = new System.Drawing.Point(15, 74);
            this.lblSMTPAccountName.Name = "lblSMTPAccountName";
            this.lblSMTPAccountName.Size = new System.Drawing.Size(96, 16);
            this.lblSMTPAccountName.TabIndex = 5;
            this.lblSMTPAccountName.Text = "Account Name";
            // 
            // chkEnableSSL
            // 
            this.chkEnableSSL.AutoSize = true;
            this.chkEnableSSL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEnableSSL.Location = new System.Drawing.Point(18, 44);
            this.chkEnableSSL.Name = "chkEnableSSL";
            this.chkEnableSSL.Size = new System.Drawing.Size(98, 20);
            this.chkEnableSSL.TabIndex = 4;
            this.chkEnableSSL.Text = "Enable SSL";
            this.chkEnableSSL.UseVisualStyleBackColor = true;
            // 
            // btnMailTest
            // 
            this.btnMailTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMailTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMailTest.Location = new System.Drawing.Point(578, 208);
            this.btnMailTest.Name = "btnMailTest";
            this.btnMailTest.Size = new System.Drawing.Size(122, 24);
            this.btnMailTest.TabIndex = 16;
            this.btnMailTest.Text = "Send Test Email";
            this.btnMailTest.UseVisualStyleBackColor = true;
            this.btnMailTest.Click += new System.EventHandler(this.btnMailTest_Click);
            // 
            // txtSmtpPort
            // 
            this.txtSmtpPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSmtpPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSmtpPort.Location = new System.Drawing.Point(657, 16);
            this.txtSmtpPort.MaxLength = 5;
            this.txtSmtpPort.Name = "txtSmtpPort";
            this.txtSmtpPort.Size = new System.Drawing.Size(43, 22);
            this.txtSmtpPort.TabIndex = 3;
            this.txtSmtpPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSmtpPort_KeyDown);
            this.txtSmtpPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSmtpPort_KeyPress);
            // 
            // txtMailTo
            // 
            this.txtMailTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMailTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMailTo.Location = new System.Drawing.Point(142, 125);
            this.txtMailTo.Name = "txtMailTo";
            this.txtMailTo.Size = new System.Drawing.Size(558, 22);
            this.txtMailTo.TabIndex = 10;
            // 
            // txtMailFrom
            // 
            this.txtMailFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMailFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMailFrom.Location = new System.Drawing.Point(142, 153);
            this.txtMailFrom.Name = "txtMailFrom";
            this.txtMailFrom.Size = new System.Drawing.Size(558, 22);
            this.txtMailFrom.TabIndex = 12;
            // 
            // txtSmtpServer
            // 
            this.txtSmtpServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSmtpServer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSmtpServer.Location = new System.Drawing.Point(142, 16);
            this.txtSmtpServer.Name = "txtSmtpServer";
            this.txtSmtpServer.Size = new System.Drawing.Size(371, 22);
            this.txtSmtpServer.TabIndex = 1;
            // 
            // lblSmtpPort
            // 
            this.lblSmtpPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSmtpPort.AutoSize = true;
            this.lblSmtpPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSmtpPort.Location = new System.Drawing.Point(519, 19);
            this.lblSmtpPort.Name = "lblSmtpPort";
            this.lblSmtpPort.Size = new System.Drawing.Size(132, 16);
            this.lblSmtpPort.TabIndex = 2;
            this.lblSmtpPort.Text = "Port Number (SMTP)";
            // 
            // lblMailFrom
            // 
            this.lblMailFrom.AutoSize = true;
            this.lblMailFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMailFrom.Location = new System.Drawing.Point(15, 153);
            this.lblMailFrom.Name = "lblMailFrom";
            this.lblMailFrom.Size = new System.Drawing.Size(67, 16);
            this.lblMailFrom.TabIndex = 11;
            this.lblMailFrom.Text = "Mail From";
            // 
            // lblMailTo
            // 
            this.lblMailTo.AutoSize = true;
            this.lblMailTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMailTo.Location = new System.Drawing.Point(15, 127);
            this.lblMailTo.Name = "lblMailTo";
            this.lblMailTo.Size = new System.Drawing.Size(56, 16);
            this.lblMailTo.TabIndex = 9;
            this.lblMailTo.Text = "Mail To ";
            // 
            // lblSmtpServer
            // 
            this.lblSmtpServer.AutoSize = true;
            this.lblSmtpServer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSmtpServer.Location = new System.Drawing.Point(15, 19);
            this.lblSmtpServer.Name = "lblSmtpServer";
            this.lblSmtpServer.Size = new System.Drawing.Size(125, 16);
            this.lblSmtpServer.TabIndex = 0;
            this.lblSmtpServer.Text = "Mail Server (SMTP)";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(660, 444);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(96, 444);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(78, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnLogFiles
            // 
            this.btnLogFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLogFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLogFiles.Location = new System.Drawing.Point(96, 444);
            this.btnLogFiles.Name = "btnLogFiles";
            this.btnLogFiles.Size = new System.Drawing.Size(78, 23);
            this.btnLogFiles.TabIndex = 3;
            this.btnLogFiles.Text = "&Log Files";
            this.btnLogFiles.UseVisualStyleBackColor = true;
            this.btnLogFiles.Click += new System.EventHandler(this.btnLogFiles_Click);
            // 
            // btnCreateScheduledTask
            // 
            this.btnCreateScheduledTask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCreateScheduledTask.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCreateScheduledTask.Location = new System.Drawing.Point(183, 444);
            this.btnCreateScheduledTask.Name = "btnCreateScheduledTask";
            this.btnCreateScheduledTask.Size = new System.Drawing.Size(160, 23);
            this.btnCreateScheduledTask.TabIndex = 4;
            this.btnCreateScheduledTask.Text = "C&reate Scheduled Task";
            this.btnCreateScheduledTask.UseVisualStyleBackColor = true;
            this.btnCreateScheduledTask.Click += new System.EventHandler(this.btnCreateScheduledTask_Click);
            // 
            // btnStartTaskScheduler
            // 
            this.btnStartTaskScheduler.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStartTaskScheduler.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStartTaskScheduler.Location = new System.Drawing.Point(349, 444);
            this.btnStartTaskScheduler.Name = "btnStartTaskScheduler";
            this.btnStartTaskScheduler.Size = new System.Drawing.Size(160, 23);
            this.btnStartTaskScheduler.TabIndex = 5;
            this.btnStartTaskScheduler.Text = "S&tart Task Scheduler";
            this.btnStartTaskScheduler.UseVisualStyleBackColor = true;
            this.btnStartTaskScheduler.Click += new System.EventHandler(this.btnStartTaskScheduler_Click);
            // 
            // checkForProductUpdatesToolStripMenuItem
            // 
            this.checkForProductUpdatesToolStripMenuItem.Name = "checkForProductUpdatesToolStripMenuItem";
            this.checkForProductUpdatesToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.checkForProductUpdatesToolStripMenuItem.Text = "Check for Updates...";
            this.checkForProductUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForProductUpdatesToolStripMenuItem_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(749, 472);
            this.Controls.Add(this.btnStartTaskScheduler);
            this.Controls.Add(this.btnCreateScheduledTask);
            this.Controls.Add(this.btnLogFiles);
            this.Controls.Add(this.MenuStrip1);
            this.Controls.Add(this.btnProcess);
            this.Controls.Add(this.tabConfig);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "Form1";
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.tabSettings.ResumeLayout(false);
            this.tabSettings.PerformLayout();
            this.tabLog.ResumeLayout(false);
            this.tabLog.PerformLayout();
            this.MenuStrip1.ResumeLayout(false);
            this.MenuStrip1.PerformLayout();
            this.tabConfig.ResumeLayout(false);
            this.tabRates.ResumeLayout(false);
            this.tabRates.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCurrencyRates)).EndInit();
            this.tabOanda.ResumeLayout(false);
            this.tabOanda.PerformLayout();
            this.tabCurrencyLayer.ResumeLayout(false);
            this.tabCurrencyLayer.PerformLayout();
            this.tabCodeMap.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgCurrencyCodeMap)).EndInit();
            this.tabEmail.ResumeLayout(false);
            this.tabEmail.PerformLayout();
            this.gpbEmail.ResumeLayout(false);
            this.gpbEmail.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
