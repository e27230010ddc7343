namespace ADLockouts
{
    partial class pctrlTasks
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
            this.lblTasksCaption = new System.Windows.Forms.Label();
            this.lblNumberOfTasks = new System.Windows.Forms.Label();
            this.lvList = new System.Windows.Forms.ListView();
            this.chListUser = new System.Windows.Forms.ColumnHeader();
            this.chListName = new System.Windows.Forms.ColumnHeader();
            this.chListLastRun = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblTasksCaption
            // 
            this.lblTasksCaption.AutoSize = true;
            this.lblTasksCaption.Location = new System.Drawing.Point(3, 3);
            this.lblTasksCaption.Name = "lblTasksCaption";
            this.lblTasksCaption.TabIndex = 0;
            this.lblTasksCaption.Text = "Number of tasks:";
            // 
            // lblNumberOfTasks
            // 
            this.lblNumberOfTasks.AutoSize = true;
            this.lblNumberOfTasks.Location = new System.Drawing.Point(110, 3);
            this.lblNumberOfTasks.Name = "lblNumberOfTasks";
            this.lblNumberOfTasks.TabIndex = 1;
            this.lblNumberOfTasks.Text = "-";
            // 
            // lvList
            // 
            this.lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chListUser,
            this.chListName,
            this.chListLastRun});
            this.lvList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvList.FullRowSelect = true;
            this.lvList.HideSelection = false;
            this.lvList.Location = new System.Drawing.Point(3, 20);
            this.lvList.Name = "lvList";
            this.lvList.Size = new System.Drawing.Size(611, 157);
            this.lvList.TabIndex = 2;
            this.lvList.UseCompatibleStateImageBehavior = false;
            this.lvList.View = System.Windows.Forms.View.Details;
            // 
            // chListUser
            // 
            this.chListUser.Text = "User";
            // 
            // chListName
            // 
            this.chListName.Text = "Name";
            // 
            // chListLastRun
            // 
            this.chListLastRun.Text = "Last Run";
            // 
            // pctrlTasks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(617, 180);
            this.Controls.Add(this.lvList);
            this.Controls.Add(this.lblNumberOfTasks);
            this.Controls.Add(this.lblTasksCaption);
            this.Name = "pctrlTasks";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTasksCaption;
        public System.Windows.Forms.Label lblNumberOfTasks;
        public System.Windows.Forms.ListView lvList;
        private System.Windows.Forms.ColumnHeader chListUser;
        private System.Windows.Forms.ColumnHeader chListName;
        private System.Windows.Forms.ColumnHeader chListLastRun;
    }
}
