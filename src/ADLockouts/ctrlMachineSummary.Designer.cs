namespace ADLockouts
{
    partial class ctrlMachineSummary
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlMachineSummary));
            this.tvMain = new System.Windows.Forms.TreeView();
            this.ilMachineTreeView = new System.Windows.Forms.ImageList(this.components);
            this.ilToolBars = new System.Windows.Forms.ImageList(this.components);
            this.pBottom = new System.Windows.Forms.Panel();
            this.pBottomDisplay = new System.Windows.Forms.Panel();
            this.tsPanel2 = new System.Windows.Forms.ToolStrip();
            this.tsbutPanel2 = new System.Windows.Forms.ToolStripButton();
            this.pTop = new System.Windows.Forms.Panel();
            this.tsPanel1 = new System.Windows.Forms.ToolStrip();
            this.tsPanelMinimise = new System.Windows.Forms.ToolStripButton();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pBottom.SuspendLayout();
            this.tsPanel2.SuspendLayout();
            this.pTop.SuspendLayout();
            this.tsPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // tvMain
            //
            this.tvMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvMain.FullRowSelect = true;
            this.tvMain.ImageIndex = 0;
            this.tvMain.ImageList = this.ilMachineTreeView;
            this.tvMain.Location = new System.Drawing.Point(26, 3);
            this.tvMain.Name = "tvMain";
            this.tvMain.SelectedImageIndex = 0;
            this.tvMain.ShowNodeToolTips = true;
            this.tvMain.ShowRootLines = false;
            this.tvMain.Size = new System.Drawing.Size(617, 333);
            this.tvMain.TabIndex = 0;
            this.tvMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvMain_AfterSelect);
            //
            // ilMachineTreeView
            //
            this.ilMachineTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilMachineTreeView.ImageStream")));
            this.ilMachineTreeView.TransparentColor = System.Drawing.Color.Transparent;
            this.ilMachineTreeView.Images.SetKeyName(0, "Machine");
            this.ilMachineTreeView.Images.SetKeyName(1, "Services");
            this.ilMachineTreeView.Images.SetKeyName(2, "ServiceDisabled");
            this.ilMachineTreeView.Images.SetKeyName(3, "ServiceEnabled");
            this.ilMachineTreeView.Images.SetKeyName(4, "Users");
            this.ilMachineTreeView.Images.SetKeyName(5, "User");
            this.ilMachineTreeView.Images.SetKeyName(6, "UserRemote");
            this.ilMachineTreeView.Images.SetKeyName(7, "NetworkDrive");
            this.ilMachineTreeView.Images.SetKeyName(8, "SessionLocal");
            this.ilMachineTreeView.Images.SetKeyName(9, "SessionRemote");
            this.ilMachineTreeView.Images.SetKeyName(10, "UserFolder");
            this.ilMachineTreeView.Images.SetKeyName(11, "Info");
            this.ilMachineTreeView.Images.SetKeyName(12, "SID");
            this.ilMachineTreeView.Images.SetKeyName(13, "Tasks");
            this.ilMachineTreeView.Images.SetKeyName(14, "Task");
            this.ilMachineTreeView.Images.SetKeyName(15, "TaskDisabled");
            this.ilMachineTreeView.Images.SetKeyName(16, "EventLogs");
            this.ilMachineTreeView.Images.SetKeyName(17, "EventLogApplication");
            this.ilMachineTreeView.Images.SetKeyName(18, "EventLogSecurity");
            this.ilMachineTreeView.Images.SetKeyName(19, "EventLogSystem");
            this.ilMachineTreeView.Images.SetKeyName(20, "EventEntry");
            this.ilMachineTreeView.Images.SetKeyName(21, "ActiveDirectory");
            this.ilMachineTreeView.Images.SetKeyName(22, "BadPassword");
            this.ilMachineTreeView.Images.SetKeyName(23, "Date");
            this.ilMachineTreeView.Images.SetKeyName(24, "Lockout");
            this.ilMachineTreeView.Images.SetKeyName(25, "Server");
            this.ilMachineTreeView.Images.SetKeyName(26, "ServerError");
            this.ilMachineTreeView.Images.SetKeyName(27, "ServerWithInfo");
            //
            // ilToolBars
            //
            this.ilToolBars.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilToolBars.ImageStream")));
            this.ilToolBars.TransparentColor = System.Drawing.Color.Transparent;
            this.ilToolBars.Images.SetKeyName(0, "HideDownArrow");
            this.ilToolBars.Images.SetKeyName(1, "ShowUpArrow");
            //
            // pBottom
            //
            this.pBottom.Controls.Add(this.pBottomDisplay);
            this.pBottom.Controls.Add(this.tsPanel2);
            this.pBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pBottom.Location = new System.Drawing.Point(0, 339);
            this.pBottom.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.pBottom.Name = "pBottom";
            this.pBottom.Size = new System.Drawing.Size(643, 180);
            this.pBottom.TabIndex = 2;
            this.pBottom.Visible = false;
            //
            // pBottomDisplay
            //
            this.pBottomDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pBottomDisplay.Location = new System.Drawing.Point(26, 0);
            this.pBottomDisplay.Name = "pBottomDisplay";
            this.pBottomDisplay.Size = new System.Drawing.Size(617, 180);
            this.pBottomDisplay.TabIndex = 4;
            //
            // tsPanel2
            //
            this.tsPanel2.AutoSize = false;
            this.tsPanel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.tsPanel2.GripMargin = new System.Windows.Forms.Padding(0);
            this.tsPanel2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsPanel2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbutPanel2});
            this.tsPanel2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.tsPanel2.Location = new System.Drawing.Point(0, 0);
            this.tsPanel2.Name = "tsPanel2";
            this.tsPanel2.Padding = new System.Windows.Forms.Padding(0);
            this.tsPanel2.Size = new System.Drawing.Size(26, 180);
            this.tsPanel2.TabIndex = 3;
            this.tsPanel2.Text = "toolStrip1";
            //
            // tsbutPanel2
            //
            this.tsbutPanel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbutPanel2.Image = ((System.Drawing.Image)(resources.GetObject("tsbutPanel2.Image")));
            this.tsbutPanel2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbutPanel2.Name = "tsbutPanel2";
            this.tsbutPanel2.Size = new System.Drawing.Size(25, 20);
            this.tsbutPanel2.Text = "toolStripButton1";
            this.tsbutPanel2.ToolTipText = "Copy";
            this.tsbutPanel2.Click += new System.EventHandler(this.tsbutPanel2_Click);
            //
            // pTop
            //
            this.pTop.Controls.Add(this.tvMain);
            this.pTop.Controls.Add(this.tsPanel1);
            this.pTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pTop.Location = new System.Drawing.Point(0, 0);
            this.pTop.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.pTop.Name = "pTop";
            this.pTop.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.pTop.Size = new System.Drawing.Size(643, 339);
            this.pTop.TabIndex = 3;
            //
            // tsPanel1
            //
            this.tsPanel1.AutoSize = false;
            this.tsPanel1.CanOverflow = false;
            this.tsPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.tsPanel1.GripMargin = new System.Windows.Forms.Padding(0);
            this.tsPanel1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsPanel1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsPanelMinimise});
            this.tsPanel1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.tsPanel1.Location = new System.Drawing.Point(0, 3);
            this.tsPanel1.Name = "tsPanel1";
            this.tsPanel1.Padding = new System.Windows.Forms.Padding(0);
            this.tsPanel1.ShowItemToolTips = false;
            this.tsPanel1.Size = new System.Drawing.Size(26, 333);
            this.tsPanel1.TabIndex = 2;
            this.tsPanel1.Text = "toolStrip1";
            //
            // tsPanelMinimise
            //
            this.tsPanelMinimise.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsPanelMinimise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsPanelMinimise.DoubleClickEnabled = true;
            this.tsPanelMinimise.Image = ((System.Drawing.Image)(resources.GetObject("tsPanelMinimise.Image")));
            this.tsPanelMinimise.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsPanelMinimise.Name = "tsPanelMinimise";
            this.tsPanelMinimise.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tsPanelMinimise.Size = new System.Drawing.Size(25, 20);
            this.tsPanelMinimise.Text = "toolStripButton1";
            this.tsPanelMinimise.Click += new System.EventHandler(this.toolStripButton1_Click);
            //
            // splitter1
            //
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 336);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(643, 3);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            this.splitter1.Visible = false;
            //
            // ctrlMachineSummary
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pTop);
            this.Controls.Add(this.pBottom);
            this.Name = "ctrlMachineSummary";
            this.Size = new System.Drawing.Size(643, 519);
            this.Load += new System.EventHandler(this.ctrlDomainSummary_Load);
            this.pBottom.ResumeLayout(false);
            this.tsPanel2.ResumeLayout(false);
            this.tsPanel2.PerformLayout();
            this.pTop.ResumeLayout(false);
            this.tsPanel1.ResumeLayout(false);
            this.tsPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ImageList ilMachineTreeView;
        public System.Windows.Forms.TreeView tvMain;
        private System.Windows.Forms.ImageList ilToolBars;
        private System.Windows.Forms.Panel pBottom;
        private System.Windows.Forms.ToolStrip tsPanel2;
        private System.Windows.Forms.Panel pTop;
        private System.Windows.Forms.ToolStrip tsPanel1;
        private System.Windows.Forms.ToolStripButton tsPanelMinimise;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel pBottomDisplay;
        public System.Windows.Forms.ToolStripButton tsbutPanel2;
    }
}
