namespace pelnovel
{
    partial class Log
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxFileMode;
        private System.Windows.Forms.Label labelFileMode;
        private System.Windows.Forms.Label labelEventType;
        private System.Windows.Forms.ComboBox comboBoxEventType;
        private System.Windows.Forms.ComboBox comboBoxLogVisibility;
        private System.Windows.Forms.Label labelLogVisibility;
        private System.Windows.Forms.TextBox textBoxSaveLoad;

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
            this.comboBoxFileMode = new System.Windows.Forms.ComboBox();
            this.labelFileMode = new System.Windows.Forms.Label();
            this.labelEventType = new System.Windows.Forms.Label();
            this.comboBoxEventType = new System.Windows.Forms.ComboBox();
            this.comboBoxLogVisibility = new System.Windows.Forms.ComboBox();
            this.labelLogVisibility = new System.Windows.Forms.Label();
            this.textBoxSaveLoad = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // comboBoxFileMode
            // 
            this.comboBoxFileMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFileMode.FormattingEnabled = true;
            this.comboBoxFileMode.Items.AddRange(new object[] {
            "Follow Tool Culture",
            "Follow TS Culture"});
            this.comboBoxFileMode.Location = new System.Drawing.Point(187, 63);
            this.comboBoxFileMode.Name = "comboBoxLogFormNumericFormat";
            this.comboBoxFileMode.Size = new System.Drawing.Size(126, 21);
            this.comboBoxFileMode.TabIndex = 31;
            this.comboBoxFileMode.SelectedIndexChanged += new System.EventHandler(this.FileModeChanged);
            // 
            // labelFileMode
            // 
            this.labelFileMode.AutoSize = true;
            this.labelFileMode.Location = new System.Drawing.Point(3, 66);
            this.labelFileMode.Name = "label3";
            this.labelFileMode.Size = new System.Drawing.Size(113, 13);
            this.labelFileMode.TabIndex = 30;
            this.labelFileMode.Text = "Log Form Numeric Format";
            // 
            // labelEventType
            // 
            this.labelEventType.AutoSize = true;
            this.labelEventType.Location = new System.Drawing.Point(3, 39);
            this.labelEventType.Name = "label2";
            this.labelEventType.Size = new System.Drawing.Size(120, 13);
            this.labelEventType.TabIndex = 29;
            this.labelEventType.Text = "Log Form Selected Culture";
            // 
            // comboBoxEventType
            // 
            this.comboBoxEventType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEventType.FormattingEnabled = true;
            this.comboBoxEventType.Items.AddRange(new object[] {
            "All",
            pelnovel.Properties.Resources.LogInfoMessage,
            pelnovel.Properties.Resources.LogErrorMessage,
            pelnovel.Properties.Resources.LogWarningMessage});
            this.comboBoxEventType.Location = new System.Drawing.Point(187, 36);
            this.comboBoxEventType.Name = "comboBoxLogFormCultureInfo";
            this.comboBoxEventType.Size = new System.Drawing.Size(126, 21);
            this.comboBoxEventType.TabIndex = 28;
            this.comboBoxEventType.SelectedIndexChanged += new System.EventHandler(this.EventTypeFilterChanged);
            // 
            // comboBoxLogVisibility
            // 
            this.comboBoxLogVisibility.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogVisibility.FormattingEnabled = true;
            this.comboBoxLogVisibility.Items.AddRange(new object[] {
            "Follow TS Culture",
            "Follow Tool Culture"});
            this.comboBoxLogVisibility.Location = new System.Drawing.Point(187, 9);
            this.comboBoxLogVisibility.Name = "comboBoxLogFormFile";
            this.comboBoxLogVisibility.Size = new System.Drawing.Size(126, 21);
            this.comboBoxLogVisibility.TabIndex = 27;
            this.comboBoxLogVisibility.SelectedIndexChanged += new System.EventHandler(this.LogVisibilityChanged);
            // 
            // labelLogVisibility
            // 
            this.labelLogVisibility.AutoSize = true;
            this.labelLogVisibility.Location = new System.Drawing.Point(3, 12);
            this.labelLogVisibility.Name = "label1";
            this.labelLogVisibility.Size = new System.Drawing.Size(76, 13);
            this.labelLogVisibility.TabIndex = 26;
            this.labelLogVisibility.Text = "Log Form Numeric and Culture Format";
            // 
            // textBoxSaveLoad
            // 
            this.textBoxSaveLoad.Location = new System.Drawing.Point(126, 88);
            this.textBoxSaveLoad.Name = "textBoxSaveLoad";
            this.textBoxSaveLoad.Size = new System.Drawing.Size(51, 20);
            this.textBoxSaveLoad.TabIndex = 32;
            this.textBoxSaveLoad.Visible = false;
            this.textBoxSaveLoad.TextChanged += new System.EventHandler(this.SaveLoadChanged);
            // 
            // Log
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxSaveLoad);
            this.Controls.Add(this.comboBoxFileMode);
            this.Controls.Add(this.labelFileMode);
            this.Controls.Add(this.labelEventType);
            this.Controls.Add(this.comboBoxEventType);
            this.Controls.Add(this.comboBoxLogVisibility);
            this.Controls.Add(this.labelLogVisibility);
            this.MaximumSize = new System.Drawing.Size(320, 93);
            this.MinimumSize = new System.Drawing.Size(320, 93);
            this.Name = "Log";
            this.Size = new System.Drawing.Size(320, 93);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
