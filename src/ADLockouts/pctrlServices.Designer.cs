namespace ADLockouts
{
    partial class pctrlServices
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
            this.lblServicesCaption = new System.Windows.Forms.Label();
            this.lblNumberOfServices = new System.Windows.Forms.Label();
            this.lvList = new System.Windows.Forms.ListView();
            this.chListUser = new System.Windows.Forms.ColumnHeader();
            this.chListService = new System.Windows.Forms.ColumnHeader();
            this.chListState = new System.Windows.Forms.ColumnHeader();
            this.chListStartMode = new System.Windows.Forms.ColumnHeader();
            this.chListPath = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblServicesCaption
            // 
            this.lblServicesCaption.AutoSize = true;
            this.lblServicesCaption.Location = new System.Drawing.Point(3, 3);
            this.lblServicesCaption.Name = "lblServicesCaption";
            this.lblServicesCaption.TabIndex = 0;
            this.lblServicesCaption.Text = "Number of services:";
            // 
            // lblNumberOfServices
            // 
            this.lblNumberOfServices.AutoSize = true;
            this.lblNumberOfServices.Location = new System.Drawing.Point(110, 3);
            this.lblNumberOfServices.Name = "lblNumberOfServices";
            this.lblNumberOfServices.TabIndex = 1;
            this.lblNumberOfServices.Text = "-";
            // 
            // lvList
            // 
            this.lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chListUser,
            this.chListService,
            this.chListState,
            this.chListStartMode,
            this.chListPath});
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
            // chListService
            // 
            this.chListService.Text = "Service";
            // 
            // chListState
            // 
            this.chListState.Text = "State";
            // 
            // chListStartMode
            // 
            this.chListStartMode.Text = "Start Mode";
            // 
            // chListPath
            // 
            this.chListPath.Text = "Path";
            // 
            // pctrlServices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(617, 180);
            this.Controls.Add(this.lvList);
            this.Controls.Add(this.lblNumberOfServices);
            this.Controls.Add(this.lblServicesCaption);
            this.Name = "pctrlServices";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblServicesCaption;
        public System.Windows.Forms.Label lblNumberOfServices;
        public System.Windows.Forms.ListView lvList;
        private System.Windows.Forms.ColumnHeader chListUser;
        private System.Windows.Forms.ColumnHeader chListService;
        private System.Windows.Forms.ColumnHeader chListState;
        private System.Windows.Forms.ColumnHeader chListStartMode;
        private System.Windows.Forms.ColumnHeader chListPath;
    }
}
