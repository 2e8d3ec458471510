/*
 * Shows a fixed-size, topmost WinForms license dialog that displays a code derived from the volume
 * serial number of the drive the application starts from, and collects a pasted key. The
 * constructor builds the controls, runs each two-entry text array through the localization object
 * and copies the results onto the controls. The Load event then reads the volume serial through
 * the Win32 GetVolumeInformation call and fills both the read-only code box and the request text.
 * The request button opens a mailto link carrying that text, and OK stores the pasted key, exposed
 * through SerialNumber, and closes with DialogResult.OK.
 */
namespace pelnovel
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// License dialog for .NET plugins. 
    /// </summary>
    public class SerialNumberDialog : Form
    {
        #region Fields

        /// <summary>
        /// Caption of the serial number dialog.
        /// </summary>
        public const string SerialNumberDialogFormName = "CS Serial Number 1.4";

        /// <summary>
        /// Used only by Localize to pick the text for each m_who array.
        /// </summary>
        private CSLocalization m_localization;
        /// <summary>
        /// Filled on Load by GetHDDSerialNumber and sent as the mail subject, so it stays empty if
        /// the request button runs before Load.
        /// </summary>
        private string m_sernumSecret;
        /// <summary>
        /// Holds the key copied from licenkey when OK is clicked; it stays empty if the dialog is
        /// closed any other way.
        /// </summary>
        private string m_translatedSerialNumber;

        // data location for dialog text
        private string[] m_whoCopyright = new string[] { "2016 PeldaFen ApS DK", "2016 PeldaFen ApS DK" };
        /// <summary>
        /// Each m_who array holds two entries: Localize overwrites index 0 with the localized
        /// result and passes index 1 along, and the rest of the class reads only index 0.
        /// </summary>
        private string[] m_whoGetSerial = new string[] { "Get Serial", "Hent nr" };
        private string[] m_whoHDSerial = new string[] { "PC hardware serial number", "PCs hardware serienummer" };
        private string[] m_whoMail1 = new string[] { "Mail: cskode@peldafen.dk", "Mail: cskode@peldafen.dk" };
        private string[] m_whoMailAddress = new string[] { "license@vendor.example", "license@vendor.example" };
        private string[] m_whoMailSubject = new string[] { "Serial request", "Serial request" };
        private string[] m_whoRegCompany = new string[] { "Registed for:", "Registreret for:" };
        private string[] m_whoRegPerson = new string[] { "Name:", "Navn:" };
        /// <summary>
        /// Replaces the hardware label when the same code is built into m_sernumSecret.
        /// </summary>
        private string[] m_whoSecretPrefix = new string[] { "Serial", "Serial" };
        private string[] m_whoText1 = new string[] { "For updated versions visit", "For opdateret version se" };
        private string[] m_whoTitle = new string[] { "Licence", "Licens" };
        // localisation data

        private string[] m_whoUnlock = new string[] { "Paste the key in the field below\n\r", "Indsaet nøglen i feltet nedenfor\n\r" };
        private string[] m_whoWWW1 = new string[] { "www.peldafen.dk", "www.peldafen.dk" };

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private Button goToWebButton;
        private TextBox licenkey;
        private Label licenselabel;
        private Label labelCopyright;
        private Label labelRegisteredUser;
        private PictureBox pictureBox;
        private Button serialOKButton;
        private TableLayoutPanel tableLayout;
        private Panel panel2;
        private Panel panelExit;
        private Label nameLabel;

        // HDD serial number in decimal format
        private TextBox TextBox_HDSerial;
        
        #endregion
        
        #region Public property

        /// <summary>
        /// Retreive serialnumber entered in dialog.
        /// </summary>
        public string SerialNumber
        {
            // Returns the text pasted into licenkey at the moment OK was clicked, or the empty
            // string set in the constructor.
            get
            {
                return m_translatedSerialNumber;
            }
        }
        
        #endregion
        
        #region Public constructors

        /// <summary>
        /// Dialog to handle serial numbers.
        /// </summary>
        public SerialNumberDialog()
        {
            // Must run first, because every later line writes to controls that only exist after
            // this call.
            this.InitializeComponent();

            // Overrides the designer title with the same text as SerialNumberDialogFormName.
            this.Text = "CS Serial Number 1.4";

            this.m_localization = new CSLocalization(string.Empty);

            this.TopMost = true;

            // Starts as empty rather than null, so callers reading SerialNumber after a cancel get
            // an empty string.
            this.m_translatedSerialNumber = string.Empty;

            this.m_sernumSecret = string.Empty;

            // localize all strings  -------------------------------------
            this.Localize(this.m_whoRegPerson);
            this.Localize(this.m_whoRegCompany);
            this.Localize(this.m_whoUnlock);
            this.Localize(this.m_whoTitle);
            this.Localize(this.m_whoHDSerial);
            this.Localize(this.m_whoSecretPrefix);
            this.Localize(this.m_whoCopyright);
            this.Localize(this.m_whoMailAddress);
            this.Localize(this.m_whoMailSubject);
            this.Localize(this.m_whoMail1);
            this.Localize(this.m_whoText1);
            this.Localize(this.m_whoWWW1);
            this.Localize(this.m_whoGetSerial);

            // init the dialogtexts
            this.serialOKButton.Text = this.m_whoUnlock[0];
            // Setting this label's text also fires its TextChanged handler, updateLicencekey.
            this.licenselabel.Text = this.m_whoTitle[0];
            this.labelRegisteredUser.Text = this.m_whoRegCompany[0];
            this.labelCopyright.Text = this.m_whoCopyright[0];
            this.nameLabel.Text = this.m_whoRegPerson[0];
            this.goToWebButton.Text = this.m_whoGetSerial[0];

            // Called directly once so the table layout repaints after all texts have been set.
            this.updateLicencekey(this, new EventArgs());

        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// Event handler for Button_Manual click event.
        /// </summary>
        /// <param name="source">Event source of type object</param>
        /// <param name="e">Information about the event as type EventArgs</param>
        private void Button_Manual_MD(object source, EventArgs e)
        {
            try
            {
                // The mail subject is the localized subject text, a space, then the code built on
                // Load.
                string mailBody = this.m_whoMailSubject[0] + ' ' + this.m_sernumSecret;
                // Produces "mailto:" followed by the address and "?subject=" plus the body; the
                // shell handles the link.
                Process.Start(string.Format("{0}{1}?subject={2}", "mailto:", this.m_whoMailAddress[0], mailBody));
            }
            catch (Exception)
            {
                // If starting the mail client throws for any reason, shows the mail, update and
                // web texts instead.
                MessageBox.Show(this.m_whoMail1[0] + ' ' + this.m_whoText1[0] + "\n" + this.m_whoWWW1[0] + "\n");
            }
        }
        
        /// <summary>
        /// Event handler for Okbutton click.
        /// </summary>
        /// <param name="source">Event source of type object</param>
        /// <param name="e">Information about the event as type EventArgs</param>
        private void OKButton_MD(object source, EventArgs e)
        {
            // read the entered key
            this.m_translatedSerialNumber = this.licenkey.Text;
            // Set before Close so that ShowDialog returns OK to the caller.
            this.DialogResult = DialogResult.OK;

            this.Close();
        }
        
        /// <summary>
        /// Reads the volume serial number of the drive the application runs from and builds the serial text shown in the dialog.
        /// </summary>
        private void GetHDDSerialNumber()
        {
            // The drive is taken from the application's startup folder, not from the current
            // directory.
            DirectoryInfo _cp = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);

            // get disk letter which tekla is running on
            string driveNames = _cp.Root.ToString()[0].ToString();

            uint volumeSerialNumber;             // get back serial number
            uint maxComponentLength;            // get max file length name (normaly 255)
            uint fileSystemFlags;               // get file system flags

            // The same sizes are passed to the API and used as StringBuilder capacities, so the
            // buffers match what the API is told.
            uint volumeNameSize = 256;
            uint fileSystemNameSize = 256;

            volumeSerialNumber = 0;
            maxComponentLength = 0;
            var volumeName = new StringBuilder((int)volumeNameSize);  // get back volume name
            fileSystemFlags = 0;
            var fileSystemName = new StringBuilder((int)fileSystemNameSize); // get back FAT32 or NTSF

            // call win32api to do the work.
            driveNames += @":";
            // The return value is ignored; if the call fails without throwing, volumeSerialNumber
            // keeps its initial 0.
            try
            {
                // volName - Pointer to a buffer that receives the name of the specified volume.
                // volNameSize - Length of volume name buffer (nVolumeNameSize), The maximum buffer size is MAX_PATH+1.
                // volSerialNbr - Pointer to a variable that receives the volume serial number.
                // maxComponentLen - Pointer to a variable that receives the maximum length, in TCHARs, of a file name component supported by the specified file system. 
                //                 A file name component is that portion of a file name between backslashes.
                // FileSysFlags - Pointer to a variable that receives one or more flag values that indicate the characteristics of the specified file system  
                // fileSysName - FileSystem type
                // ndFileSysName - Length fileSystem name buffer 
                GetVolumeInformation(driveNames, volumeName, volumeNameSize, ref volumeSerialNumber, ref maxComponentLength, ref fileSystemFlags, fileSystemName, fileSystemNameSize);
            }
            catch
            {
                // An exception from the native call also leaves the serial at 0.
                volumeSerialNumber = 0;
            }

            // uint subtraction wraps in the default unchecked context, so a serial of 0 gives
            // 4294965332.
            uint sernr = volumeSerialNumber - 1964;
            // Takes the last four decimal digits of sernr and multiplies by 7; for sernr 123454825
            // that is 4825 * 7 = 33775, and for 4294965332 it is 5332 * 7 = 37324.
            int sernrhash = (int.Parse(sernr.ToString().Substring(sernr.ToString().Length - 4, 4)) * 7);

            this.TextBox_HDSerial.Text = this.m_whoHDSerial[0] + ' ' + sernr.ToString() + '-' + sernrhash.ToString();   // convert serial nr to string
            // Matches the form colour so the borderless read-only box reads like a label.
            this.TextBox_HDSerial.BackColor = this.BackColor;

            // Same code as displayed, but with the secret prefix in front, for use in the request
            // mail.
            this.m_sernumSecret = this.m_whoSecretPrefix[0] + ' ' + sernr.ToString() + '-' + sernrhash.ToString();
        }

        /// <summary>
        /// Frees any resources owned by the dialog.
        /// </summary>
        /// <param name="disposing">Is tru if managed resources should also be freed, false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The serial and flags come back through the ref parameters; the names come back in the
        /// StringBuilder buffers.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation")]
        private static extern long GetVolumeInformation(
                                                                            string PathName,
                                                                            StringBuilder VolumeNameBuffer,
                                                                            uint VolumeNameSize,
                                                                            ref uint VolumeSerialNumber,
                                                                            ref uint MaximumComponentLength,
                                                                            ref uint FileSystemFlags,
                                                                            StringBuilder FileSystemNameBuffer,
                                                                            uint FileSystemNameSize
                                                                        );

        /// <summary>
        /// Edits the array in place, so the constructor must call it before copying index 0 onto
        /// the controls.
        /// </summary>
        private void Localize(string[] whoToChange)
        {
            whoToChange[0] = this.m_localization.GetText(whoToChange[0], whoToChange[1]);
        }

        /// <summary>
        /// Dialog loaded, get serialnumber from windows api
        /// </summary>
        /// <param name="source">Event source of type object</param>
        /// <param name="e">Information about the event as type EventArgs</param>
        private void SerialNumberDialog_Load(object source, EventArgs e)
        {
            // read HD serial nr
            this.GetHDDSerialNumber();
        }

        /// <summary>
        /// Update sizes on dialog.
        /// </summary>
        /// <param name="source">Event source of type object</param>
        /// <param name="e">Information about the event as type EventArgs</param>
        private void updateLicencekey(object source, EventArgs e)
        {
            // Repaints the table's invalidated areas; it is wired to the TextChanged events of
            // licenselabel and labelRegisteredUser.
            this.tableLayout.Update();
        }
        
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialNumberDialog));
            this.serialOKButton = new System.Windows.Forms.Button();
            this.licenkey = new System.Windows.Forms.TextBox();
            this.licenselabel = new System.Windows.Forms.Label();
            this.labelRegisteredUser = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.goToWebButton = new System.Windows.Forms.Button();
            this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.nameLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelExit = new System.Windows.Forms.Panel();
            this.TextBox_HDSerial = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.tableLayout.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelExit.SuspendLayout();
            this.SuspendLayout();
            // 
            // serialOKButton
            // 
            this.serialOKButton.Location = new System.Drawing.Point(303, 52);
            this.serialOKButton.Name = "serialOKButton";
            this.serialOKButton.Size = new System.Drawing.Size(90, 45);
            this.serialOKButton.TabIndex = 3;
            this.serialOKButton.Text = "OK";
            this.serialOKButton.UseVisualStyleBackColor = true;
            this.serialOKButton.Click += new System.EventHandler(this.OKButton_MD);
            // 
            // licenkey
            // 
            this.licenkey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licenkey.Location = new System.Drawing.Point(3, 127);
            this.licenkey.Multiline = true;
            this.licenkey.Name = "licenkey";
            this.licenkey.Size = new System.Drawing.Size(402, 117);
            this.licenkey.TabIndex = 2;
            // 
            // licenselabel
            // 
            this.licenselabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licenselabel.Location = new System.Drawing.Point(3, 0);
            this.licenselabel.Name = "licenselabel";
            this.licenselabel.Size = new System.Drawing.Size(402, 25);
            this.licenselabel.TabIndex = 3;
            this.licenselabel.Text = "T1";
            this.licenselabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.licenselabel.TextChanged += new System.EventHandler(this.updateLicencekey);
            // 
            // labelRegisteredUser
            // 
            this.labelRegisteredUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelRegisteredUser.Location = new System.Drawing.Point(3, 38);
            this.labelRegisteredUser.Name = "labelRegisteredUser";
            this.labelRegisteredUser.Size = new System.Drawing.Size(402, 25);
            this.labelRegisteredUser.TabIndex = 6;
            this.labelRegisteredUser.Text = "X1";
            this.labelRegisteredUser.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelRegisteredUser.TextChanged += new System.EventHandler(this.updateLicencekey);
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new System.Drawing.Point(3, 9);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(215, 13);
            this.labelCopyright.TabIndex = 10;
            this.labelCopyright.Text = "PeldaFen ApS - Denmark";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            this.pictureBox.Location = new System.Drawing.Point(3, 3);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(112, 106);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox.TabIndex = 11;
            this.pictureBox.TabStop = false;
            // 
            // goToWebButton
            // 
            this.goToWebButton.Location = new System.Drawing.Point(303, 4);
            this.goToWebButton.Name = "goToWebButton";
            this.goToWebButton.Size = new System.Drawing.Size(90, 23);
            this.goToWebButton.TabIndex = 1;
            this.goToWebButton.Text = "Get Serial";
            this.goToWebButton.UseVisualStyleBackColor = true;
            this.goToWebButton.Click += new System.EventHandler(this.Button_Manual_MD);
            // 
            // tableLayout
            // 
            this.tableLayout.ColumnCount = 1;
            this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayout.Controls.Add(this.nameLabel, 0, 1);
            this.tableLayout.Controls.Add(this.TextBox_HDSerial, 0, 3);
            this.tableLayout.Controls.Add(this.licenselabel, 0, 0);
            this.tableLayout.Controls.Add(this.licenkey, 0, 5);
            this.tableLayout.Controls.Add(this.panel2, 0, 4);
            this.tableLayout.Controls.Add(this.panelExit, 0, 6);
            this.tableLayout.Controls.Add(this.labelRegisteredUser, 0, 2);
            this.tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayout.Location = new System.Drawing.Point(0, 0);
            this.tableLayout.Name = "tableLayout";
            this.tableLayout.RowCount = 7;
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayout.Size = new System.Drawing.Size(408, 353);
            this.tableLayout.TabIndex = 12;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nameLabel.Location = new System.Drawing.Point(3, 25);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(402, 13);
            this.nameLabel.TabIndex = 12;
            this.nameLabel.Text = "Name:";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelCopyright);
            this.panel2.Controls.Add(this.goToWebButton);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 87);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(402, 34);
            this.panel2.TabIndex = 10;
            // 
            // panelExit
            // 
            this.panelExit.Controls.Add(this.pictureBox);
            this.panelExit.Controls.Add(this.serialOKButton);
            this.panelExit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelExit.Location = new System.Drawing.Point(3, 250);
            this.panelExit.Name = "panelExit";
            this.panelExit.Size = new System.Drawing.Size(402, 100);
            this.panelExit.TabIndex = 11;
            // 
            // TextBox_HDSerial
            // 
            this.TextBox_HDSerial.BackColor = System.Drawing.SystemColors.Window;
            this.TextBox_HDSerial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TextBox_HDSerial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextBox_HDSerial.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextBox_HDSerial.Location = new System.Drawing.Point(3, 66);
            this.TextBox_HDSerial.Name = "TextBox_HDSerial";
            this.TextBox_HDSerial.ReadOnly = true;
            this.TextBox_HDSerial.Size = new System.Drawing.Size(402, 15);
            this.TextBox_HDSerial.TabIndex = 13;
            this.TextBox_HDSerial.TabStop = false;
            this.TextBox_HDSerial.Text = "XXXX";
            this.TextBox_HDSerial.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // SerialNumberDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 353);
            this.Controls.Add(this.tableLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "SerialNumberDialog";
            this.Text = "License";
            this.Load += new System.EventHandler(this.SerialNumberDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.tableLayout.ResumeLayout(false);
            this.tableLayout.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelExit.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
