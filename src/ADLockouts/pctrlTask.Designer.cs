namespace ADLockouts
{
    partial class pctrlTask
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
            this.lblDisplayNameCaption = new System.Windows.Forms.Label();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.lblUsernameCaption = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblStateCaption = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.lblLastRunCaption = new System.Windows.Forms.Label();
            this.lblLastRun = new System.Windows.Forms.Label();
            this.lvTriggers = new System.Windows.Forms.ListView();
            this.chTriggersType = new System.Windows.Forms.ColumnHeader();
            this.chTriggersRepetition = new System.Windows.Forms.ColumnHeader();
            this.chTriggersEnabled = new System.Windows.Forms.ColumnHeader();
            this.lvActions = new System.Windows.Forms.ListView();
            this.chActionsType = new System.Windows.Forms.ColumnHeader();
            this.chActionsAction = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblDisplayNameCaption
            // 
            this.lblDisplayNameCaption.AutoSize = true;
            this.lblDisplayNameCaption.Location = new System.Drawing.Point(3, 3);
            this.lblDisplayNameCaption.Name = "lblDisplayNameCaption";
            this.lblDisplayNameCaption.TabIndex = 0;
            this.lblDisplayNameCaption.Text = "Name:";
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.AutoSize = true;
            this.lblDisplayName.Location = new System.Drawing.Point(90, 3);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.TabIndex = 1;
            this.lblDisplayName.Text = "-";
            // 
            // lblUsernameCaption
            // 
            this.lblUsernameCaption.AutoSize = true;
            this.lblUsernameCaption.Location = new System.Drawing.Point(3, 22);
            this.lblUsernameCaption.Name = "lblUsernameCaption";
            this.lblUsernameCaption.TabIndex = 2;
            this.lblUsernameCaption.Text = "Runs as:";
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(90, 22);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.TabIndex = 3;
            this.lblUsername.Text = "-";
            // 
            // lblStateCaption
            // 
            this.lblStateCaption.AutoSize = true;
            this.lblStateCaption.Location = new System.Drawing.Point(3, 41);
            this.lblStateCaption.Name = "lblStateCaption";
            this.lblStateCaption.TabIndex = 4;
            this.lblStateCaption.Text = "State:";
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Location = new System.Drawing.Point(90, 41);
            this.lblState.Name = "lblState";
            this.lblState.TabIndex = 5;
            this.lblState.Text = "-";
            // 
            // lblLastRunCaption
            // 
            this.lblLastRunCaption.AutoSize = true;
            this.lblLastRunCaption.Location = new System.Drawing.Point(3, 60);
            this.lblLastRunCaption.Name = "lblLastRunCaption";
            this.lblLastRunCaption.TabIndex = 6;
            this.lblLastRunCaption.Text = "Last run:";
            // 
            // lblLastRun
            // 
            this.lblLastRun.AutoSize = true;
            this.lblLastRun.Location = new System.Drawing.Point(90, 60);
            this.lblLastRun.Name = "lblLastRun";
            this.lblLastRun.TabIndex = 7;
            this.lblLastRun.Text = "-";
            // 
            // lvTriggers
            // 
            this.lvTriggers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTriggersType,
            this.chTriggersRepetition,
            this.chTriggersEnabled});
            this.lvTriggers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lvTriggers.FullRowSelect = true;
            this.lvTriggers.HideSelection = false;
            this.lvTriggers.Location = new System.Drawing.Point(3, 82);
            this.lvTriggers.Name = "lvTriggers";
            this.lvTriggers.Size = new System.Drawing.Size(300, 95);
            this.lvTriggers.TabIndex = 8;
            this.lvTriggers.UseCompatibleStateImageBehavior = false;
            this.lvTriggers.View = System.Windows.Forms.View.Details;
            // 
            // chTriggersType
            // 
            this.chTriggersType.Text = "Type";
            // 
            // chTriggersRepetition
            // 
            this.chTriggersRepetition.Text = "Repetition";
            // 
            // chTriggersEnabled
            // 
            this.chTriggersEnabled.Text = "Enabled";
            // 
            // lvActions
            // 
            this.lvActions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chActionsType,
            this.chActionsAction});
            this.lvActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvActions.FullRowSelect = true;
            this.lvActions.HideSelection = false;
            this.lvActions.Location = new System.Drawing.Point(309, 82);
            this.lvActions.Name = "lvActions";
            this.lvActions.Size = new System.Drawing.Size(305, 95);
            this.lvActions.TabIndex = 9;
            this.lvActions.UseCompatibleStateImageBehavior = false;
            this.lvActions.View = System.Windows.Forms.View.Details;
            // 
            // chActionsType
            // 
            this.chActionsType.Text = "Type";
            // 
            // chActionsAction
            // 
            this.chActionsAction.Text = "Action";
            // 
            // pctrlTask
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(617, 180);
            this.Controls.Add(this.lvActions);
            this.Controls.Add(this.lvTriggers);
            this.Controls.Add(this.lblLastRun);
            this.Controls.Add(this.lblLastRunCaption);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblStateCaption);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.lblUsernameCaption);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.lblDisplayNameCaption);
            this.Name = "pctrlTask";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblDisplayNameCaption;
        public System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.Label lblUsernameCaption;
        public System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblStateCaption;
        public System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label lblLastRunCaption;
        public System.Windows.Forms.Label lblLastRun;
        public System.Windows.Forms.ListView lvTriggers;
        private System.Windows.Forms.ColumnHeader chTriggersType;
        private System.Windows.Forms.ColumnHeader chTriggersRepetition;
        private System.Windows.Forms.ColumnHeader chTriggersEnabled;
        public System.Windows.Forms.ListView lvActions;
        private System.Windows.Forms.ColumnHeader chActionsType;
        private System.Windows.Forms.ColumnHeader chActionsAction;
    }
}
