namespace ADLockouts
{
    partial class pctrlService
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
            this.lblNameCaption = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblDisplayNameCaption = new System.Windows.Forms.Label();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.lblDescriptionCaption = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblPathCaption = new System.Windows.Forms.Label();
            this.lblPath = new System.Windows.Forms.Label();
            this.lblUsernameCaption = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblStartmodeCaption = new System.Windows.Forms.Label();
            this.lblStartmode = new System.Windows.Forms.Label();
            this.lblStateCaption = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.lblProcessIDCaption = new System.Windows.Forms.Label();
            this.lblProcessID = new System.Windows.Forms.Label();
            this.lblServiceTypeCaption = new System.Windows.Forms.Label();
            this.lblServiceType = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblNameCaption
            // 
            this.lblNameCaption.AutoSize = true;
            this.lblNameCaption.Location = new System.Drawing.Point(3, 3);
            this.lblNameCaption.Name = "lblNameCaption";
            this.lblNameCaption.TabIndex = 0;
            this.lblNameCaption.Text = "Name:";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(90, 3);
            this.lblName.Name = "lblName";
            this.lblName.TabIndex = 1;
            this.lblName.Text = "-";
            // 
            // lblDisplayNameCaption
            // 
            this.lblDisplayNameCaption.AutoSize = true;
            this.lblDisplayNameCaption.Location = new System.Drawing.Point(3, 22);
            this.lblDisplayNameCaption.Name = "lblDisplayNameCaption";
            this.lblDisplayNameCaption.TabIndex = 2;
            this.lblDisplayNameCaption.Text = "Display name:";
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.AutoSize = true;
            this.lblDisplayName.Location = new System.Drawing.Point(90, 22);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.TabIndex = 3;
            this.lblDisplayName.Text = "-";
            // 
            // lblDescriptionCaption
            // 
            this.lblDescriptionCaption.AutoSize = true;
            this.lblDescriptionCaption.Location = new System.Drawing.Point(3, 41);
            this.lblDescriptionCaption.Name = "lblDescriptionCaption";
            this.lblDescriptionCaption.TabIndex = 4;
            this.lblDescriptionCaption.Text = "Description:";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(90, 41);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.TabIndex = 5;
            this.lblDescription.Text = "-";
            // 
            // lblPathCaption
            // 
            this.lblPathCaption.AutoSize = true;
            this.lblPathCaption.Location = new System.Drawing.Point(3, 60);
            this.lblPathCaption.Name = "lblPathCaption";
            this.lblPathCaption.TabIndex = 6;
            this.lblPathCaption.Text = "Path:";
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new System.Drawing.Point(90, 60);
            this.lblPath.Name = "lblPath";
            this.lblPath.TabIndex = 7;
            this.lblPath.Text = "-";
            // 
            // lblUsernameCaption
            // 
            this.lblUsernameCaption.AutoSize = true;
            this.lblUsernameCaption.Location = new System.Drawing.Point(3, 79);
            this.lblUsernameCaption.Name = "lblUsernameCaption";
            this.lblUsernameCaption.TabIndex = 8;
            this.lblUsernameCaption.Text = "Runs as:";
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(90, 79);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.TabIndex = 9;
            this.lblUsername.Text = "-";
            // 
            // lblStartmodeCaption
            // 
            this.lblStartmodeCaption.AutoSize = true;
            this.lblStartmodeCaption.Location = new System.Drawing.Point(3, 98);
            this.lblStartmodeCaption.Name = "lblStartmodeCaption";
            this.lblStartmodeCaption.TabIndex = 10;
            this.lblStartmodeCaption.Text = "Start mode:";
            // 
            // lblStartmode
            // 
            this.lblStartmode.AutoSize = true;
            this.lblStartmode.Location = new System.Drawing.Point(90, 98);
            this.lblStartmode.Name = "lblStartmode";
            this.lblStartmode.TabIndex = 11;
            this.lblStartmode.Text = "-";
            // 
            // lblStateCaption
            // 
            this.lblStateCaption.AutoSize = true;
            this.lblStateCaption.Location = new System.Drawing.Point(3, 117);
            this.lblStateCaption.Name = "lblStateCaption";
            this.lblStateCaption.TabIndex = 12;
            this.lblStateCaption.Text = "State:";
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Location = new System.Drawing.Point(90, 117);
            this.lblState.Name = "lblState";
            this.lblState.TabIndex = 13;
            this.lblState.Text = "-";
            // 
            // lblProcessIDCaption
            // 
            this.lblProcessIDCaption.AutoSize = true;
            this.lblProcessIDCaption.Location = new System.Drawing.Point(3, 136);
            this.lblProcessIDCaption.Name = "lblProcessIDCaption";
            this.lblProcessIDCaption.TabIndex = 14;
            this.lblProcessIDCaption.Text = "Process ID:";
            // 
            // lblProcessID
            // 
            this.lblProcessID.AutoSize = true;
            this.lblProcessID.Location = new System.Drawing.Point(90, 136);
            this.lblProcessID.Name = "lblProcessID";
            this.lblProcessID.TabIndex = 15;
            this.lblProcessID.Text = "-";
            // 
            // lblServiceTypeCaption
            // 
            this.lblServiceTypeCaption.AutoSize = true;
            this.lblServiceTypeCaption.Location = new System.Drawing.Point(3, 155);
            this.lblServiceTypeCaption.Name = "lblServiceTypeCaption";
            this.lblServiceTypeCaption.TabIndex = 16;
            this.lblServiceTypeCaption.Text = "Service type:";
            // 
            // lblServiceType
            // 
            this.lblServiceType.AutoSize = true;
            this.lblServiceType.Location = new System.Drawing.Point(90, 155);
            this.lblServiceType.Name = "lblServiceType";
            this.lblServiceType.TabIndex = 17;
            this.lblServiceType.Text = "-";
            // 
            // pctrlService
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(617, 180);
            this.Controls.Add(this.lblServiceType);
            this.Controls.Add(this.lblServiceTypeCaption);
            this.Controls.Add(this.lblProcessID);
            this.Controls.Add(this.lblProcessIDCaption);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblStateCaption);
            this.Controls.Add(this.lblStartmode);
            this.Controls.Add(this.lblStartmodeCaption);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.lblUsernameCaption);
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.lblPathCaption);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblDescriptionCaption);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.lblDisplayNameCaption);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblNameCaption);
            this.Name = "pctrlService";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblNameCaption;
        public System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblDisplayNameCaption;
        public System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.Label lblDescriptionCaption;
        public System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblPathCaption;
        public System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.Label lblUsernameCaption;
        public System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblStartmodeCaption;
        public System.Windows.Forms.Label lblStartmode;
        private System.Windows.Forms.Label lblStateCaption;
        public System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label lblProcessIDCaption;
        public System.Windows.Forms.Label lblProcessID;
        private System.Windows.Forms.Label lblServiceTypeCaption;
        public System.Windows.Forms.Label lblServiceType;
    }
}
