/*
 * A borderless, centred status window with no control box that tells the user the database named
 * RBBACKUP is being restored. On load it builds the message from two localized strings read from a
 * language file, each with an English default, and then applies shared colours and a shared font.
 * Failures are logged rather than thrown, so the window still shows with its designer text.
 */
using System;
namespace garleRix
{
	public class frmStatus : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Panel pnlMain;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmStatus()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        /// <summary>
        /// Reads one key from the INI file at sCulturelocation and returns sdefaultValue when the
        /// file object's path is null; if opening or reading throws, the error is logged and an
        /// empty string is returned instead.
        /// </summary>
        public string getcultureText(string sCulturelocation, string sSection, string sKey, string sdefaultValue)
        {
            IniFile readFromIni = null;
            string sRetMsg = string.Empty;
            try
            {
                readFromIni = new IniFile(sCulturelocation);

                sRetMsg = ((Object)readFromIni.path) == null ? sdefaultValue : readFromIni.IniReadValue(sSection, sKey, sdefaultValue);
               
            }
            catch (Exception ee)
            {
                readFromIni = null;
                rbManager.WriteLog("Excp(getcultureText()) : " + ee.Message, 0);
               
            }
            readFromIni = null;
           
            return sRetMsg;
        }
		private void frmStatus_Load(object sender, System.EventArgs e)
		{
            try
            {
                string strDatabaseName = "RBBACKUP";
                // With both keys missing from the language file, this yields: Please wait
                // "RBBACKUP" Database is Restoring...
                lblStatus.Text = getcultureText(rbManager.langfile, "DR", "sMsg130", "Please wait") + " " + '"' + strDatabaseName + '"' + " " + getcultureText(rbManager.langfile, "DR", "sMsg131", "Database is Restoring...");
                // Styling runs after the text is set; ControlStyle logs its own errors, so a
                // failed style step does not skip the text.
                ControlStyle();
            }
            catch (Exception Ex)
            {
                rbManager.WriteLog("Excp(frmStatus_Load()) Err : " + Ex.Message, 0);
            }
		}
        private void ControlStyle()
        {
            try
            {

                pnlMain.BackColor = Colors.PANEL_BACK_COLOR_WHITE;
                this.BackColor = Colors.PANEL_BACK_COLOR_RGB;
                lblStatus.ForeColor = Colors.FORE_COLOR_BLACK;
                lblStatus.Font = Colors.FONT_LABEL;
                lblStatus.BackColor = Colors.BACK_COLOR_WHITE;

            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Excp(ControlStyle()) ex : " + ex.Message, 0);
            }

        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base form is disposed whether or not disposing is true.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblStatus = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.Panel();
            pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            lblStatus.Location = new System.Drawing.Point(7, 20);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(533, 23);
            lblStatus.TabIndex = 0;
            lblStatus.Text = "Please wait \"RBBACKUP\" Database is Restoring...";
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(lblStatus);
            pnlMain.Location = new System.Drawing.Point(4, 4);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new System.Drawing.Size(549, 63);
            pnlMain.TabIndex = 1;
            // 
            // frmStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 71);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmStatus";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmStatus_Load);
            pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
