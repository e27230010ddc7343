namespace ADLockouts
{
    partial class pctrlEvent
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
            this.tbEvent = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // tbEvent
            // 
            this.tbEvent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbEvent.Font = new System.Drawing.Font("Courier New", 9F);
            this.tbEvent.Location = new System.Drawing.Point(0, 0);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.ReadOnly = true;
            this.tbEvent.Size = new System.Drawing.Size(617, 180);
            this.tbEvent.TabIndex = 0;
            this.tbEvent.Text = "";
            this.tbEvent.WordWrap = false;
            // 
            // pctrlEvent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(617, 180);
            this.Controls.Add(this.tbEvent);
            this.Name = "pctrlEvent";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.RichTextBox tbEvent;
    }
}
