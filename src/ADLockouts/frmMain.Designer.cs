namespace ADLockouts
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.mMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainSettingsAdminCreds = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miMainInfoDomains = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainInfoDomainsRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.mcbMainInfoDomainsDomains = new System.Windows.Forms.ToolStripComboBox();
            this.miMainSettingsSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainSettingsDebugwindow = new System.Windows.Forms.ToolStripMenuItem();
            this.donateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miMainHelpDonate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miMainHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.sMain = new System.Windows.Forms.StatusStrip();
            this.slblWorking = new System.Windows.Forms.ToolStripStatusLabel();
            this.slblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.slblNumThreads = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tstbUser = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tstbSelection = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbutPlay = new System.Windows.Forms.ToolStripButton();
            this.tsbutStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.tstbNumDays = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbutAnalyseMachines = new System.Windows.Forms.ToolStripButton();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.ilTabs = new System.Windows.Forms.ImageList(this.components);
            this.timGui = new System.Windows.Forms.Timer(this.components);
            this.mMain.SuspendLayout();
            this.sMain.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mMain
            // 
            this.mMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.miMainSettings,
            this.donateToolStripMenuItem,
            this.miMainHelp});
            this.mMain.Location = new System.Drawing.Point(0, 0);
            this.mMain.Name = "mMain";
            this.mMain.Size = new System.Drawing.Size(557, 29);
            this.mMain.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miMainFileExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 25);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // miMainFileExit
            // 
            this.miMainFileExit.Name = "miMainFileExit";
            this.miMainFileExit.Size = new System.Drawing.Size(103, 22);
            this.miMainFileExit.Text = "E&xit";
            this.miMainFileExit.Click += new System.EventHandler(this.miMainFileExit_Click);
            // 
            // miMainSettings
            // 
            this.miMainSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miMainSettingsAdminCreds,
            this.toolStripSeparator1,
            this.miMainInfoDomains,
            this.miMainSettingsSettings,
            this.miMainSettingsDebugwindow});
            this.miMainSettings.Name = "miMainSettings";
            this.miMainSettings.Size = new System.Drawing.Size(58, 25);
            this.miMainSettings.Text = "&Settings";
            // 
            // miMainSettingsAdminCreds
            // 
            this.miMainSettingsAdminCreds.Image = ((System.Drawing.Image)(resources.GetObject("miMainSettingsAdminCreds.Image")));
            this.miMainSettingsAdminCreds.Name = "miMainSettingsAdminCreds";
            this.miMainSettingsAdminCreds.Size = new System.Drawing.Size(171, 22);
            this.miMainSettingsAdminCreds.Text = "Admin Credentials";
            this.miMainSettingsAdminCreds.Click += new System.EventHandler(this.miMainSettingsAdminCreds_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(168, 6);
            // 
            // miMainInfoDomains
            // 
            this.miMainInfoDomains.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miMainInfoDomainsRefresh,
            this.mcbMainInfoDomainsDomains});
            this.miMainInfoDomains.Image = ((System.Drawing.Image)(resources.GetObject("miMainInfoDomains.Image")));
            this.miMainInfoDomains.Name = "miMainInfoDomains";
            this.miMainInfoDomains.Size = new System.Drawing.Size(171, 22);
            this.miMainInfoDomains.Text = "&Domains";
            // 
            // miMainInfoDomainsRefresh
            // 
            this.miMainInfoDomainsRefresh.Image = ((System.Drawing.Image)(resources.GetObject("miMainInfoDomainsRefresh.Image")));
            this.miMainInfoDomainsRefresh.Name = "miMainInfoDomainsRefresh";
            this.miMainInfoDomainsRefresh.Size = new System.Drawing.Size(222, 22);
            this.miMainInfoDomainsRefresh.Text = "Refresh Discovered Domains";
            this.miMainInfoDomainsRefresh.Click += new System.EventHandler(this.miMainInfoDomainsRefresh_Click);
            // 
            // mcbMainInfoDomainsDomains
            // 
            this.mcbMainInfoDomainsDomains.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.mcbMainInfoDomainsDomains.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mcbMainInfoDomainsDomains.MaxDropDownItems = 12;
            this.mcbMainInfoDomainsDomains.Name = "mcbMainInfoDomainsDomains";
            this.mcbMainInfoDomainsDomains.Size = new System.Drawing.Size(150, 21);
            this.mcbMainInfoDomainsDomains.Sorted = true;
            // 
            // miMainSettingsSettings
            // 
            this.miMainSettingsSettings.Name = "miMainSettingsSettings";
            this.miMainSettingsSettings.Size = new System.Drawing.Size(171, 22);
            this.miMainSettingsSettings.Text = "Settings";
            this.miMainSettingsSettings.Click += new System.EventHandler(this.miMainSettingsSettings_Click);
            // 
            // miMainSettingsDebugwindow
            // 
            this.miMainSettingsDebugwindow.Image = ((System.Drawing.Image)(resources.GetObject("miMainSettingsDebugwindow.Image")));
            this.miMainSettingsDebugwindow.Name = "miMainSettingsDebugwindow";
            this.miMainSettingsDebugwindow.Size = new System.Drawing.Size(171, 22);
            this.miMainSettingsDebugwindow.Text = "Debug Window";
            this.miMainSettingsDebugwindow.Click += new System.EventHandler(this.miMainSettingsDebugwindow_Click);
            // 
            // donateToolStripMenuItem
            // 
            this.donateToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.donateToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("donateToolStripMenuItem.Image")));
            this.donateToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.donateToolStripMenuItem.Name = "donateToolStripMenuItem";
            this.donateToolStripMenuItem.Size = new System.Drawing.Size(86, 25);
            this.donateToolStripMenuItem.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // miMainHelp
            // 
            this.miMainHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miMainHelpDonate,
            this.toolStripSeparator2,
            this.miMainHelpAbout});
            this.miMainHelp.Name = "miMainHelp";
            this.miMainHelp.Size = new System.Drawing.Size(40, 25);
            this.miMainHelp.Text = "&Help";
            // 
            // miMainHelpDonate
            // 
            this.miMainHelpDonate.Image = ((System.Drawing.Image)(resources.GetObject("miMainHelpDonate.Image")));
            this.miMainHelpDonate.Name = "miMainHelpDonate";
            this.miMainHelpDonate.Size = new System.Drawing.Size(120, 22);
            this.miMainHelpDonate.Text = "&Donate";
            this.miMainHelpDonate.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(117, 6);
            // 
            // miMainHelpAbout
            // 
            this.miMainHelpAbout.Name = "miMainHelpAbout";
            this.miMainHelpAbout.Size = new System.Drawing.Size(120, 22);
            this.miMainHelpAbout.Text = "&About";
            this.miMainHelpAbout.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // sMain
            // 
            this.sMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.slblWorking,
            this.slblStatus,
            this.slblNumThreads});
            this.sMain.Location = new System.Drawing.Point(0, 461);
            this.sMain.Name = "sMain";
            this.sMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.sMain.Size = new System.Drawing.Size(557, 24);
            this.sMain.TabIndex = 1;
            // 
            // slblWorking
            // 
            this.slblWorking.AutoSize = false;
            this.slblWorking.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.slblWorking.Image = ((System.Drawing.Image)(resources.GetObject("slblWorking.Image")));
            this.slblWorking.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.slblWorking.Name = "slblWorking";
            this.slblWorking.Size = new System.Drawing.Size(35, 19);
            // 
            // slblStatus
            // 
            this.slblStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.slblStatus.Name = "slblStatus";
            this.slblStatus.Size = new System.Drawing.Size(0, 19);
            // 
            // slblNumThreads
            // 
            this.slblNumThreads.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.slblNumThreads.Font = new System.Drawing.Font("Segoe UI", 7F);
            this.slblNumThreads.Name = "slblNumThreads";
            this.slblNumThreads.Size = new System.Drawing.Size(507, 19);
            this.slblNumThreads.Spring = true;
            this.slblNumThreads.Text = "TC: 0";
            this.slblNumThreads.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.tstbUser,
            this.toolStripSeparator5,
            this.tstbSelection,
            this.toolStripSeparator6,
            this.tsbutPlay,
            this.tsbutStop,
            this.toolStripSeparator3,
            this.toolStripLabel2,
            this.tstbNumDays,
            this.toolStripSeparator4,
            this.tsbutAnalyseMachines});
            this.tsMain.Location = new System.Drawing.Point(0, 29);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(557, 25);
            this.tsMain.TabIndex = 1;
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(33, 22);
            this.toolStripLabel1.Text = "User:";
            // 
            // tstbUser
            // 
            this.tstbUser.AutoSize = false;
            this.tstbUser.Name = "tstbUser";
            this.tstbUser.Size = new System.Drawing.Size(150, 25);
            this.tstbUser.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstbUser_KeyPress);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tstbSelection
            // 
            this.tstbSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tstbSelection.Items.AddRange(new object[] {
            "Admin Domains",
            "All Domains",
            "This Domain Only"});
            this.tstbSelection.Name = "tstbSelection";
            this.tstbSelection.Size = new System.Drawing.Size(100, 25);
            this.tstbSelection.Sorted = true;
            this.tstbSelection.Leave += new System.EventHandler(this.tstbSelection_TextChanged);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbutPlay
            // 
            this.tsbutPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbutPlay.Image = ((System.Drawing.Image)(resources.GetObject("tsbutPlay.Image")));
            this.tsbutPlay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbutPlay.Name = "tsbutPlay";
            this.tsbutPlay.Size = new System.Drawing.Size(23, 22);
            this.tsbutPlay.ToolTipText = "Start Search";
            this.tsbutPlay.Click += new System.EventHandler(this.tsbutPlay_Click);
            // 
            // tsbutStop
            // 
            this.tsbutStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbutStop.Image = ((System.Drawing.Image)(resources.GetObject("tsbutStop.Image")));
            this.tsbutStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbutStop.Name = "tsbutStop";
            this.tsbutStop.Size = new System.Drawing.Size(23, 22);
            this.tsbutStop.ToolTipText = "Stop Searching";
            this.tsbutStop.Click += new System.EventHandler(this.tsbutStop_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(59, 22);
            this.toolStripLabel2.Text = "Num Days:";
            // 
            // tstbNumDays
            // 
            this.tstbNumDays.AutoSize = false;
            this.tstbNumDays.MaxLength = 3;
            this.tstbNumDays.Name = "tstbNumDays";
            this.tstbNumDays.Size = new System.Drawing.Size(25, 25);
            this.tstbNumDays.Leave += new System.EventHandler(this.tstbNumDays_Leave);
            this.tstbNumDays.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstbNumDays_KeyPress);
            this.tstbNumDays.TextChanged += new System.EventHandler(this.tstbNumDays_TextChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbutAnalyseMachines
            // 
            this.tsbutAnalyseMachines.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbutAnalyseMachines.Image = ((System.Drawing.Image)(resources.GetObject("tsbutAnalyseMachines.Image")));
            this.tsbutAnalyseMachines.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbutAnalyseMachines.Name = "tsbutAnalyseMachines";
            this.tsbutAnalyseMachines.Size = new System.Drawing.Size(23, 22);
            this.tsbutAnalyseMachines.Text = "toolStripButton1";
            this.tsbutAnalyseMachines.ToolTipText = "Analyse Machines";
            this.tsbutAnalyseMachines.Click += new System.EventHandler(this.tsbutAnalyseMachines_Click);
            // 
            // tcMain
            // 
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.ImageList = this.ilTabs;
            this.tcMain.Location = new System.Drawing.Point(0, 54);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(557, 407);
            this.tcMain.TabIndex = 2;
            // 
            // ilTabs
            // 
            this.ilTabs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTabs.ImageStream")));
            this.ilTabs.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTabs.Images.SetKeyName(0, "Details");
            this.ilTabs.Images.SetKeyName(1, "Domain");
            this.ilTabs.Images.SetKeyName(2, "Machine");
            this.ilTabs.Images.SetKeyName(3, "Debug");
            // 
            // timGui
            // 
            this.timGui.Interval = 500;
            this.timGui.Tick += new System.EventHandler(this.timGui_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 485);
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.sMain);
            this.Controls.Add(this.mMain);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mMain;
            this.Name = "frmMain";
            this.Text = "AD Lockouts and Bad Passwords";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mMain.ResumeLayout(false);
            this.mMain.PerformLayout();
            this.sMain.ResumeLayout(false);
            this.sMain.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip mMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miMainFileExit;
        private System.Windows.Forms.StatusStrip sMain;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox tstbUser;
        private System.Windows.Forms.ToolStripButton tsbutPlay;
        private System.Windows.Forms.ToolStripButton tsbutStop;
        private System.Windows.Forms.TabControl tcMain;
        protected System.Windows.Forms.ImageList ilTabs;
        private System.Windows.Forms.ToolStripStatusLabel slblWorking;
        private System.Windows.Forms.ToolStripStatusLabel slblStatus;
        private System.Windows.Forms.ToolStripStatusLabel slblNumThreads;
        private System.Windows.Forms.Timer timGui;
        private System.Windows.Forms.ToolStripMenuItem miMainSettings;
        private System.Windows.Forms.ToolStripMenuItem miMainInfoDomains;
        private System.Windows.Forms.ToolStripMenuItem miMainInfoDomainsRefresh;
        private System.Windows.Forms.ToolStripComboBox mcbMainInfoDomainsDomains;
        private System.Windows.Forms.ToolStripMenuItem miMainSettingsAdminCreds;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem donateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miMainHelp;
        private System.Windows.Forms.ToolStripMenuItem miMainHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem miMainHelpDonate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem miMainSettingsSettings;
        private System.Windows.Forms.ToolStripMenuItem miMainSettingsDebugwindow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsbutAnalyseMachines;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripTextBox tstbNumDays;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripComboBox tstbSelection;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    }
}
