namespace ADLockouts
{
    partial class pctrlEvents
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
            this.lblEventsCaption = new System.Windows.Forms.Label();
            this.lblNumberOfEvents = new System.Windows.Forms.Label();
            this.lvList = new System.Windows.Forms.ListView();
            this.chListTime = new System.Windows.Forms.ColumnHeader();
            this.chListCode = new System.Windows.Forms.ColumnHeader();
            this.chListMessage = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblEventsCaption
            // 
            this.lblEventsCaption.AutoSize = true;
            this.lblEventsCaption.Location = new System.Drawing.Point(3, 3);
            this.lblEventsCaption.Name = "lblEventsCaption";
            this.lblEventsCaption.TabIndex = 0;
            this.lblEventsCaption.Text = "Number of events:";
            // 
            // lblNumberOfEvents
            // 
            this.lblNumberOfEvents.AutoSize = true;
            this.lblNumberOfEvents.Location = new System.Drawing.Point(110, 3);
            this.lblNumberOfEvents.Name = "lblNumberOfEvents";
            this.lblNumberOfEvents.TabIndex = 1;
            this.lblNumberOfEvents.Text = "-";
            // 
            // lvList
            // 
            this.lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chListTime,
            this.chListCode,
            this.chListMessage});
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
            // chListTime
            // 
            this.chListTime.Text = "Time";
            // 
            // chListCode
            // 
            this.chListCode.Text = "Code";
            // 
            // chListMessage
            // 
            this.chListMessage.Text = "Message";
            // 
            // pctrlEvents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(617, 180);
            this.Controls.Add(this.lvList);
            this.Controls.Add(this.lblNumberOfEvents);
            this.Controls.Add(this.lblEventsCaption);
            this.Name = "pctrlEvents";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblEventsCaption;
        public System.Windows.Forms.Label lblNumberOfEvents;
        public System.Windows.Forms.ListView lvList;
        private System.Windows.Forms.ColumnHeader chListTime;
        private System.Windows.Forms.ColumnHeader chListCode;
        private System.Windows.Forms.ColumnHeader chListMessage;
    }
}
