namespace ADLockouts
{
    partial class frmSettings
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbDeepAnalyseMachines_OnlyUser = new System.Windows.Forms.CheckBox();
            this.cbDeepAnalyseMachines_QueryEventLogs = new System.Windows.Forms.CheckBox();
            this.cbDontSearchDomainControllers = new System.Windows.Forms.CheckBox();
            this.cbCanDeepAnalyseDomainControllers = new System.Windows.Forms.CheckBox();
            this.cbAllowIPv6Addresses = new System.Windows.Forms.CheckBox();
            this.lblEventLogIDSearch = new System.Windows.Forms.Label();
            this.tbEventLogIDSearch = new System.Windows.Forms.TextBox();
            this.lblEventLogSearchBufferSecs = new System.Windows.Forms.Label();
            this.nudEventLogSearchBufferSecs = new System.Windows.Forms.NumericUpDown();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbDeepAnalyseMachines_OnlyUser
            // 
            this.cbDeepAnalyseMachines_OnlyUser.AutoSize = true;
            this.cbDeepAnalyseMachines_OnlyUser.Location = new System.Drawing.Point(12, 12);
            this.cbDeepAnalyseMachines_OnlyUser.Name = "cbDeepAnalyseMachines_OnlyUser";
            this.cbDeepAnalyseMachines_OnlyUser.TabIndex = 0;
            this.cbDeepAnalyseMachines_OnlyUser.Text = "Only read the searched user's services, tasks and profiles";
            this.cbDeepAnalyseMachines_OnlyUser.UseVisualStyleBackColor = true;
            // 
            // cbDeepAnalyseMachines_QueryEventLogs
            // 
            this.cbDeepAnalyseMachines_QueryEventLogs.AutoSize = true;
            this.cbDeepAnalyseMachines_QueryEventLogs.Location = new System.Drawing.Point(12, 35);
            this.cbDeepAnalyseMachines_QueryEventLogs.Name = "cbDeepAnalyseMachines_QueryEventLogs";
            this.cbDeepAnalyseMachines_QueryEventLogs.TabIndex = 1;
            this.cbDeepAnalyseMachines_QueryEventLogs.Text = "Read the event logs of analysed machines";
            this.cbDeepAnalyseMachines_QueryEventLogs.UseVisualStyleBackColor = true;
            // 
            // cbDontSearchDomainControllers
            // 
            this.cbDontSearchDomainControllers.AutoSize = true;
            this.cbDontSearchDomainControllers.Location = new System.Drawing.Point(12, 58);
            this.cbDontSearchDomainControllers.Name = "cbDontSearchDomainControllers";
            this.cbDontSearchDomainControllers.TabIndex = 2;
            this.cbDontSearchDomainControllers.Text = "Don't analyse domain controllers named by events";
            this.cbDontSearchDomainControllers.UseVisualStyleBackColor = true;
            // 
            // cbCanDeepAnalyseDomainControllers
            // 
            this.cbCanDeepAnalyseDomainControllers.AutoSize = true;
            this.cbCanDeepAnalyseDomainControllers.Location = new System.Drawing.Point(12, 81);
            this.cbCanDeepAnalyseDomainControllers.Name = "cbCanDeepAnalyseDomainControllers";
            this.cbCanDeepAnalyseDomainControllers.TabIndex = 3;
            this.cbCanDeepAnalyseDomainControllers.Text = "Analyse those domain controllers all the same";
            this.cbCanDeepAnalyseDomainControllers.UseVisualStyleBackColor = true;
            // 
            // cbAllowIPv6Addresses
            // 
            this.cbAllowIPv6Addresses.AutoSize = true;
            this.cbAllowIPv6Addresses.Location = new System.Drawing.Point(12, 104);
            this.cbAllowIPv6Addresses.Name = "cbAllowIPv6Addresses";
            this.cbAllowIPv6Addresses.TabIndex = 4;
            this.cbAllowIPv6Addresses.Text = "Allow IPv6 addresses";
            this.cbAllowIPv6Addresses.UseVisualStyleBackColor = true;
            // 
            // lblEventLogIDSearch
            // 
            this.lblEventLogIDSearch.AutoSize = true;
            this.lblEventLogIDSearch.Location = new System.Drawing.Point(12, 133);
            this.lblEventLogIDSearch.Name = "lblEventLogIDSearch";
            this.lblEventLogIDSearch.TabIndex = 5;
            this.lblEventLogIDSearch.Text = "Security event IDs of bad passwords and lockouts:";
            // 
            // tbEventLogIDSearch
            // 
            this.tbEventLogIDSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEventLogIDSearch.Location = new System.Drawing.Point(15, 149);
            this.tbEventLogIDSearch.Name = "tbEventLogIDSearch";
            this.tbEventLogIDSearch.Size = new System.Drawing.Size(337, 20);
            this.tbEventLogIDSearch.TabIndex = 6;
            // 
            // lblEventLogSearchBufferSecs
            // 
            this.lblEventLogSearchBufferSecs.AutoSize = true;
            this.lblEventLogSearchBufferSecs.Location = new System.Drawing.Point(12, 178);
            this.lblEventLogSearchBufferSecs.Name = "lblEventLogSearchBufferSecs";
            this.lblEventLogSearchBufferSecs.TabIndex = 7;
            this.lblEventLogSearchBufferSecs.Text = "Seconds searched either side of a bad password:";
            // 
            // nudEventLogSearchBufferSecs
            // 
            this.nudEventLogSearchBufferSecs.Location = new System.Drawing.Point(15, 194);
            this.nudEventLogSearchBufferSecs.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.nudEventLogSearchBufferSecs.Name = "nudEventLogSearchBufferSecs";
            this.nudEventLogSearchBufferSecs.Size = new System.Drawing.Size(75, 20);
            this.nudEventLogSearchBufferSecs.TabIndex = 8;
            // 
            // butOK
            // 
            this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOK.Location = new System.Drawing.Point(196, 228);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 9;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.Location = new System.Drawing.Point(277, 228);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 10;
            this.butCancel.Text = "Cancel";
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // frmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.butOK;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(364, 263);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.nudEventLogSearchBufferSecs);
            this.Controls.Add(this.lblEventLogSearchBufferSecs);
            this.Controls.Add(this.tbEventLogIDSearch);
            this.Controls.Add(this.lblEventLogIDSearch);
            this.Controls.Add(this.cbAllowIPv6Addresses);
            this.Controls.Add(this.cbCanDeepAnalyseDomainControllers);
            this.Controls.Add(this.cbDontSearchDomainControllers);
            this.Controls.Add(this.cbDeepAnalyseMachines_QueryEventLogs);
            this.Controls.Add(this.cbDeepAnalyseMachines_OnlyUser);
            this.Name = "frmSettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox cbDeepAnalyseMachines_OnlyUser;
        private System.Windows.Forms.CheckBox cbDeepAnalyseMachines_QueryEventLogs;
        private System.Windows.Forms.CheckBox cbDontSearchDomainControllers;
        private System.Windows.Forms.CheckBox cbCanDeepAnalyseDomainControllers;
        private System.Windows.Forms.CheckBox cbAllowIPv6Addresses;
        private System.Windows.Forms.Label lblEventLogIDSearch;
        private System.Windows.Forms.TextBox tbEventLogIDSearch;
        private System.Windows.Forms.Label lblEventLogSearchBufferSecs;
        private System.Windows.Forms.NumericUpDown nudEventLogSearchBufferSecs;
        private System.Windows.Forms.Button butOK;
        private System.Windows.Forms.Button butCancel;
    }
}
