namespace ADLockouts
{
    partial class ctrlUserSummary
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
            this.tbSummary = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // tbSummary
            // 
            this.tbSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbSummary.Font = new System.Drawing.Font("Courier New", 9F);
            this.tbSummary.Location = new System.Drawing.Point(0, 0);
            this.tbSummary.Name = "tbSummary";
            this.tbSummary.ReadOnly = true;
            this.tbSummary.Size = new System.Drawing.Size(549, 381);
            this.tbSummary.TabIndex = 0;
            this.tbSummary.Text = "";
            this.tbSummary.WordWrap = false;
            // 
            // ctrlUserSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(549, 381);
            this.Controls.Add(this.tbSummary);
            this.Name = "ctrlUserSummary";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.RichTextBox tbSummary;
    }
}
