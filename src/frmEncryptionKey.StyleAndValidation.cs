/*
 * Styles this wizard form's controls from the shared Colors palette, ends processes by name, and
 * checks the form's input before the restore steps go on. Each validator checks only the fields
 * its current mode shows: the FTP group when it is visible, the SQL fields when SQL is chosen, and
 * local or FTP fields depending on bLocalRestore. At the first empty or bad field it shows a
 * localized message from getcultureText, moves focus there when a control is named, and returns
 * false. ValidateInput also copies the FTP login, password, account, address and port into form
 * fields that later code reads. It creates the temp folder if it is missing.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace garleRix
{
    public partial class frmEncryptionKey : Form
    {

        /// <summary>
        /// Applies a fixed palette to every named control, one block per control. The controls must
        /// already exist. One try covers the whole body and its catch is empty, so the first
        /// assignment that throws (for example a control that is still null) silently skips every
        /// assignment after it. Those controls keep their designer look.
        /// </summary>
        private void ControlStyle()
        {
            try
            {
                // The header shows white text on BACK_COLOR_RGB. The top panel and the form itself
                // share PANEL_BACK_COLOR_RGB, so the panel has no visible edge, and its border is
                // removed as well.
                this.lblHeader.ForeColor = Colors.FORE_COLOR_WHITE;
                this.lblHeader.Font = Colors.FONT_TOPBAR;
                this.lblHeader.BackColor = Colors.BACK_COLOR_RGB;
                this.pnltopPanel.BackColor = Colors.PANEL_BACK_COLOR_RGB;
                this.BackColor = Colors.PANEL_BACK_COLOR_RGB;
                this.pnltopPanel.BorderStyle = BorderStyle.None;

                // The title-bar buttons take the header's background and white text, so they blend
                // into the bar.
                this.btnClose.BackColor = Colors.BACK_COLOR_RGB;
                this.btnClose.Font = Colors.FONT_CLOSE_BTN;
                this.btnClose.ForeColor = Colors.FORE_COLOR_WHITE;

                this.btnMinimize.BackColor = Colors.BACK_COLOR_RGB;
                this.btnMinimize.Font = Colors.FONT_CLOSE_BTN;
                this.btnMinimize.ForeColor = Colors.FORE_COLOR_WHITE;

                // A LinkLabel draws its link text with LinkColor and ActiveLinkColor, not
                // ForeColor. Both are set to white so the link labels stay white when idle and
                // when clicked.
                this.lbtnClose.BackColor = Colors.BACK_COLOR_RGB;
                this.lbtnClose.Font = Colors.FONT_CLOSE_BTN;
                this.lbtnClose.ForeColor = Colors.FORE_COLOR_WHITE;
                this.lbtnClose.LinkColor = Colors.FORE_COLOR_WHITE;
                this.lbtnClose.ActiveLinkColor = Colors.FORE_COLOR_WHITE;

                this.lbtnMinimize.BackColor = Colors.BACK_COLOR_RGB;
                this.lbtnMinimize.Font = Colors.FONT_CLOSE_BTN;
                this.lbtnMinimize.ForeColor = Colors.FORE_COLOR_WHITE;
                this.lbtnMinimize.LinkColor = Colors.FORE_COLOR_WHITE;
                this.lbtnMinimize.ActiveLinkColor = Colors.FORE_COLOR_WHITE;

                this.lbtnHelp.BackColor = Colors.BACK_COLOR_RGB;
                this.lbtnHelp.Font = Colors.FONT_CLOSE_BTN;
                this.lbtnHelp.ForeColor = Colors.FORE_COLOR_WHITE;
                this.lbtnHelp.LinkColor = Colors.FORE_COLOR_WHITE;
                this.lbtnHelp.ActiveLinkColor = Colors.FORE_COLOR_WHITE;

                // The progress label is black on white, unlike the header above it.
                this.lblProgress.ForeColor = Colors.FORE_COLOR_BLACK;
                this.lblProgress.Font = Colors.FONT_LABEL;
                this.lblProgress.BackColor = Colors.BACK_COLOR_WHITE;

                // The action buttons swap the roles of the constants. FORE_COLOR_WHITE is used as
                // the background and BACK_COLOR_RGB as the text color, so they appear inverted
                // against the header.
                this.btnBack.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnBack.Font = Colors.FONT_LABEL;
                this.btnBack.ForeColor = Colors.BACK_COLOR_RGB;

                this.btnNext.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnNext.Font = Colors.FONT_LABEL;
                this.btnNext.ForeColor = Colors.BACK_COLOR_RGB;

                this.btnCancel.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnCancel.Font = Colors.FONT_LABEL;
                this.btnCancel.ForeColor = Colors.BACK_COLOR_RGB;

                // From here on, labels and radio buttons use FONT_LABEL with black text on white.
                // Text boxes and combo boxes use FONT_INPUT_CONTROLS instead.
                this.rdBtnKeyFile.BackColor = Colors.FORE_COLOR_WHITE;
                this.rdBtnKeyFile.Font = Colors.FONT_LABEL;
                this.rdBtnKeyFile.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblKeyFileLocation.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblKeyFileLocation.Font = Colors.FONT_LABEL;
                this.lblKeyFileLocation.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtWebKeyLocation.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtWebKeyLocation.Font = Colors.FONT_LABEL;
                this.txtWebKeyLocation.ForeColor = Colors.FORE_COLOR_BLACK;

                this.rdManualBtn.BackColor = Colors.FORE_COLOR_WHITE;
                this.rdManualBtn.Font = Colors.FONT_LABEL;
                this.rdManualBtn.ForeColor = Colors.FORE_COLOR_BLACK;

                this.btnWebBrowseKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnWebBrowseKey.Font = Colors.FONT_LABEL;
                this.btnWebBrowseKey.ForeColor = Colors.BACK_COLOR_RGB;

                this.lblDB.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblDB.Font = Colors.FONT_LABEL;
                this.lblDB.ForeColor = Colors.FORE_COLOR_BLACK;

                // lblSQLInfo is the only label drawn with COLOR_MANDATORY_ERROR, and it is in
                // italics. lblClientSQLVersion below is italic but black.
                this.lblSQLInfo.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblSQLInfo.Font = Colors.FONT_LABEL_Italic;
                this.lblSQLInfo.ForeColor = Colors.COLOR_MANDATORY_ERROR;

                this.lblClientSQLVersion.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblClientSQLVersion.Font = Colors.FONT_LABEL_Italic;
                this.lblClientSQLVersion.ForeColor = Colors.FORE_COLOR_BLACK;

                this.rbAccess.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbAccess.Font = Colors.FONT_LABEL;
                this.rbAccess.ForeColor = Colors.FORE_COLOR_BLACK;

                this.rbSQL.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbSQL.Font = Colors.FONT_LABEL;
                this.rbSQL.ForeColor = Colors.FORE_COLOR_BLACK;

                // Font and ForeColor are ambient in WinForms. A child control inside these group
                // boxes that is not styled here takes the group's FORE_COLOR_RGB and FONT_LABEL.
                this.gbFTP.BackColor = Colors.FORE_COLOR_WHITE;
                this.gbFTP.Font = Colors.FONT_LABEL;
                this.gbFTP.ForeColor = Colors.FORE_COLOR_RGB;

                this.gbSQL.BackColor = Colors.FORE_COLOR_WHITE;
                this.gbSQL.Font = Colors.FONT_LABEL;
                this.gbSQL.ForeColor = Colors.FORE_COLOR_RGB;

                this.lblFTPURL.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblFTPURL.Font = Colors.FONT_LABEL;
                this.lblFTPURL.ForeColor = Colors.FORE_COLOR_BLACK;

                // The FTP fields are styled in pairs: a label with FONT_LABEL, then its text box
                // with FONT_INPUT_CONTROLS.
                this.txtFTPURL.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtFTPURL.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtFTPURL.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblFTPPort.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblFTPPort.Font = Colors.FONT_LABEL;
                this.lblFTPPort.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtFTPPort.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtFTPPort.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtFTPPort.ForeColor = Colors.FORE_COLOR_BLACK;
                
                this.lblUser.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblUser.Font = Colors.FONT_LABEL;
                this.lblUser.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtFTPUser.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtFTPUser.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtFTPUser.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblPassword.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblPassword.Font = Colors.FONT_LABEL;
                this.lblPassword.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtFTPPassword.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtFTPPassword.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtFTPPassword.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblFTPAccountGroup.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblFTPAccountGroup.Font = Colors.FONT_LABEL;
                this.lblFTPAccountGroup.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtFTPAccountGroup.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtFTPAccountGroup.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtFTPAccountGroup.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblKey.Font = Colors.FONT_LABEL;
                this.lblKey.ForeColor = Colors.FORE_COLOR_BLACK;

                // txtEKey and txtKey get identical styling. ValidateFieldforDR and ValidateInput
                // check only txtKey.
                this.txtEKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtEKey.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtEKey.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtKey.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtKey.ForeColor = Colors.FORE_COLOR_BLACK;

                this.rbAsciiFormat.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbAsciiFormat.Font = Colors.FONT_LABEL;
                this.rbAsciiFormat.ForeColor = Colors.FORE_COLOR_BLACK;
                this.rbHexFormat.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbHexFormat.Font = Colors.FONT_LABEL;
                this.rbHexFormat.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblSQLServerName.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblSQLServerName.Font = Colors.FONT_LABEL;
                this.lblSQLServerName.ForeColor = Colors.FORE_COLOR_BLACK;

                // The instance combo and the server-name text box are styled alike. SQLValidation
                // reads only the combo's Text.
                this.cmbListofInstances.BackColor = Colors.FORE_COLOR_WHITE;
                this.cmbListofInstances.Font = Colors.FONT_INPUT_CONTROLS;
                this.cmbListofInstances.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtSQLServerName.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtSQLServerName.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtSQLServerName.ForeColor = Colors.FORE_COLOR_BLACK;
                

                this.rbUseWindowsAuthendication.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbUseWindowsAuthendication.Font = Colors.FONT_LABEL;
                this.rbUseWindowsAuthendication.ForeColor = Colors.FORE_COLOR_BLACK;
                this.rbUseSQLAuthendication.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbUseSQLAuthendication.Font = Colors.FONT_LABEL;
                this.rbUseSQLAuthendication.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblSQLUsername.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblSQLUsername.Font = Colors.FONT_LABEL;
                this.lblSQLUsername.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtSQLUsername.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtSQLUsername.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtSQLUsername.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblSQLPassword.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblSQLPassword.Font = Colors.FONT_LABEL;
                this.lblSQLPassword.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtSQLPassword.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtSQLPassword.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtSQLPassword.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblSQLDatabase.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblSQLDatabase.Font = Colors.FONT_LABEL;
                this.lblSQLDatabase.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtSQLDatabase.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtSQLDatabase.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtSQLDatabase.ForeColor = Colors.FORE_COLOR_BLACK;

                this.lblSQLDataFilePath.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblSQLDataFilePath.Font = Colors.FONT_LABEL;
                this.lblSQLDataFilePath.ForeColor = Colors.FORE_COLOR_BLACK;

                this.txtSQLDataFilePath.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtSQLDataFilePath.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtSQLDataFilePath.ForeColor = Colors.FORE_COLOR_BLACK;

                // Browse and Advanced buttons follow the inverted style of the Back/Next/Cancel
                // buttons.
                this.btnAdvanced.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnAdvanced.Font = Colors.FONT_LABEL;
                this.btnAdvanced.ForeColor = Colors.BACK_COLOR_RGB;

                this.lblRoot.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblRoot.Font = Colors.FONT_LABEL;
                this.lblRoot.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtRoot.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtRoot.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtRoot.ForeColor = Colors.FORE_COLOR_BLACK;
                this.btnBrowseRoot.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnBrowseRoot.Font = Colors.FONT_LABEL;
                this.btnBrowseRoot.ForeColor = Colors.BACK_COLOR_RGB;

                // The local-restore key fields: ValidateInput checks txtEncryptionKey when
                // bLocalRestore is set. txtEnKey is only styled here.
                this.lblEncryptionKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblEncryptionKey.Font = Colors.FONT_LABEL;
                this.lblEncryptionKey.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtEnKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtEnKey.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtEnKey.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtEncryptionKey.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtEncryptionKey.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtEncryptionKey.ForeColor = Colors.FORE_COLOR_BLACK;
                this.rbAscii.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbAscii.Font = Colors.FONT_LABEL;
                this.rbAscii.ForeColor = Colors.FORE_COLOR_BLACK;
                this.rbHex.BackColor = Colors.FORE_COLOR_WHITE;
                this.rbHex.Font = Colors.FONT_LABEL;
                this.rbHex.ForeColor = Colors.FORE_COLOR_BLACK;

                this.btnLocalAdvanced.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnLocalAdvanced.Font = Colors.FONT_LABEL;
                this.btnLocalAdvanced.ForeColor = Colors.BACK_COLOR_RGB;

                this.lblTemp.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblTemp.Font = Colors.FONT_LABEL;
                this.lblTemp.ForeColor = Colors.FORE_COLOR_BLACK;
                this.txtTemp.BackColor = Colors.FORE_COLOR_WHITE;
                this.txtTemp.Font = Colors.FONT_INPUT_CONTROLS;
                this.txtTemp.ForeColor = Colors.FORE_COLOR_BLACK;
                this.btnBrowseTemp.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnBrowseTemp.Font = Colors.FONT_LABEL;
                this.btnBrowseTemp.ForeColor = Colors.BACK_COLOR_RGB;

                this.lblEncryptMethod.BackColor = Colors.FORE_COLOR_WHITE;
                this.lblEncryptMethod.Font = Colors.FONT_LABEL;
                this.lblEncryptMethod.ForeColor = Colors.FORE_COLOR_BLACK;
                this.cmbEncrytMethod.BackColor = Colors.FORE_COLOR_WHITE;
                this.cmbEncrytMethod.Font = Colors.FONT_INPUT_CONTROLS;
                this.cmbEncrytMethod.ForeColor = Colors.FORE_COLOR_BLACK;

                // btnKeyFile is the last control styled. A throw anywhere earlier leaves it
                // unstyled.
                this.btnKeyFile.BackColor = Colors.FORE_COLOR_WHITE;
                this.btnKeyFile.Font = Colors.FONT_LABEL;
                this.btnKeyFile.ForeColor = Colors.BACK_COLOR_RGB;

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Ends every running process whose name matches, which can be more than one instance. A
        /// process that cannot be ended is only logged, and any other exception is swallowed, so
        /// the caller gets no sign of failure.
        /// </summary>
        public void FindKillProcess(string name)
        {
            try
            {
                // GetProcessesByName compares against the process name without its ".exe"
                // extension. When nothing matches, the array is empty and the loop does nothing.
                Process[] procs = Process.GetProcessesByName(name);

                // A throw from one Kill (the process has exited, or may not be ended) is logged,
                // and the processes later in the array are still ended.
                foreach (Process p in procs)
                {
                    try
                    {
                        p.Kill();
                    }
                    catch (Exception erKill)
                    {
                        // The log line includes the searched name and the exception message, so
                        // each failed Kill is recorded separately.
                        rbManager.WriteLog("Error in FindKillProcess(" + name + ") - " + erKill.Message, 0);
                    }
                }
            }
            catch (Exception er) { }
        }

        /// <summary>
        /// Checks the FTP group only while gbFTP is visible. When it is hidden, the result is true
        /// without looking at any field. The fields are checked in a fixed order: URL, port, login,
        /// password, group, key. Only the first empty one is reported and focused. For example,
        /// with both URL and password empty, only the URL message appears and the URL box gets
        /// focus.
        /// </summary>
        private bool ValidateFieldforDR()
        {
            try
            {
                if (gbFTP.Visible)
                {
                    // Only an exact empty string counts as missing. A value of spaces passes, and
                    // the port is not checked to be numeric here.
                    if (txtFTPURL == null || txtFTPURL.Text == "")
                    {
                        // The message text comes from the language file in rbManager.langfile,
                        // section "DR", key sMsg4, given together with an English string. The
                        // caption is left empty.
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg4","Please enter a valid FTP URL"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtFTPURL.Focus();
                        return false;
                    }
                    if (txtFTPPort == null || txtFTPPort.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg5","Please enter a valid FTP Port"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtFTPPort.Focus();
                        return false;
                    }
                    if (txtFTPUser == null || txtFTPUser.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg6","Please enter a valid FTP Login"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtFTPUser.Focus();
                        return false;
                    }
                    if (txtFTPPassword == null || txtFTPPassword.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg7","Please enter a valid FTP Password"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtFTPPassword.Focus();
                        return false;
                    }
                    if (txtFTPAccountGroup == null || txtFTPAccountGroup.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg8","Please enter a valid Group"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtFTPAccountGroup.Focus();
                        return false;
                    }
                    // The encryption key is part of the FTP group's check, so it is required only
                    // when that group is visible.
                    if (txtKey == null || txtKey.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg9","Please enter a valid EncryptionKey"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtKey.Focus();
                        return false;
                    }
                    // All six fields are non-empty.
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the checks is shown with its message appended to the
                // localized prefix. The method then returns false, so the caller treats it as
                // invalid input.
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg10","Error in Validation, Error: ") + ex.Message,
                    getcultureText(rbManager.langfile, "DR", "sMsg11", "Error in Validation"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Checks SQL fields only when rbSQL is checked; any other choice returns true. The server
        /// name, database and data file path are always required. The username and password are
        /// required only under SQL authentication. For example, with Windows authentication and the
        /// three fields filled, the result is true even when the username box is empty.
        /// </summary>
        private bool SQLValidation()
        {
            try
            {
                if (rbSQL.Checked)
                {
                    // The combo's Text holds either a typed or a selected entry, so a typed server
                    // name counts. txtSQLServerName is not looked at.
                    if (cmbListofInstances == null || cmbListofInstances.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg12", "Please enter a valid SQL ServerName"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        cmbListofInstances.Focus();
                        return false;
                    }
                    if (txtSQLDatabase == null || txtSQLDatabase.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg13", "Please enter a valid SQL Database"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtSQLDatabase.Focus();
                        return false;
                    }
                    // The data file path is only checked for being non-empty. Whether the path
                    // exists is not tested here.
                    if (txtSQLDataFilePath == null || txtSQLDataFilePath.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg14", "Please enter a valid SQL DataFilePath"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtSQLDataFilePath.Focus();
                        return false;
                    }
                    // Only the SQL-authentication choice adds the credential checks. The
                    // Windows-authentication radio button is not read.
                    if (rbUseSQLAuthendication.Checked)
                    {
                        if (txtSQLUsername == null || txtSQLUsername.Text == "")
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg15", "Please enter a valid SQL Username"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            txtSQLUsername.Focus();
                            return false;
                        }
                        if (txtSQLPassword == null || txtSQLPassword.Text == "")
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg16", "Please enter a valid SQL Password"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            txtSQLPassword.Focus();
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        // Windows authentication needs no credentials, so the three required
                        // fields suffice.
                        return true;
                    }
                }
                else
                {
                    // rbSQL is unchecked, for example when rbAccess is chosen, so there is nothing
                    // to check.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Shares the same localized error keys sMsg10 and sMsg11 as ValidateFieldforDR.
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg10","Error in Validation, Error: ") + ex.Message,
                    getcultureText(rbManager.langfile, "DR", "sMsg11", "Error in Validation"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Validates the restore inputs for one of two modes chosen by bLocalRestore, then checks
        /// the temp location for both modes. Along the way the FTP branch writes sUsername,
        /// sPassword, sAccount, strFTPURL, strFTPPort and intPort as soon as each value is read. So
        /// a later failed check returns false with the earlier fields already updated.
        /// </summary>
        private bool ValidateInput()
        {
            try
            {
                // In the local mode the root folder must exist on disk and an encryption key must
                // be typed. No FTP field is read.
                if (bLocalRestore)
                {
                    if (txtRoot.Text == null || txtRoot.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg17","Please enter a valid User Root Folder"),
                            getcultureText(rbManager.langfile, "DR", "sMsg18", "User Root Folder"), MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        txtRoot.Focus();
                        return false;
                    }
                    else if (!Directory.Exists(txtRoot.Text))
                    {
                        // A root path that does not exist gets the same message and focus as an
                        // empty one. The user cannot tell the two cases apart.
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg17", "Please enter a valid User Root Folder"),
                            getcultureText(rbManager.langfile, "DR", "sMsg18", "User Root Folder"), MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        txtRoot.Focus();
                        return false;
                    }
                    // The local mode reads txtEncryptionKey, while the FTP mode reads txtKey. The
                    // message keys differ only in caption.
                    if (txtEncryptionKey.Text == null || txtEncryptionKey.Text == "")
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg9", "Please enter a valid Encryption Key"),
                            getcultureText(rbManager.langfile, "DR", "lblEncryptionKey", "Encryption Key"), MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        txtEncryptionKey.Focus();
                        return false;
                    }
                }
                else
                {
                    // bWebRestoreInitialStage only changes the wording. In the initial stage the
                    // fields are treated as coming from a key file, so the user is asked for
                    // another key file rather than told to type the value.
                    if (txtFTPUser.Text == null || txtFTPUser.Text == "")
                    {
                        if (bWebRestoreInitialStage)
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg19","Key file doesn't have a FTP Login, Please select a valid key file"),
                                getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"),
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg21", "Please enter the FTP Login"),
                                getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        txtFTPUser.Focus();
                        return false;
                    }
                    else 
                        sUsername = txtFTPUser.Text;

                    // Same pattern as the login: the password is stored in sPassword only when
                    // non-empty.
                    if (txtFTPPassword.Text == null || txtFTPPassword.Text == "")
                    {
                        if (bWebRestoreInitialStage)
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg22", "Key file doesn't have a FTP password, Please select a valid key file"),
                                getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"),
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg23", "Please enter the FTP Password"),
                                getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        txtFTPPassword.Focus();
                        return false;
                    }
                    else
                        sPassword = txtFTPPassword.Text;

                    // An empty group box keeps whatever sAccount already holds. Only when sAccount
                    // is also empty does it become "TryAllAccounts". For example, if sAccount is
                    // "Sales" and the box is empty, it stays "Sales". A non-empty box always
                    // overwrites it.
                    if (txtFTPAccountGroup.Text == null || txtFTPAccountGroup.Text == "")
                    {
                        if (sAccount == null || sAccount == "")
                            sAccount = "TryAllAccounts";
                    }
                    else
                        sAccount = txtFTPAccountGroup.Text;

                    // The text box is used only as a fallback. Once strFTPURL holds a value, later
                    // edits to txtFTPURL are ignored here. For example, strFTPURL "a.example" with
                    // the box showing "b.example" keeps "a.example". The port below follows the
                    // same rule.
                    if (strFTPURL == null || strFTPURL == "")
                    {
                        strFTPURL = txtFTPURL.Text;
                    }

                    if (strFTPPort == null || strFTPPort == "")
                    {
                        strFTPPort = txtFTPPort.Text;
                    }

                    // Both the held value and the text box were empty. No control is focused, and
                    // the message points the user to the Advanced button instead.
                    if (strFTPURL == null || strFTPURL == "")
                    {
                          MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg24", "Please enter the Server Address, Click Advanced and Access Server Address"),
                            getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Asterisk);
                          return false;
                    }
                    if (strFTPPort == null || strFTPPort== "")
                    {
                          MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg25", "Please enter the Server Port, Click Advanced and Access Server Port"),
                            getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"),
                         MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                          return false;
                    }
                    try
                    {
                        // Convert.ToInt32 throws FormatException for text like "21a" and
                        // OverflowException for values beyond the int range, such as "3000000000".
                        // Any in-range integer, including "0", is accepted. The port text was
                        // checked non-empty just above.
                        intPort = Convert.ToInt32(strFTPPort);
                    }
                    catch (Exception er)
                    {
                        // The rethrown exception reaches the outer catch. Its English text is then
                        // shown after the localized "Error in Validation" prefix, and the method
                        // returns false.
                        throw new Exception("Please Enter a valid Port Number, Click Advanced and Access Server Port. Error: " + er.Message);
                    }
                    // The key is checked after the port is parsed. A bad port therefore hides a
                    // missing key until the port is corrected.
                    if (txtKey.Text == null || txtKey.Text == "")
                    {
                        if (bWebRestoreInitialStage)
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg26", "Key file doesn't have a Encryption Key, Please select a valid key file"),
                                getcultureText(rbManager.langfile, "DR", "sMsg20", "Client Restore"),
                           MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg27", "Please enter the Encryption Key"),
                            getcultureText(rbManager.langfile, "DR", "lblKey", "Encryption Key"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }

                        txtKey.Focus();
                        return false;
                    }
                }
                // Both modes reach this check. The temp folder is read from frmMyServer's text
                // box, not from this form's txtTemp.
                if (frmMyServer.txtTempLocation.Text == null || frmMyServer.txtTempLocation.Text == "")
                {
                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg28", "Please enter a valid Temp Location"),
                        getcultureText(rbManager.langfile, "DR", "sMsg29", "Temporary Location"), MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return false;
                }
                else
                {
                    // A missing folder is created rather than rejected. CreateDirectory also
                    // creates any missing parent folders. If it throws (for example on an invalid
                    // path or denied access), the outer catch shows the error and returns false.
                    if (!Directory.Exists(frmMyServer.txtTempLocation.Text))
                    {
                        Directory.CreateDirectory(frmMyServer.txtTempLocation.Text);
                        // The existence check is repeated after creation. If the folder is still
                        // absent, the user is sent to the Advanced button.
                        if (!Directory.Exists(frmMyServer.txtTempLocation.Text))
                        {
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg30", "Please enter a valid Temp Location, Click on the Advanced button to change the Temp Location"),
                               getcultureText(rbManager.langfile, "DR", "sMsg29", "Temporary Location"), MessageBoxButtons.OK,
                               MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached by any unexpected exception or by the rethrown port error. The method
                // reports it and returns false.
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg10","Error in Validation, Error: ") + ex.Message,
                    getcultureText(rbManager.langfile, "DR", "sMsg11", "Error in Validation"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Reached only when every check in the chosen branch and the temp-folder check passed.
            return true;
        } 
        
   
    }
}
