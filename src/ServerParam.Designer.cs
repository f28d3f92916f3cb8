namespace garleRix
{
    partial class ServerParam
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grpServer = new System.Windows.Forms.GroupBox();
            this.lblRoot = new System.Windows.Forms.Label();
            this.txtRoot = new System.Windows.Forms.TextBox();
            this.cbOverrideDR = new System.Windows.Forms.CheckBox();
            this.btnBrowseTempLocation = new System.Windows.Forms.Button();
            this.txtTempLocation = new System.Windows.Forms.TextBox();
            this.lblTempLOcation = new System.Windows.Forms.Label();
            this.cmbMethod = new System.Windows.Forms.ComboBox();
            this.lblMethod = new System.Windows.Forms.Label();
            this.txtServerPort = new System.Windows.Forms.TextBox();
            this.txtServerAddress = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.fldrBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lbtnClose = new System.Windows.Forms.LinkLabel();
            this.pnlHeadBottom = new System.Windows.Forms.Panel();
            this.lblHeader = new System.Windows.Forms.Label();
            this.pnltopPanel = new System.Windows.Forms.Panel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.chkDebug = new System.Windows.Forms.CheckBox();
            this.grpServer.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.pnltopPanel.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpServer
            // 
            this.grpServer.Controls.Add(this.chkDebug);
            this.grpServer.Controls.Add(this.lblRoot);
            this.grpServer.Controls.Add(this.txtRoot);
            this.grpServer.Controls.Add(this.cbOverrideDR);
            this.grpServer.Controls.Add(this.btnBrowseTempLocation);
            this.grpServer.Controls.Add(this.txtTempLocation);
            this.grpServer.Controls.Add(this.lblTempLOcation);
            this.grpServer.Controls.Add(this.cmbMethod);
            this.grpServer.Controls.Add(this.lblMethod);
            this.grpServer.Controls.Add(this.txtServerPort);
            this.grpServer.Controls.Add(this.txtServerAddress);
            this.grpServer.Controls.Add(this.lblPort);
            this.grpServer.Controls.Add(this.label1);
            this.grpServer.Location = new System.Drawing.Point(6, 17);
            this.grpServer.Name = "grpServer";
            this.grpServer.Size = new System.Drawing.Size(404, 145);
            this.grpServer.TabIndex = 39;
            this.grpServer.TabStop = false;
            this.grpServer.Text = "Server Parameters";
            // 
            // lblRoot
            // 
            this.lblRoot.AutoSize = true;
            this.lblRoot.Location = new System.Drawing.Point(167, 96);
            this.lblRoot.Name = "lblRoot";
            this.lblRoot.Size = new System.Drawing.Size(62, 13);
            this.lblRoot.TabIndex = 37;
            this.lblRoot.Text = "Root Folder";
            // 
            // txtRoot
            // 
            this.txtRoot.Location = new System.Drawing.Point(244, 93);
            this.txtRoot.Name = "txtRoot";
            this.txtRoot.Size = new System.Drawing.Size(118, 20);
            this.txtRoot.TabIndex = 36;
            // 
            // cbOverrideDR
            // 
            this.cbOverrideDR.AutoSize = true;
            this.cbOverrideDR.Location = new System.Drawing.Point(63, 95);
            this.cbOverrideDR.Name = "cbOverrideDR";
            this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
            this.cbOverrideDR.TabIndex = 35;
            this.cbOverrideDR.Text = "Override DR";
            this.cbOverrideDR.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbOverrideDR.UseVisualStyleBackColor = true;
            this.cbOverrideDR.CheckedChanged += new System.EventHandler(this.cbOverrideDR_CheckedChanged);
            // 
            // btnBrowseTempLocation
            // 
            this.btnBrowseTempLocation.AutoSize = true;
            this.btnBrowseTempLocation.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 59);
            this.btnBrowseTempLocation.Name = "btnBrowseTempLocation";
            this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
            this.btnBrowseTempLocation.TabIndex = 32;
            this.btnBrowseTempLocation.Text = "...";
            this.btnBrowseTempLocation.UseVisualStyleBackColor = true;
            this.btnBrowseTempLocation.Click += new System.EventHandler(this.btnBrowseTempLocation_Click);
            // 
            // txtTempLocation
            // 
            this.txtTempLocation.Location = new System.Drawing.Point(170, 57);
            this.txtTempLocation.Name = "txtTempLocation";
            this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
            this.txtTempLocation.TabIndex = 31;
            // 
            // lblTempLOcation
            // 
            this.lblTempLOcation.AutoSize = true;
            this.lblTempLOcation.Location = new System.Drawing.Point(69, 60);
            this.lblTempLOcation.Name = "lblTempLOcation";
            this.lblTempLOcation.Size = new System.Drawing.Size(78, 13);
            this.lblTempLOcation.TabIndex = 33;
            this.lblTempLOcation.Text = "Temp Location";
            // 
            // cmbMethod
            // 
            this.cmbMethod.AllowDrop = true;
            this.cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMethod.FormattingEnabled = true;
            this.cmbMethod.Items.AddRange(new object[] {
            "Try all Methods",
            "DES (8.2 Compatible)",
            "DES (8.3 Standard)",
            "TDES (Triple DES)",
            "Blowfish (Variable Key)",
            "AES 128-Bit",
            "AES 192-Bit",
            "AES 256-Bit"});
            this.cmbMethod.Location = new System.Drawing.Point(170, 18);
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.Size = new System.Drawing.Size(192, 21);
            this.cmbMethod.TabIndex = 28;
            // 
            // lblMethod
            // 
            this.lblMethod.AutoSize = true;
            this.lblMethod.Location = new System.Drawing.Point(42, 21);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new System.Drawing.Size(96, 13);
            this.lblMethod.TabIndex = 30;
            this.lblMethod.Text = "Encryption Method";
            // 
            // txtServerPort
            // 
            this.txtServerPort.Location = new System.Drawing.Point(155, 171);
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.Size = new System.Drawing.Size(68, 20);
            this.txtServerPort.TabIndex = 3;
            this.txtServerPort.Visible = false;
            // 
            // txtServerAddress
            // 
            this.txtServerAddress.Location = new System.Drawing.Point(155, 146);
            this.txtServerAddress.Name = "txtServerAddress";
            this.txtServerAddress.Size = new System.Drawing.Size(189, 20);
            this.txtServerAddress.TabIndex = 2;
            this.txtServerAddress.Visible = false;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(121, 174);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(26, 13);
            this.lblPort.TabIndex = 1;
            this.lblPort.Text = "Port";
            this.lblPort.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(68, 144);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server Address";
            this.label1.Visible = false;
            // 
            // pnlRight
            // 
            this.pnlRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRight.Location = new System.Drawing.Point(421, -4);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(1, 254);
            this.pnlRight.TabIndex = 42;
            // 
            // pnlLeft
            // 
            this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLeft.Location = new System.Drawing.Point(0, -6);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(1, 257);
            this.pnlLeft.TabIndex = 43;
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(316, 171);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(93, 26);
            this.btnCancel.TabIndex = 41;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.MouseLeave += new System.EventHandler(this.btnCancel_MouseLeave);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnCancel.MouseEnter += new System.EventHandler(this.btnCancel_MouseEnter);
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(215, 171);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(93, 26);
            this.btnOK.TabIndex = 40;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.MouseLeave += new System.EventHandler(this.btnOK_MouseLeave);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.MouseEnter += new System.EventHandler(this.btnOK_MouseEnter);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBottom.Location = new System.Drawing.Point(1, 249);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(423, 1);
            this.pnlBottom.TabIndex = 44;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(0, 148, 255);
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Lucida Console", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Location = new System.Drawing.Point(181, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(30, 29);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "X";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Visible = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Location = new System.Drawing.Point(0, -3);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(423, 1);
            this.pnlTop.TabIndex = 9;
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(this.lbtnClose);
            this.pnlControls.Location = new System.Drawing.Point(336, 11);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(78, 16);
            this.pnlControls.TabIndex = 85;
            // 
            // lbtnClose
            // 
            this.lbtnClose.AutoSize = true;
            this.lbtnClose.BackColor = System.Drawing.Color.Silver;
            this.lbtnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbtnClose.Font = new System.Drawing.Font("Lucida Console", 12F, System.Drawing.FontStyle.Bold);
            this.lbtnClose.LinkArea = new System.Windows.Forms.LinkArea(0, 1);
            this.lbtnClose.Location = new System.Drawing.Point(56, 1);
            this.lbtnClose.Name = "lbtnClose";
            this.lbtnClose.Size = new System.Drawing.Size(19, 16);
            this.lbtnClose.TabIndex = 84;
            this.lbtnClose.TabStop = true;
            this.lbtnClose.Text = "X";
            this.lbtnClose.MouseLeave += new System.EventHandler(this.lbtnClose_MouseLeave);
            this.lbtnClose.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbtnClose_LinkClicked);
            this.lbtnClose.MouseHover += new System.EventHandler(this.lbtnClose_MouseHover);
            // 
            // pnlHeadBottom
            // 
            this.pnlHeadBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlHeadBottom.Location = new System.Drawing.Point(-1, 39);
            this.pnlHeadBottom.Name = "pnlHeadBottom";
            this.pnlHeadBottom.Size = new System.Drawing.Size(424, 1);
            this.pnlHeadBottom.TabIndex = 46;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(0, 148, 255);
            this.lblHeader.Location = new System.Drawing.Point(11, 10);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(135, 19);
            this.lblHeader.TabIndex = 2;
            this.lblHeader.Text = "Server Parameters";
            // 
            // pnltopPanel
            // 
            this.pnltopPanel.BackColor = System.Drawing.Color.White;
            this.pnltopPanel.Controls.Add(this.pnlTop);
            this.pnltopPanel.Controls.Add(this.pnlControls);
            this.pnltopPanel.Controls.Add(this.lblHeader);
            this.pnltopPanel.Controls.Add(this.btnClose);
            this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
            this.pnltopPanel.Name = "pnltopPanel";
            this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
            this.pnltopPanel.TabIndex = 45;
            this.pnltopPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnltopPanel_MouseMove);
            this.pnltopPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnltopPanel_MouseDown);
            this.pnltopPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnltopPanel_MouseUp);
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.grpServer);
            this.pnlBody.Controls.Add(this.btnCancel);
            this.pnlBody.Controls.Add(this.btnOK);
            this.pnlBody.Location = new System.Drawing.Point(2, 40);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(418, 208);
            this.pnlBody.TabIndex = 38;
            // 
            // chkDebug
            // 
            this.chkDebug.AutoSize = true;
            this.chkDebug.Location = new System.Drawing.Point(63, 122);
            this.chkDebug.Name = "chkDebug";
            this.chkDebug.Size = new System.Drawing.Size(88, 17);
            this.chkDebug.TabIndex = 38;
            this.chkDebug.Text = "Debug Mode";
            this.chkDebug.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkDebug.UseVisualStyleBackColor = true;
            // 
            // ServerParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(422, 250);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlHeadBottom);
            this.Controls.Add(this.pnltopPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximumSize = new System.Drawing.Size(422, 250);
            this.MinimumSize = new System.Drawing.Size(422, 250);
            this.Name = "ServerParam";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ServerParam";
            this.Load += new System.EventHandler(this.ServerParam_Load);
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            this.pnlControls.ResumeLayout(false);
            this.pnlControls.PerformLayout();
            this.pnltopPanel.ResumeLayout(false);
            this.pnltopPanel.PerformLayout();
            this.pnlBody.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpServer;
        private System.Windows.Forms.Label lblRoot;
        private System.Windows.Forms.TextBox txtRoot;
        private System.Windows.Forms.CheckBox cbOverrideDR;
        private System.Windows.Forms.Button btnBrowseTempLocation;
        public System.Windows.Forms.TextBox txtTempLocation;
        private System.Windows.Forms.Label lblTempLOcation;
        public System.Windows.Forms.ComboBox cmbMethod;
        private System.Windows.Forms.Label lblMethod;
        public System.Windows.Forms.TextBox txtServerPort;
        public System.Windows.Forms.TextBox txtServerAddress;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.FolderBrowserDialog fldrBrowserDlg;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.LinkLabel lbtnClose;
        private System.Windows.Forms.Panel pnlHeadBottom;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Panel pnltopPanel;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.CheckBox chkDebug;
    }
}
