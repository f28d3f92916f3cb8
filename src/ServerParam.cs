/*
 * Shows a borderless dialog where the user picks an encryption method, a temp folder, an optional
 * root-folder override and a debug flag. On Load it styles the controls from Colors and hides the
 * override checkbox when an OverrideDR.INI file sits beside the executable. It also loads captions
 * from rbManager.langfile through getcultureText and, for cultures other than English US, moves
 * controls with SetLocation. The OK handler checks the temp folder, writes logging settings to
 * Manager and the override root to rbManager.strOverrideRoot, then closes. No handler sets
 * DialogResult, so a caller using ShowDialog gets Cancel whichever way the form closes and must
 * read the outcome from that shared state. The top panel's mouse handlers share isTopPanelDragged
 * and offset to drag the window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace garleRix
{
    public partial class ServerParam : Form
    {

        #region Private Variables

        /// <summary>
        /// True from a left-button press on the top panel until the button is released there.
        /// pnltopPanel_MouseMove moves the form only while this is true, so a move without a prior
        /// left press does nothing.
        /// </summary>
        private bool isTopPanelDragged = false;
        private string strServerAddress = null;
        private string strServerPort = null;
        private bool bChanged = false;
        /// <summary>
        /// Set only by PopulateInfo. When it is false, the hidden server address and port boxes are
        /// refilled from General.
        /// </summary>
        private bool bLocalRestore = false;
        /// <summary>
        /// Form location minus the cursor's screen position at the moment of the press. Every later
        /// cursor position plus this offset gives the new form location, so the grabbed point stays
        /// under the cursor.
        /// </summary>
        private Point offset;
        #endregion Private Variables

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first, because it creates the text boxes that the next two
        /// lines fill.
        /// </summary>
        public ServerParam()
        {
            InitializeComponent();
            // The address and port boxes are created hidden but are public, so the values copied
            // here from General can be read or changed from outside the form.
            txtServerAddress.Text = General.FTPURL;
            txtServerPort.Text = General.FTPPort;            
        }
        #endregion Constructor

        /// <summary>
        /// Applies the shared Colors fonts and colours on top of the designer values. Called from
        /// ServerParam_Load, so it overrides the designer's blue header text and close-button
        /// colours before the form is first shown.
        /// </summary>
        private void ControlStyle()
        {
            try
            {
                // The form background shows only in the few pixels around the panels, because the
                // body, top panel and one-pixel border panels cover almost all of the 422 by 250
                // client area.
                this.BackColor = Colors.BACK_COLOR_RGB;
                pnlBody.BackColor = Colors.FORE_COLOR_WHITE;

                lblHeader.ForeColor = Colors.FORE_COLOR_WHITE;
                lblHeader.Font = Colors.FONT_TOPBAR;
                lblHeader.BackColor = Colors.BACK_COLOR_RGB;

                // Setting BorderStyle to None here means the title bar is drawn only by colour,
                // with no panel frame.
                pnltopPanel.BackColor = Colors.PANEL_BACK_COLOR_RGB;
                pnltopPanel.BorderStyle = BorderStyle.None;

                btnClose.BackColor = Colors.BACK_COLOR_RGB;
                btnClose.Font = Colors.FONT_CLOSE_BTN;
                btnClose.ForeColor = Colors.FORE_COLOR_WHITE;

                // The link label is the visible close control: btnClose is created hidden, so
                // these lines style lbtnClose the same way for consistency.
                lbtnClose.BackColor = Colors.BACK_COLOR_RGB;
                lbtnClose.Font = Colors.FONT_CLOSE_BTN;
                lbtnClose.ForeColor = Colors.FORE_COLOR_WHITE;
                // Both LinkColor and ActiveLinkColor are set so the "X" stays white while idle and
                // while clicked, instead of using the link label's own link colours.
                lbtnClose.LinkColor = Colors.FORE_COLOR_WHITE;
                lbtnClose.ActiveLinkColor = Colors.FORE_COLOR_WHITE;

                grpServer.BackColor = Colors.FORE_COLOR_WHITE;
                grpServer.Font = Colors.FONT_LABEL;
                grpServer.ForeColor = Colors.FORE_COLOR_RGB;

                lblMethod.ForeColor = Colors.FORE_COLOR_BLACK;
                lblMethod.Font = Colors.FONT_LABEL;
                lblMethod.BackColor = Colors.BACK_COLOR_WHITE;

                cmbMethod.BackColor = Colors.FORE_COLOR_WHITE;
                cmbMethod.Font = Colors.FONT_INPUT_CONTROLS;
                cmbMethod.ForeColor = Colors.FORE_COLOR_BLACK;

                lblTempLOcation.BackColor = Colors.FORE_COLOR_WHITE;
                lblTempLOcation.Font = Colors.FONT_LABEL;
                lblTempLOcation.ForeColor = Colors.FORE_COLOR_BLACK;

                txtTempLocation.BackColor = Colors.FORE_COLOR_WHITE;
                txtTempLocation.Font = Colors.FONT_INPUT_CONTROLS;
                txtTempLocation.ForeColor = Colors.FORE_COLOR_BLACK;

                // OK, Cancel and the browse button start with a white face and coloured text. The
                // MouseEnter and MouseLeave handlers below swap these for OK and Cancel.
                btnBrowseTempLocation.BackColor = Colors.FORE_COLOR_WHITE;
                btnBrowseTempLocation.Font = Colors.FONT_LABEL;
                btnBrowseTempLocation.ForeColor = Colors.BACK_COLOR_RGB;

                cbOverrideDR.BackColor = Colors.FORE_COLOR_WHITE;
                cbOverrideDR.Font = Colors.FONT_LABEL;
                cbOverrideDR.ForeColor = Colors.FORE_COLOR_BLACK;

                lblRoot.BackColor = Colors.FORE_COLOR_WHITE;
                lblRoot.Font = Colors.FONT_LABEL;
                lblRoot.ForeColor = Colors.FORE_COLOR_BLACK;

                txtRoot.BackColor = Colors.FORE_COLOR_WHITE;
                txtRoot.Font = Colors.FONT_INPUT_CONTROLS;
                txtRoot.ForeColor = Colors.FORE_COLOR_BLACK;

                btnOK.BackColor = Colors.FORE_COLOR_WHITE;
                btnOK.Font = Colors.FONT_LABEL;
                btnOK.ForeColor = Colors.BACK_COLOR_RGB;

                btnCancel.BackColor = Colors.FORE_COLOR_WHITE;
                btnCancel.Font = Colors.FONT_LABEL;
                btnCancel.ForeColor = Colors.BACK_COLOR_RGB;

                // chkDebug is added to grpServer in the designer, so it gets the same
                // white-on-group styling as the other checkbox.
                chkDebug.BackColor = Colors.FORE_COLOR_WHITE;
                chkDebug.Font = Colors.FONT_LABEL;
                chkDebug.ForeColor = Colors.FORE_COLOR_BLACK;

            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so a styling failure ends ServerParam_Load
                // before the override check and localization run.
                throw;
            }
        }

        /// <summary>
        /// Lets a caller say whether the restore is local. Passing false also reloads the hidden
        /// server fields from General, which picks up any change made since the constructor ran.
        /// </summary>
        public void PopulateInfo(bool bLocal)
        {
            bLocalRestore = bLocal;
            // When bLocal is true the server boxes keep whatever the constructor or a caller last
            // put in them.
            if (!bLocalRestore)
            {
                txtServerAddress.Text = General.FTPURL;
                txtServerPort.Text = General.FTPPort;
            }
        }
        #region Control Events

        /// <summary>
        /// The link label is the visible close control. Closing here leaves
        /// rbManager.strOverrideRoot and the Manager log settings unchanged.
        /// </summary>
        private void lbtnClose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// btnClose is hidden in the designer, so this handler runs only if other code makes it
        /// visible.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs three steps in order: the debug flag, then the temp folder check, then the root
        /// override. A failed temp folder check returns early, so the override step and the close
        /// run only for an accepted path.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a checked box writes anything. Leaving it unchecked does not reset
                // Manager.RestoreDevLog or RestoreLogLevel, so values set earlier stay in place.
                if (chkDebug.Checked)
                {
                    Manager.RestoreDevLog = "True";
                    // The enum member is cast to int because RestoreLogLevel is assigned an int
                    // value here.
                    Manager.RestoreLogLevel = (int)rbManager.Log_Level.Log_Trace;
                }
            }
            catch(Exception gble)
            { }

            // Any exception inside this block is caught and ignored. Execution then continues to
            // the override step as if the path had passed.
            try
            {
                // Trim is applied before the test, so a path of only spaces counts as empty and
                // ends up in the else branch below.
                if ((!string.IsNullOrEmpty(txtTempLocation.Text.Trim())))
                {
                    // USERPROFILE is read on each click, not cached. If it is unset or empty, the
                    // profile test is skipped and any non-blank path is accepted.
                    string strUserProfile = System.Environment.GetEnvironmentVariable("USERPROFILE");

                    if (!string.IsNullOrEmpty(strUserProfile) && !string.IsNullOrEmpty(txtTempLocation.Text.Trim()))
                    {
                        // This is a plain substring test that ignores case, as Windows paths do.
                        // For example, with USERPROFILE "C:\Users\op", the path "c:\users\OP\tmp"
                        // is rejected, and so is any path that contains that text anywhere.
                        if (txtTempLocation.Text.Trim().IndexOf(strUserProfile, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // A rejected path is cleared and focused, and the handler returns with
                            // the form still open, so the user must pick another folder.
                            MessageBox.Show("Please choose a valid Temp Location", "Temp Location", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            txtTempLocation.Text = "";
                            txtTempLocation.Focus();
                            return;
                        }
                    }
                }

                else
                {
                    // An empty field is only focused, not cleared, since there is nothing to
                    // clear. The return keeps the form open.
                    MessageBox.Show("Please choose a valid Temp Location", "Temp Location", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    txtTempLocation.Focus();
                    return;
                }
            }
            catch (Exception gblEx)
            { }

            // When cbOverrideDR is hidden because OverrideDR.INI exists, it keeps its unchecked
            // state unless other code changes it, so the else branch runs and the override root is
            // cleared.
            if (cbOverrideDR.Checked)
            {
                // The test uses the trimmed text, but the next line stores txtRoot.Text untrimmed.
                // For example, "  Data " passes and is stored with its spaces.
                if (txtRoot.Text.Trim() != "")
                {
                    rbManager.strOverrideRoot = txtRoot.Text;
                    this.Close();
                }
                else
                {
                    // On a blank root the shared override is cleared before the message, and the
                    // form stays open with focus on txtRoot.
                    rbManager.strOverrideRoot = "";
                    // Message and caption come from the DR section of the language file under keys
                    // sMsg17 and sMsg18, with the English strings passed as defaults.
                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg17", "Please enter a valid User Root Folder"), getcultureText(rbManager.langfile, "DR", "sMsg18", "User Root Folder"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtRoot.Focus();
                }
            }
            else
            {
                // With the override off, any root typed earlier is discarded and an empty override
                // is published before closing.
                rbManager.strOverrideRoot = "";
                this.Close();
            }
        }
        /// <summary>
        /// bChanged is only written here in the shown code. Cancel closes without touching
        /// rbManager.strOverrideRoot or the Manager log settings.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            bChanged = false;
            this.Close();
        }

        /// <summary>
        /// Lets the user pick the temp folder and runs the same profile test as OK at once. Unlike
        /// OK it never returns early, because there is nothing after the check to skip.
        /// </summary>
        private void btnBrowseTempLocation_Click(object sender, EventArgs e)
        {
            // If the dialog is dismissed with anything other than OK, the text box keeps its
            // previous value and no check runs.
            if (DialogResult.OK == fldrBrowserDlg.ShowDialog())
            {
                // The chosen path is written into the box before it is checked, so a rejected
                // choice is briefly in the field until it is cleared below.
                txtTempLocation.Text = fldrBrowserDlg.SelectedPath;      
                    
                try
                {
                    // SelectedPath from a confirmed dialog is usually non-empty, so the else
                    // branch below covers the rare empty result.
                    if ((!string.IsNullOrEmpty(txtTempLocation.Text.Trim())))
                    {
                        string strUserProfile = System.Environment.GetEnvironmentVariable("USERPROFILE");

                        if (!string.IsNullOrEmpty(strUserProfile) && !string.IsNullOrEmpty(txtTempLocation.Text.Trim()))
                        {
                            // String.Contains compares ordinally and case-sensitively, so this
                            // only catches paths whose casing matches USERPROFILE exactly.
                            // btnOK_Click tests again ignoring case before the form closes.
                            if (txtTempLocation.Text.Trim().Contains(strUserProfile))
                            {
                                // A rejected folder is cleared so that OK will report an empty
                                // temp location unless the user picks or types another one.
                                MessageBox.Show("Please choose a valid Temp Location", "Temp Location", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                txtTempLocation.Text = "";
                                txtTempLocation.Focus();
                            }
                        }
                    }

                    else
                    {
                        // The empty result is reported but not cleared, and the handler simply
                        // ends.
                        MessageBox.Show("Please choose a valid Temp Location", "Temp Location", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        txtTempLocation.Focus();
                    }
                }
                catch (Exception gExE)
                { }
            }
        }

        #endregion Control Events
        /// <summary>
        /// Order matters: styling first, then override visibility, then captions and per-culture
        /// layout. Loadculture may move the controls that the earlier steps have just styled and
        /// shown or hidden.
        /// </summary>
        private void ServerParam_Load(object sender, EventArgs e)
        {
            ControlStyle();
            // The override marker is looked for in the folder of the running executable, not in
            // the working directory, so starting the program from elsewhere does not change the
            // result.
            string s = Path
                .GetDirectoryName(System.Windows.Forms.Application
                .ExecutablePath);
            // rbManager.AppendBS joins the folder and the file name. The name is compared by
            // File.Exists, which on Windows ignores case.
            s = rbManager.AppendBS(s) + "OverrideDR.INI";
            // When the marker file exists the override option is hidden, so the user cannot turn
            // it on from this form.
            if (System.IO.File.Exists(s))
            {
                cbOverrideDR.Visible = false;
            }
            else
            {
                cbOverrideDR.Visible = true;
            }
            // cbOverrideDR starts unchecked, so on a fresh form both root controls are hidden
            // until the box is ticked. cbOverrideDR_CheckedChanged keeps them in step afterwards.
            txtRoot.Visible = cbOverrideDR.Checked;
            lblRoot.Visible = cbOverrideDR.Checked;
            // Localization runs last, so translated captions and culture positions replace both
            // the designer text and the styling-time layout.
            Loadculture();
        }

        /// <summary>
        /// Any button release on the panel ends the drag, not only the left one.
        /// </summary>
        private void pnltopPanel_MouseUp(object sender, MouseEventArgs e)
        {
            isTopPanelDragged = false;
        }

        /// <summary>
        /// Only a left press starts a drag. A right or middle press also cancels any drag in
        /// progress.
        /// </summary>
        private void pnltopPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isTopPanelDragged = true;
                // e.X and e.Y are relative to the top panel. They are turned into a screen point
                // so they can be compared with the form's screen location.
                Point pointStartPosition = this.PointToScreen(new Point(e.X, e.Y));
                offset = new Point();
                // For example, form at screen (100, 100) and press at screen (150, 110) gives
                // offset (-50, -10).
                offset.X = this.Location.X - pointStartPosition.X;
                offset.Y = this.Location.Y - pointStartPosition.Y;
            }
            else
                isTopPanelDragged = false;
        }

        /// <summary>
        /// Fired for every cursor move over the panel. With the example offset (-50, -10), a cursor
        /// at screen (200, 130) places the form at (150, 120).
        /// </summary>
        private void pnltopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (isTopPanelDragged)
            {
                // The panel's own PointToScreen is used because the event coordinates belong to
                // pnltopPanel.
                Point newPoint = pnltopPanel.PointToScreen(new Point(e.X, e.Y));
                // Point.Offset adds the offset in place, turning the cursor's screen point into
                // the form's new top-left corner.
                newPoint.Offset(offset);
                this.Location = newPoint;
            }
        }

        /// <summary>
        /// Hiding the root controls keeps their text. btnOK_Click ignores that text while the box
        /// is unchecked, and clears the shared override instead.
        /// </summary>
        private void cbOverrideDR_CheckedChanged(object sender, EventArgs e)
        {
            txtRoot.Visible = cbOverrideDR.Checked;
            lblRoot.Visible = cbOverrideDR.Checked;
        }

        /// <summary>
        /// Inverts the OK colours on hover: coloured face with white text. btnOK_MouseLeave
        /// restores a white face.
        /// </summary>
        private void btnOK_MouseEnter(object sender, EventArgs e)
        {
            btnOK.BackColor = Colors.BACK_COLOR_RGB;
            btnOK.Font = Colors.FONT_LABEL;
            btnOK.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        /// <summary>
        /// The leave colours come from BACK_COLOR_WHITE and FORE_COLOR_RGB, while ControlStyle uses
        /// FORE_COLOR_WHITE and BACK_COLOR_RGB for the same button.
        /// </summary>
        private void btnOK_MouseLeave(object sender, EventArgs e)
        {
            btnOK.BackColor = Colors.BACK_COLOR_WHITE;
            btnOK.Font = Colors.FONT_LABEL;
            btnOK.ForeColor = Colors.FORE_COLOR_RGB;
        }

        /// <summary>
        /// Same hover inversion as OK, applied to Cancel.
        /// </summary>
        private void btnCancel_MouseEnter(object sender, EventArgs e)
        {
            btnCancel.BackColor = Colors.BACK_COLOR_RGB;
            btnCancel.Font = Colors.FONT_LABEL;
            btnCancel.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        private void btnCancel_MouseLeave(object sender, EventArgs e)
        {
            btnCancel.BackColor = Colors.BACK_COLOR_WHITE;
            btnCancel.Font = Colors.FONT_LABEL;
            btnCancel.ForeColor = Colors.FORE_COLOR_RGB;
        }

        /// <summary>
        /// MouseHover fires only after the cursor has rested on the label for a moment, so the
        /// highlight appears with a short delay, while MouseLeave resets it at once.
        /// </summary>
        private void lbtnClose_MouseHover(object sender, EventArgs e)
        {
            lbtnClose.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSEOVER;
        }

        private void lbtnClose_MouseLeave(object sender, EventArgs e)
        {
            lbtnClose.BackColor = Colors.BACK_COLOR_CONTROL_BOX_MOUSELEAVE;
        }

        #region Load Culture

        /// <summary>
        /// Reads each caption from the DR section of rbManager.langfile, passing the English text
        /// as the default. Then, for any culture other than English US, it moves controls to fit
        /// longer captions.
        /// </summary>
        private void Loadculture()
        {
            try
            {
                // The header and the group box both fall back to "Server Parameters" but use
                // separate keys, so a language file can word them differently.
                lblHeader.Text = getcultureText(rbManager.langfile, "DR", "lblHeaderserverparam", "Server Parameters");
                grpServer.Text = getcultureText(rbManager.langfile, "DR", "grpServer", "Server Parameters");
                lblMethod.Text = getcultureText(rbManager.langfile, "DR", "lblMethod", "Encryption Method");
                lblTempLOcation.Text = getcultureText(rbManager.langfile, "DR", "lblTempLOcation", "Temp Location");
                cbOverrideDR.Text = getcultureText(rbManager.langfile, "DR", "cbOverrideDR", "Override DR");
                lblRoot.Text = getcultureText(rbManager.langfile, "DR", "lblRootserverparam", "Root Folder");
                btnOK.Text = getcultureText(rbManager.langfile, "DR", "btnOKserverparam", "OK");
                btnCancel.Text = getcultureText(rbManager.langfile, "DR", "btnCancelserverparam", "Cancel");

                // A null culture or "English US" keeps the designer layout. Any other name goes to
                // SetLocation, which leaves the layout alone for names it has no case for.
                if (rbManager.gCulture != null && rbManager.gCulture != "English US")
                {
                    SetLocation(rbManager.gCulture);
                }
            }
            catch (Exception eX)
            {
                // Only an exception thrown outside getcultureText lands here. getcultureText
                // catches and logs its own, so most read failures show up as empty captions
                // instead.
                Manager.WriteLog("Excp(Loadculture()) : " + eX.Message, (int)rbManager.Log_Level.Log_Standard);
            }
        }

        /// <summary>
        /// Sets absolute positions and sizes per culture name. The frame panels and buttons get the
        /// designer values again, while the group's inner controls move 8 pixels lower than the
        /// designer places them. Names not listed match no case and nothing moves.
        /// </summary>
        private void SetLocation(string sCulture)
        {
            try
            {
                switch (sCulture)
                {
                    // For example, lblMethod goes from the designer's (42, 21) to (42, 29), and
                    // cmbMethod from (170, 18) to (170, 26). That is the same 8-pixel drop used
                    // for every row in the group.
                    case "English US":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(42, 29);
                        this.lblMethod.Size = new System.Drawing.Size(96, 13);
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(69, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(78, 13);
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(63, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(244, 101);
                        this.txtRoot.Size = new System.Drawing.Size(118, 20);
                        // OK and Cancel keep their designer positions in every case, since they
                        // sit in pnlBody outside grpServer.
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // The seven non-English cases set identical values. Labels move left to x 33
                    // with fixed widths so longer translated captions can wrap.
                    case "French (Canadian)":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        // AutoSize is turned off after the size is set, so the 133 by 26 box stays
                        // fixed and text that does not fit wraps onto a second line instead of
                        // widening the label over cmbMethod at x 170.
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        // The temp label gets 28 pixels of height for two lines of text and ends
                        // at x 166, just left of the text box at x 170.
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        // The checkbox moves 27 pixels left, from 63 to 36, to give its translated
                        // text more room before lblRoot at x 167.
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        // txtRoot starts 21 pixels further right and is 21 pixels narrower, so its
                        // right edge stays at 265 + 97 = 362, the same as 244 + 118 in the English
                        // layout.
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // Same values as the French (Canadian) case.
                    case "German":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // Same values as the French (Canadian) case.
                    case "Hungarian":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // Same values as the French (Canadian) case.
                    case "Italian":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // Same values as the French (Canadian) case.
                    case "Portuguese":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // Same values as the French (Canadian) case.
                    case "Spanish (Spanish)":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                    // Same values as the French (Canadian) case.
                    case "Swedish":
                        this.pnltopPanel.Location = new System.Drawing.Point(1, 0);
                        this.pnltopPanel.Size = new System.Drawing.Size(420, 39);
                        this.pnlControls.Location = new System.Drawing.Point(336, 11);
                        this.pnlControls.Size = new System.Drawing.Size(78, 16);
                        this.pnlBody.Location = new System.Drawing.Point(2, 40);
                        this.pnlBody.Size = new System.Drawing.Size(418, 208);
                        this.pnlRight.Location = new System.Drawing.Point(421, -4);
                        this.pnlRight.Size = new System.Drawing.Size(1, 254);
                        this.pnlLeft.Location = new System.Drawing.Point(0, -6);
                        this.pnlLeft.Size = new System.Drawing.Size(1, 257);
                        this.pnlBottom.Location = new System.Drawing.Point(1, 249);
                        this.pnlBottom.Size = new System.Drawing.Size(423, 1);
                        this.pnlTop.Location = new System.Drawing.Point(0, -3);
                        this.pnlTop.Size = new System.Drawing.Size(423, 1);
                        this.grpServer.Location = new System.Drawing.Point(6, 17);
                        this.grpServer.Size = new System.Drawing.Size(404, 145);
                        this.lblHeader.Location = new System.Drawing.Point(11, 10);
                        this.lblHeader.Size = new System.Drawing.Size(135, 19);
                        this.lblMethod.Location = new System.Drawing.Point(33, 29);
                        this.lblMethod.Size = new System.Drawing.Size(133, 26);
                        this.lblMethod.AutoSize = false;
                        this.cmbMethod.Location = new System.Drawing.Point(170, 26);
                        this.cmbMethod.Size = new System.Drawing.Size(192, 21);
                        this.lblTempLOcation.Location = new System.Drawing.Point(33, 68);
                        this.lblTempLOcation.Size = new System.Drawing.Size(133, 28);
                        this.lblTempLOcation.AutoSize = false;
                        this.txtTempLocation.Location = new System.Drawing.Point(170, 65);
                        this.txtTempLocation.Size = new System.Drawing.Size(155, 20);
                        this.btnBrowseTempLocation.Location = new System.Drawing.Point(330, 67);
                        this.btnBrowseTempLocation.Size = new System.Drawing.Size(32, 20);
                        this.cbOverrideDR.Location = new System.Drawing.Point(36, 103);
                        this.cbOverrideDR.Size = new System.Drawing.Size(85, 17);
                        this.lblRoot.Location = new System.Drawing.Point(167, 104);
                        this.lblRoot.Size = new System.Drawing.Size(62, 13);
                        this.txtRoot.Location = new System.Drawing.Point(265, 101);
                        this.txtRoot.Size = new System.Drawing.Size(97, 20);
                        this.btnOK.Location = new System.Drawing.Point(215, 171);
                        this.btnOK.Size = new System.Drawing.Size(93, 26);
                        this.btnCancel.Location = new System.Drawing.Point(316, 171);
                        this.btnCancel.Size = new System.Drawing.Size(93, 26);
                        break;
                }
            }
            catch (Exception eX)
            {
                // A failure part way through leaves the controls set before it in their new places
                // and the rest where they were.
                Manager.WriteLog("Excp(SetLocation()) : " + eX.Message, (int)rbManager.Log_Level.Log_Standard);
            }

        }

        #endregion Load Culture

        #region Common Functions

        /// <summary>
        /// Opens the language file named by sCulturelocation on every call and reads one key from
        /// one section. Loadculture and the OK handler both rely on it for their text.
        /// </summary>
        public string getcultureText(string sCulturelocation, string sSection, string sKey, string sdefaultValue)
        {
            IniFile IniObj = null;
            // Starts as string.Empty. If the IniFile constructor or the read throws, it is never
            // reassigned, so the caller gets an empty string rather than sdefaultValue.
            string sGetFileValue = string.Empty;
            try
            {
                // Load the localized ini file
                IniObj = new IniFile(sCulturelocation);
                // A null path on the loaded object means no file was set, and the default text is
                // returned without reading.
                if (IniObj.path != null)
                {
                    // Read value from the ini file with the specific key
                    sGetFileValue = IniObj.IniReadValue(sSection, sKey, sdefaultValue);
                }
                else
                {
                    sGetFileValue = sdefaultValue;
                }
            }
            catch (Exception eX)
            {
                // The exception is logged at standard level and not rethrown, so callers always
                // get a string back.
                IniObj = null;
                Manager.WriteLog("Excp(getcultureText()) : " + eX.Message, (int)rbManager.Log_Level.Log_Standard);
            }
            // Dropping the reference here covers both the success and the failure path; the object
            // holds no handle shown in this code that would need disposing.
            IniObj = null;
            // Either the value read from the file, sdefaultValue when the path is null, or an
            // empty string after an exception.
            return sGetFileValue;
        }

        #endregion Common Functions
    }
}
