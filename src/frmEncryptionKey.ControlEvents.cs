/*
 * Event handlers for the encryption-key form, each reacting to one control. Folder-browse buttons
 * feed chosen paths into text boxes or into ReadKeyFile. Radio buttons switch which fields are
 * enabled or shown, and clear typed keys when their format changes. The header panel and label
 * share isTopPanelDragged and offset so the borderless window can be dragged. Hover handlers
 * restyle buttons, and Loadculture fills every caption from the language file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace garleRix
{
	public partial class frmEncryptionKey : Form
	{
        #region key File handling...

        /// <summary>
        /// While bStarted is true this only sets bCancelled and shows the cancelling message; the
        /// form is closed here only when nothing has started.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            if (bStarted)
            {
                bCancelled = true;
                // The last argument is the English text passed along with the lookup key, so a
                // message still appears with no translation in the language file.
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg120", "Cancelling..."));
            }
            else
                Close();
        }
		
		
        /// <summary>
        /// ReadKeyFile's result decides whether the location box is filled; on false the box keeps
        /// its previous text.
        /// </summary>
        private void btnWebBrowseKey_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.OK == fldrBrowserDlg.ShowDialog())
            {
                // The box shows the chosen folder joined with the fixed name recovery.dat, so
                // choosing C:\Keys displays C:\Keys\recovery.dat.
                if (ReadKeyFile(fldrBrowserDlg.SelectedPath))
                    txtWebKeyLocation.Text = System.IO.Path.Combine(fldrBrowserDlg.SelectedPath, "recovery.dat");
            }
        }

        /// <summary>
        /// The server dialog reads and writes the shared General fields, so the form's own copies
        /// are pushed in before the modal call and read back after it.
        /// </summary>
        private void btnAdvanced_Click(object sender, System.EventArgs e)
        {
            // This must come before PopulateInfo, which runs next and can then see this form's URL
            // and port rather than values left by an earlier use.
            General.FTPURL = strFTPURL; 
            General.FTPPort = strFTPPort;
            frmMyServer.PopulateInfo(false);
            // ShowDialog blocks until the dialog closes, so the two lines below run only after
            // editing. They copy the values back whatever button closed it.
            frmMyServer.ShowDialog();
            strFTPURL = General.FTPURL;
            strFTPPort = General.FTPPort;
        }

        /// <summary>
        /// Calls PopulateInfo with true and does not copy strFTPURL or strFTPPort into or out of
        /// General.
        /// </summary>
        private void btnLocalAdvanced_Click(object sender, System.EventArgs e)
        {
            frmMyServer.PopulateInfo(true);
            frmMyServer.ShowDialog();
        }

        private void btnBrowseTemp_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.OK == fldrBrowserDlg.ShowDialog())
            {
                txtTemp.Text = fldrBrowserDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Unlike the web browse button, the bool from ReadKeyFile is ignored here and no text box
        /// is updated.
        /// </summary>
        private void btnKeyFile_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.OK == fldrBrowserDlg.ShowDialog())
            {
                ReadKeyFile(fldrBrowserDlg.SelectedPath);
            }
        }
	
        private void btnBrowseRoot_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.OK == fldrBrowserDlg.ShowDialog())
            {
                txtRoot.Text = fldrBrowserDlg.SelectedPath;
            }
        }
        #endregion

        /// <summary>
        /// Only a left press starts a drag; any other button clears the flag, so a stray move
        /// cannot shift the window.
        /// </summary>
        private void pnltopPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                isTopPanelDragged = true;
                System.Drawing.Point point = new Point();
                // offset is the form's location minus the pointer's screen position. With the form
                // at (100,50) and the pointer at screen (120,70), offset becomes (-20,-20).
                point = this.PointToScreen(new Point(e.X, e.Y));
                offset = new Point();
                offset.X = this.Location.X - point.X;
                offset.Y = this.Location.Y - point.Y;
            }
            else
            {
                isTopPanelDragged = false;
            }
        }

        /// <summary>
        /// Releasing any button ends the drag, so later moves with no button held leave the window
        /// where it is.
        /// </summary>
        private void pnltopPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            isTopPanelDragged = false;            
        }

        /// <summary>
        /// Adding offset to the pointer's current screen point keeps the grab point fixed. Moving
        /// to screen (150,90) with offset (-20,-20) puts the form at (130,70).
        /// </summary>
        private void pnltopPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (isTopPanelDragged)
            {
                System.Drawing.Point newPoint = new Point();
                newPoint = pnltopPanel.PointToScreen(new Point(e.X, e.Y));
                newPoint.Offset(offset);
                this.Location = newPoint;
            }
        }

        

        
        /// <summary>
        /// Runs on uncheck as well as check without testing Checked. It disables the SQL login
        /// boxes whenever this button's state changes.
        /// </summary>
        private void rbUseWindowsAuthendication_CheckedChanged(object sender, System.EventArgs e)
        {
            txtSQLUsername.Enabled = false;
            txtSQLPassword.Enabled = false;
        }

        /// <summary>
        /// Like the Windows handler, this acts on every state change; it enables the login boxes
        /// without testing Checked.
        /// </summary>
        private void rbUseSQLAuthendication_CheckedChanged(object sender, System.EventArgs e)
        {
            txtSQLUsername.Enabled = true;
            txtSQLPassword.Enabled = true;
        }

        /// <summary>
        /// Fires for both check and uncheck. In manual mode the typed key is cleared because it was
        /// entered in the other format.
        /// </summary>
        private void rbAsciiFormat_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdManualBtn.Checked)
            {
                txtKey.Text = "";
            }
            
            // chkAscii mirrors this radio button. Together with the hex handler, chkAscii ends up
            // checked only while ASCII is selected.
            if (rbAsciiFormat.Checked)
            {
                chkAscii.Checked = true;
            }
            else
            {
                chkAscii.Checked = false;
            }
        }

        /// <summary>
        /// Counterpart of the ASCII handler. It clears txtKey in manual mode and sets chkAscii to
        /// the opposite of rbHexFormat.
        /// </summary>
        private void rbHexFormat_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdManualBtn.Checked)
            {
                txtKey.Text = "";
            }
            
            if (rbHexFormat.Checked)
            {
                chkAscii.Checked = false;
            }
            else
            {
                chkAscii.Checked = true;
            }

        }

        /// <summary>
        /// Guarded by Checked, so only the newly selected mode runs its body, not the one being
        /// cleared. ClearValues runs on every switch into key-file mode.
        /// </summary>
        private void rdBtnKeyFile_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdBtnKeyFile.Checked)
            {
                btnNext.Enabled = true;
                lblKeyFileLocation.Enabled = true;
                btnWebBrowseKey.Enabled = true;
                ClearValues();
            }
        }

        /// <summary>
        /// Manual mode disables the key-file browse controls and empties the shown key path, so a
        /// path picked earlier does not stay beside typed entries.
        /// </summary>
        private void rdManualBtn_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdManualBtn.Checked)
            {
                btnNext.Enabled = true;
                lblKeyFileLocation.Enabled = false;
                btnWebBrowseKey.Enabled = false;
                txtWebKeyLocation.Text = "";
                ClearValues();
            }
        }

        /// <summary>
        /// The SQL group's visibility and enabled state follow rbSQL, and both info labels are
        /// hidden. Any exception is swallowed, so a failure leaves the controls as they were.
        /// </summary>
        private void rbAccess_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                gbSQL.Visible = rbSQL.Checked;
                gbSQL.Enabled = rbSQL.Checked;
                lblSQLInfo.Visible = false;
                lblClientSQLVersion.Visible = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the SQL group and both info labels, then chooses the notice text by
        /// Manager.sCommArg.
        /// </summary>
        private void rbSQL_CheckedChanged(object sender, System.EventArgs e)
        {
            gbSQL.Enabled = rbSQL.Checked;
            gbSQL.Visible = rbSQL.Checked;
            lblSQLInfo.Visible = true;
            lblClientSQLVersion.Visible = true;
            try
            {
                // Only the exact string "DR" picks the new-client message; any other value,
                // including null, gets the server message.
                if (Manager.sCommArg == "DR")
                {
                    lblSQLInfo.Text = getcultureText(rbManager.langfile, "DR", "sMsg126", "The version of the MS SQL installed in the new Client machine should be greater than or equal to that of the old machine.");
                }
                else
                {
                    lblSQLInfo.Text = getcultureText(rbManager.langfile, "DR", "sMsg127", "The version of the MS SQL installed in the RBS Server should be greater than or equal to that of the client machine.");
                }
                // Manual mode hides the client SQL version label again right after it was shown
                // above; key-file mode keeps it visible. If neither is checked, it stays visible.
                if (rdManualBtn.Checked) lblClientSQLVersion.Visible = false;
                else if (rdBtnKeyFile.Checked) lblClientSQLVersion.Visible = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the ASCII key handler, applied to txtEncryptionKey and chkText: clear
        /// the typed key in manual mode, then mirror this radio into chkText.
        /// </summary>
        private void rbAscii_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdManualBtn.Checked)
            {
                txtEncryptionKey.Text = "";
            }
            
            if (rbAscii.Checked)
            {
                chkText.Checked = true;
            }
            else
            {
                chkText.Checked = false;
            }
        }

        /// <summary>
        /// Sets chkText to the opposite of rbHex, so chkText agrees with the ASCII handler
        /// whichever of the two fires.
        /// </summary>
        private void rbHex_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdManualBtn.Checked)
            {
                txtEncryptionKey.Text = "";
            }
            
            if (rbHex.Checked)
            {
                chkText.Checked = false;
            }
            else
            {
                chkText.Checked = true;
            }
            
        }

        /// <summary>
        /// Passes GetDataFilePath the selected item's value and its displayed text. That text is
        /// copied into the instance box and the returned path into the data file box.
        /// </summary>
        private void cmbListofInstances_SelectedIndexChanged(object sender, System.EventArgs e)
        {
                string sRootPath = "";
                sRootPath = GetDataFilePath(cmbListofInstances.SelectedValue.ToString(), cmbListofInstances.Text);
                txtSQLServerName.Text = cmbListofInstances.Text;
                txtSQLDataFilePath.Text = sRootPath;
        }
		#region Header drag and hover...

        /// <summary>
        /// Same drag start as the top panel. Both write the shared isTopPanelDragged and offset, so
        /// a drag begun on either control is tracked by either control's move handler.
        /// </summary>
        private void lblHeader_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                isTopPanelDragged = true;
                System.Drawing.Point point = new Point();
                point = this.PointToScreen(new Point(e.X, e.Y));
                offset = new Point();
                offset.X = this.Location.X - point.X;
                offset.Y = this.Location.Y - point.Y;
            }
            else
                isTopPanelDragged = false;

        }

        /// <summary>
        /// Converts the pointer with pnltopPanel.PointToScreen, the same conversion the panel's own
        /// move handler uses.
        /// </summary>
        private void lblHeader_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (isTopPanelDragged)
            {
                System.Drawing.Point newPoint = new Point();
                newPoint = pnltopPanel.PointToScreen(new Point(e.X, e.Y));
                newPoint.Offset(offset);
                this.Location = newPoint;
            }
        }

        private void lblHeader_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            isTopPanelDragged = false;
        }

        /// <summary>
        /// The help, minimize and close labels each use a pair of hover and leave handlers that
        /// swap between the two shared control-box colours.
        /// </summary>
        private void lbtnHelp_MouseHover(object sender, System.EventArgs e)
        {
            this.lbtnHelp.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSEOVER;
        }

        private void lbtnHelp_MouseLeave(object sender, System.EventArgs e)
        {
            this.lbtnHelp.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSELEAVE;
        }

        private void lbtnMinimize_MouseHover(object sender, System.EventArgs e)
        {
            this.lbtnMinimize.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSEOVER;
        }

        private void lbtnMinimize_MouseLeave(object sender, System.EventArgs e)
        {
            this.lbtnMinimize.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSELEAVE;
        }

        private void lbtnClose_MouseHover(object sender, System.EventArgs e)
        {
            this.lbtnClose.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSEOVER;
        }

        private void lbtnClose_MouseLeave(object sender, System.EventArgs e)
        {
            this.lbtnClose.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSELEAVE;
        }

        /// <summary>
        /// The Cancel, Back and Advanced buttons each invert colours on enter and restore them on
        /// leave. Enter gives a coloured background with white text; leave gives white with
        /// coloured text.
        /// </summary>
        private void btnCancel_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnCancel.BackColor = Colors.BACK_COLOR_RGB;
            this.btnCancel.Font = Colors.FONT_LABEL;
            this.btnCancel.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        private void btnCancel_MouseLeave(object sender, System.EventArgs e)
        {
            this.btnCancel.BackColor = Colors.BACK_COLOR_WHITE;
            this.btnCancel.Font = Colors.FONT_LABEL;
            this.btnCancel.ForeColor = Colors.FORE_COLOR_RGB;
        }

        private void btnBack_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnBack.BackColor = Colors.BACK_COLOR_RGB;
            this.btnBack.Font = Colors.FONT_LABEL;
            this.btnBack.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        private void btnBack_MouseLeave(object sender, System.EventArgs e)
        {
            this.btnBack.BackColor = Colors.BACK_COLOR_WHITE;
            this.btnBack.Font = Colors.FONT_LABEL;
            this.btnBack.ForeColor = Colors.FORE_COLOR_RGB;
        }

        private void btnAdvanced_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnAdvanced.BackColor = Colors.BACK_COLOR_RGB;
            this.btnAdvanced.Font = Colors.FONT_LABEL;
            this.btnAdvanced.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        private void btnAdvanced_MouseLeave(object sender, System.EventArgs e)
        {
            this.btnAdvanced.BackColor = Colors.BACK_COLOR_WHITE;
            this.btnAdvanced.Font = Colors.FONT_LABEL;
            this.btnAdvanced.ForeColor = Colors.FORE_COLOR_RGB;
        }

		#endregion

            #region...Loadculture...

        /// <summary>
        /// Each caption is looked up by its own key under "DR", with English text as the last
        /// argument. Several controls are assigned twice, and the later assignment is what shows.
        /// </summary>
        private void Loadculture()
        {
            try
            {
                lblHeader.Text = getcultureText(rbManager.langfile, "DR", "lblHeader", "Disaster Recovery");
                rdBtnKeyFile.Text = getcultureText(rbManager.langfile, "DR", "rdBtnKeyFile", "I have a copy of my Key File available now.");
                lblKeyFileLocation.Text = getcultureText(rbManager.langfile, "DR", "lblKeyFileLocation", "Select the key file location");
                btnWebBrowseKey.Text = getcultureText(rbManager.langfile, "DR", "btnWebBrowseKey", "Browse for key file"); 
                rdManualBtn.Text = getcultureText(rbManager.langfile, "DR", "rdManualBtn", "I know my Username, Password and Encryption Key.");                
                btnBack.Text = getcultureText(rbManager.langfile, "DR", "btnBack", "Back");
                btnNext.Text = getcultureText(rbManager.langfile, "DR", "btnNext", "Next");
                btnCancel.Text = getcultureText(rbManager.langfile, "DR", "btnCancel", "Cancel");
                lblUser.Text = getcultureText(rbManager.langfile, "DR", "lblUser", "Login");
                lblTemp.Text = getcultureText(rbManager.langfile, "DR", "lblTemp", "Temp Location");
                lblSQLDatabase.Text = getcultureText(rbManager.langfile, "DR", "lblSQLDatabase", "Database");
                lblSQLUsername.Text = getcultureText(rbManager.langfile, "DR", "lblSQLUsername", "Username");
                lblSQLServerName.Text = getcultureText(rbManager.langfile, "DR", "lblSQLServerName", "Instance");
                lblSQLPassword.Text = getcultureText(rbManager.langfile, "DR", "lblSQLPassword", "Password");
                lblSQLDataFilePath.Text = getcultureText(rbManager.langfile, "DR", "lblSQLDataFilePath", "DataFile Path");
                lblRoot.Text = getcultureText(rbManager.langfile, "DR", "lblRoot", "User Root Folder");
                lblProgress.Text = getcultureText(rbManager.langfile, "DR", "lblProgress", "Processing...");
                lblPassword.Text = getcultureText(rbManager.langfile, "DR", "lblPassword", "Password");
                // Repeats the lookup done for this label near the top, with the same key and text.
                lblKeyFileLocation.Text = getcultureText(rbManager.langfile, "DR", "lblKeyFileLocation", "Select the key file location");
                lblKey.Text = getcultureText(rbManager.langfile, "DR", "lblKey", "Encryption Key");
                lblFTPURL.Text = getcultureText(rbManager.langfile, "DR", "lblFTPURL", "Server URL");
                lblFTPPort.Text = getcultureText(rbManager.langfile, "DR", "lblFTPPort", "Server Port");
                lblFTPAccountGroup.Text = getcultureText(rbManager.langfile,"DR","lblFTPAccountGroup","Group");
                lblEncryptMethod.Text = getcultureText(rbManager.langfile, "DR", "lblEncryptMethod", "Encryption Method");
                lblEncryptionKey.Text = getcultureText(rbManager.langfile, "DR", "lblEncryptionKey", "Encryption Key");
                lblDB.Text = getcultureText(rbManager.langfile, "DR", "lblDB", "Database");
                gbSQL.Text = getcultureText(rbManager.langfile, "DR", "gbSQL", "Microsoft SQL Server");
                gbFTP.Text = getcultureText(rbManager.langfile, "DR", "gbFTP", "Server Details");
                chkText.Text = getcultureText(rbManager.langfile, "DR", "chkText", "ASCII Format");
                chkAscii.Text = getcultureText(rbManager.langfile, "DR", "chkAscii", "ASCII Format");
                btnWebBrowseKey.Text = getcultureText(rbManager.langfile, "DR", "btnWebBrowseKey", "Browse for key file");                
                btnLocalAdvanced.Text = getcultureText(rbManager.langfile, "DR", "btnLocalAdvanced", "Advanced");
                btnKeyFile.Text = getcultureText(rbManager.langfile, "DR", "btnKeyFile", "Use Key File");
                btnAdvanced.Text = getcultureText(rbManager.langfile, "DR", "btnAdvanced", "Advanced"); 
                // rdBtnKeyFile is set again with the same key; rdManualBtn is set again below
                // under rdManualBtn1, so that later caption replaces the first one.
                rdBtnKeyFile.Text = getcultureText(rbManager.langfile, "DR", "rdBtnKeyFile", "I have a copy of my Key File available now.");
                rbUseWindowsAuthendication.Text = getcultureText(rbManager.langfile, "DR", "rbUseWindowsAuthendication", "Windows Authentication");
                rbUseSQLAuthendication.Text = getcultureText(rbManager.langfile, "DR", "rbUseSQLAuthendication", "SQL Authentication");
                rbSQL.Text = getcultureText(rbManager.langfile, "DR", "rbSQL", "SQL");
                rbHexFormat.Text = getcultureText(rbManager.langfile, "DR", "rbHexFormat", "HEX");
                rbHex.Text = getcultureText(rbManager.langfile, "DR", "rbHex", "Hex Format");
                rbAsciiFormat.Text = getcultureText(rbManager.langfile, "DR", "rbAsciiFormat", "ASCII");
                rbAscii.Text = getcultureText(rbManager.langfile, "DR", "rbAscii", "ASCII Format");
                rbAccess.Text = getcultureText(rbManager.langfile, "DR", "rbAccess", "Access");
                // Overrides the earlier rdManualBtn caption because it runs later; its key differs
                // from the first lookup.
                rdManualBtn.Text = getcultureText(rbManager.langfile, "DR", "rdManualBtn1", "I know my Encryption Key.");                
                // Only a non-null culture other than "English US" calls SetLocation, so the
                // default culture keeps the positions the controls already have.
                if (rbManager.gCulture != null && rbManager.gCulture != "English US")
                {
                    SetLocation(rbManager.gCulture);
                }
            }
            catch (Exception Xcptn)
            {
                // One try covers every assignment, so the first exception stops the rest and
                // leaves later captions unchanged. The message is logged with level 0.
                rbManager.WriteLog("Excp(Loadculture()) : " + Xcptn.Message, 0);
            }
        }
	}
        #endregion

        


    }
