/*
 * Fixed-size notice window with a message label, an email label, an OK button and a checkbox, kept
 * on top of other windows. The caller sets MessageText, EmailText and TypeOfWarning, shows the
 * dialog and, after it closes, reads CheckShow; OK closes it with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace pelnovel
{
    public class MessageBoxDialog : Form
    {
        // ----------------------------------INITIALIZE PROPERTIES AND VARIABLES-------------------------------------------------

        private string exportLocation;
        private CSLocalization localization;
        /// <summary>
        /// Each pair is passed in order as the two arguments of CSLocalization.GetText to produce
        /// the button and checkbox captions.
        /// </summary>
        private string[] okButtonText = { StringResolver.GetString(130023), StringResolver.GetString(130031) };
        private string[] showCheckBoxText = { StringResolver.GetString(130002), StringResolver.GetString(129998) };

        public MessageBoxDialog()
        {
            InitializeComponent();
            InitializeProperties();

            localization = new CSLocalization("");
            //---set startup properties
            ok_button.Text = localization.GetText(okButtonText[0], okButtonText[1]);
            showCheckBox.Text = localization.GetText(showCheckBoxText[0], showCheckBoxText[1]);
            this.TopMost = true;
        }

        //--------------------------------------BUTTON OK---------------------------------------------
        void Ok_buttonClick(object sender, EventArgs e)
        {
            // Close form
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // DialogResult is set before Close so that ShowDialog returns OK to the caller.
            this.Close();
        }

        //---------------------------------PROPERTIES----------------------------------------------------
        public string EmailText
        {
            get { return email_label.Text; }
            set { email_label.Text = value; }
        }
        public string MessageText
        {
            get { return error_label.Text; }
            set { error_label.Text = value; }
        }
        /// <summary>
        /// The label is hidden by default, so setting its text alone does not make it visible.
        /// </summary>
        public string TypeOfWarning
        {
            get { return buildInWarning.Text; }
            set { buildInWarning.Text = value; }
        }
        /// <summary>
        /// Read-only; it reflects the checkbox state, which the user can still change until the
        /// dialog closes.
        /// </summary>
        public bool CheckShow
        {
            get { return showCheckBox.Checked; }
        }

        public void InitializeProperties()
        {
            this.exportLocation = String.Empty;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ok_button = new System.Windows.Forms.Button();
            this.error_label = new System.Windows.Forms.Label();
            this.showCheckBox = new System.Windows.Forms.CheckBox();
            this.buildInWarning = new System.Windows.Forms.Label();
            this.email_label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ok_button
            // 
            this.ok_button.Location = new System.Drawing.Point(12, 113);
            this.ok_button.Name = StringResolver.GetString(129952);
            this.ok_button.Size = new System.Drawing.Size(90, 26);
            this.ok_button.TabIndex = 2;
            this.ok_button.UseVisualStyleBackColor = true;
            this.ok_button.Click += new System.EventHandler(this.Ok_buttonClick);
            // 
            // error_label
            // 
            this.error_label.AutoSize = true;
            this.error_label.Location = new System.Drawing.Point(12, 25);
            this.error_label.Name = StringResolver.GetString(129938);
            this.error_label.Size = new System.Drawing.Size(0, 13);
            this.error_label.TabIndex = 4;
            // 
            // showCheckBox
            // 
            this.showCheckBox.AutoSize = true;
            this.showCheckBox.Location = new System.Drawing.Point(12, 90);
            this.showCheckBox.Name = StringResolver.GetString(129950);
            this.showCheckBox.Size = new System.Drawing.Size(15, 14);
            this.showCheckBox.TabIndex = 5;
            this.showCheckBox.UseVisualStyleBackColor = true;
            // 
            // buildInWarning
            // 
            this.buildInWarning.AutoSize = true;
            this.buildInWarning.Location = new System.Drawing.Point(108, 120);
            this.buildInWarning.Name = StringResolver.GetString(129924);
            this.buildInWarning.Size = new System.Drawing.Size(82, 13);
            this.buildInWarning.TabIndex = 6;
            this.buildInWarning.Text = StringResolver.GetString(129910);
            this.buildInWarning.Visible = false;
            // 
            // email_label
            // 
            this.email_label.AutoSize = true;
            this.email_label.Location = new System.Drawing.Point(12, 48);
            this.email_label.Name = StringResolver.GetString(129888);
            this.email_label.Size = new System.Drawing.Size(0, 13);
            this.email_label.TabIndex = 7;
            // 
            // MessageBoxDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(417, 145);
            this.Controls.Add(this.email_label);
            this.Controls.Add(this.buildInWarning);
            this.Controls.Add(this.showCheckBox);
            this.Controls.Add(this.error_label);
            this.Controls.Add(this.ok_button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = StringResolver.GetString(129902);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button ok_button;
        private System.Windows.Forms.Label error_label;
        private System.Windows.Forms.CheckBox showCheckBox;
        private System.Windows.Forms.Label buildInWarning;
        private System.Windows.Forms.Label email_label;
    }
}
