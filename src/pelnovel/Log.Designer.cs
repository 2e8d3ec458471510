namespace pelnovel
{
    partial class Log
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxLogFormNumericFormat;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxLogFormCultureInfo;
        private System.Windows.Forms.ComboBox comboBoxLogFormFile;
        private System.Windows.Forms.Label label1;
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
            this.comboBoxLogFormNumericFormat = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxLogFormCultureInfo = new System.Windows.Forms.ComboBox();
            this.comboBoxLogFormFile = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSaveLoad = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // comboBoxLogFormNumericFormat
            // 
            this.comboBoxLogFormNumericFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogFormNumericFormat.FormattingEnabled = true;
            this.comboBoxLogFormNumericFormat.Items.AddRange(new object[] {
            "Follow Tool Culture",
            "Follow TS Culture"});
            this.comboBoxLogFormNumericFormat.Location = new System.Drawing.Point(187, 63);
            this.comboBoxLogFormNumericFormat.Name = "comboBoxLogFormNumericFormat";
            this.comboBoxLogFormNumericFormat.Size = new System.Drawing.Size(126, 21);
            this.comboBoxLogFormNumericFormat.TabIndex = 31;
            this.comboBoxLogFormNumericFormat.SelectedIndexChanged += new System.EventHandler(this.FileModeChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Log Form Numeric Format";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 13);
            this.label2.TabIndex = 29;
            this.label2.Text = "Log Form Selected Culture";
            // 
            // comboBoxLogFormCultureInfo
            // 
            this.comboBoxLogFormCultureInfo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogFormCultureInfo.FormattingEnabled = true;
            this.comboBoxLogFormCultureInfo.Items.AddRange(new object[] {
            "All",
            pelnovel.Properties.Resources.LogInfoMessage,
            pelnovel.Properties.Resources.LogErrorMessage,
            pelnovel.Properties.Resources.LogWarningMessage});
            this.comboBoxLogFormCultureInfo.Location = new System.Drawing.Point(187, 36);
            this.comboBoxLogFormCultureInfo.Name = "comboBoxLogFormCultureInfo";
            this.comboBoxLogFormCultureInfo.Size = new System.Drawing.Size(126, 21);
            this.comboBoxLogFormCultureInfo.TabIndex = 28;
            this.comboBoxLogFormCultureInfo.SelectedIndexChanged += new System.EventHandler(this.EventTypeFilterChanged);
            // 
            // comboBoxLogFormFile
            // 
            this.comboBoxLogFormFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogFormFile.FormattingEnabled = true;
            this.comboBoxLogFormFile.Items.AddRange(new object[] {
            "Follow TS Culture",
            "Follow Tool Culture"});
            this.comboBoxLogFormFile.Location = new System.Drawing.Point(187, 9);
            this.comboBoxLogFormFile.Name = "comboBoxLogFormFile";
            this.comboBoxLogFormFile.Size = new System.Drawing.Size(126, 21);
            this.comboBoxLogFormFile.TabIndex = 27;
            this.comboBoxLogFormFile.SelectedIndexChanged += new System.EventHandler(this.LogVisibilityChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 26;
            this.label1.Text = "Log Form Numeric and Culture Format";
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
            this.Controls.Add(this.comboBoxLogFormNumericFormat);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxLogFormCultureInfo);
            this.Controls.Add(this.comboBoxLogFormFile);
            this.Controls.Add(this.label1);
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
