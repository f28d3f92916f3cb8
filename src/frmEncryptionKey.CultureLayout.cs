/*
 * Repositions and resizes the controls of frmEncryptionKey for a culture name passed as a string,
 * using fixed pixel coordinates for each language. SetLocation switches on the exact culture text.
 * "English US" gets a full layout, and six other cultures share a partial layout that is nearly
 * identical value for value. After the switch, lblClientSQLVersion is moved for every value other
 * than "English US". The non-English cases only touch the database, FTP and SQL controls and
 * btnWebBrowseKey, so every other control keeps whatever layout it already has. Any exception is
 * caught and handed to rbManager.WriteLog instead of reaching the caller.
 */
using System;
using System.Drawing;

namespace garleRix
{
	public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "english us" or "French" hit no case. A null or
        /// unknown culture changes nothing inside the switch but still moves lblClientSQLVersion,
        /// because both differ from "English US". Calls do not undo each other: "English US" never
        /// resets the Size or AutoSize values the other cases assign to labels, text boxes and
        /// cmbListofInstances, so switching back keeps them. As with any WinForms control property
        /// write, call it on the UI thread once the controls exist.
        /// </summary>
        private void SetLocation(string sCulture)
        {
            // The try wraps every assignment. If one throws, the assignments before it stay
            // applied and the rest are skipped, leaving a partly arranged form rather than an
            // error for the caller.
            try
            {
                // There is no default branch. The six non-English blocks repeat the same
                // assignments and differ only in lblDB's x: 18 for French (Canadian), Portuguese
                // and Spanish (Spanish), and 58 for German, Hungarian, Italian and Swedish. A
                // layout change for those cultures therefore has to be copied into all six.
                switch (sCulture)
                {
                    // Only this case sets the form's own Size, the thin edge panels, the three
                    // page groups, the key-file controls, lblHeader, the navigation buttons and
                    // the progress controls. Every other culture inherits those values from
                    // whatever set them before, including an earlier "English US" call.
                    case "English US":
                        // The form is 760 by 444. The one-pixel panels below are placed on its
                        // outer rows and columns: x 0 and 759, y 0 and 443.
                        this.Size = new System.Drawing.Size(760, 444);
                        // pnltopPanel starts at y 1, just under the one-pixel pnlTop strip at y 0.
                        // It spans the full 760 width and is 39 high, so it ends at y 40.
                        pnltopPanel.Location = new System.Drawing.Point(0, 1);
                        pnltopPanel.Size = new System.Drawing.Size(760, 39);
                        // The right edge is 679 + 78 = 757, three pixels inside the 760 width used
                        // for the form and pnltopPanel. The bottom is 9 + 23 = 32, inside the
                        // 39-pixel height of that band.
                        pnlControls.Location = new System.Drawing.Point(679, 9);
                        pnlControls.Size = new System.Drawing.Size(78, 23);
                        // One pixel wide at x 759, this panel covers the last column of a 760-wide
                        // form. Starting at y -9 with height 453, it spans -9 to 444, so it
                        // reaches past the top of the form.
                        pnlRightPanel.Location = new System.Drawing.Point(759, -9);
                        pnlRightPanel.Size = new System.Drawing.Size(1, 453);
                        // pnlLeftPanel covers column 0 from y -3 down to 443, a height of 446.
                        pnlLeftPanel.Location = new System.Drawing.Point(0, -3);
                        pnlLeftPanel.Size = new System.Drawing.Size(1, 446);
                        // pnlBottom sits on row 443, the last row of a 444-high form, and is 761
                        // wide, one pixel more than the form. pnlTop mirrors it on row 0 with the
                        // same width.
                        pnlBottom.Location = new System.Drawing.Point(0, 443);
                        pnlBottom.Size = new System.Drawing.Size(761, 1);
                        pnlTop.Location = new System.Drawing.Point(0, 0);
                        pnlTop.Size = new System.Drawing.Size(761, 1);
                        // grpWebInput, grpRestore and grpProgress all get the same rectangle,
                        // (18,14) at 724 by 344. The three occupy one area ending at x 742 and y
                        // 358, and the buttons start at y 365, clear of that bottom edge.
                        grpWebInput.Location = new System.Drawing.Point(18, 14);
                        grpWebInput.Size = new System.Drawing.Size(724, 344);

                        // lblHeader is placed at (11,9). No other culture moves it, so this
                        // position applies everywhere once "English US" has run.
                        lblHeader.Location = new System.Drawing.Point(11,9);

                        // rdBtnKeyFile sits at x 188. lblKeyFileLocation is 16 pixels further
                        // right and 28 lower, at (204,130). txtWebKeyLocation is below it at
                        // (207,150), on the same row as btnWebBrowseKey at x 408. rdManualBtn
                        // shares rdBtnKeyFile's x of 188.
                        rdBtnKeyFile.Location = new Point(188, 102);

                        lblKeyFileLocation.Location = new Point(204, 130);

                        txtWebKeyLocation.Location = new Point(207, 150);

                        //rdManualBtn
                        rdManualBtn.Location = new Point(188, 206);

                        //END rdManualBtn

                        //Buttons
                        btnBack.Location = new Point(18, 365);
                        // btnBack is 26 high at y 365, while btnNext and btnCancel are 25 high at
                        // y 366. All three end on the same bottom edge, since 365 + 26 = 391 and
                        // 366 + 25 = 391.
                        btnBack.Size = new System.Drawing.Size(75, 26);

                        btnNext.Location = new Point(583, 366);
                        btnNext.Size = new System.Drawing.Size(75, 25);

                        // btnCancel ends at 667 + 75 = 742, the same right edge as the 724-wide
                        // groups that start at 18. btnNext ends at 658, leaving a 9-pixel gap
                        // before btnCancel, and btnBack's x of 18 matches the groups' left edge.
                        btnCancel.Location = new Point(667, 366);
                        btnCancel.Size = new System.Drawing.Size(75, 25);

                        // In this layout the browse button is 129 wide and ends at 537. The other
                        // cultures widen it to 217, ending at 625, and a later "English US" call
                        // brings it back to 129.
                        btnWebBrowseKey.Location =new Point(408, 150);
                        btnWebBrowseKey.Size =new System.Drawing.Size(129, 22);

                        // Here btnAdvanced ends at 155 + 91 = 246. The other cultures move it to x
                        // 163 so it ends at 254, the same right edge as their 120-wide FTP text
                        // boxes at x 134.
                        btnAdvanced.Location = new Point(155, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);
                        //END Button

                        //Restore panel
                        grpRestore.Location = new System.Drawing.Point(18, 14);
                        // grpRestore receives exactly the rectangle given to grpWebInput, so
                        // changing one without the other makes the pages differ in size.
                        grpRestore.Size =  new System.Drawing.Size(724, 344);

                        // gbDB spans x 10 to 714 and y 10 to 52, leaving 10 pixels on each side of
                        // the 724 width given to grpRestore. gbFTP (x 10 to 286) and gbSQL (x 294
                        // to 714) sit side by side from y 58 with an 8-pixel gap. Both end at 58 +
                        // 276 = 334, 10 pixels above the 344 height.
                        gbDB.Location = new Point(10, 10);
                        gbDB.Size = new Size(704, 42);

                        gbFTP.Location = new Point(10, 58);
                        gbFTP.Size = new System.Drawing.Size(276, 276);

                        gbSQL.Location = new Point(294, 58);
                        gbSQL.Size = new System.Drawing.Size(420, 276);

                        // English places lblDB at x 261, with rbAccess at 331 and rbSQL at 397 on
                        // row 15. The other cultures move both radio buttons 200 pixels left and 5
                        // up, to 131 and 197 on row 10, and move lblDB to 18 or 58.
                        lblDB.Location = new System.Drawing.Point(261, 16);

                        rbAccess.Location = new System.Drawing.Point(331, 15);

                        rbSQL.Location = new System.Drawing.Point(397, 15);

                        // FTP labels in English sit at differing x values (48, 45, 80, 57, 75,
                        // 28), while all text boxes start at x 126. Row tops run 27, 60, 94, 128,
                        // 165, 201, and each label sits 2 or 3 pixels below its box.
                        lblFTPURL.Location = new System.Drawing.Point(48, 30);
                        txtFTPURL.Location = new Point(126, 27);

                        lblFTPPort.Location = new System.Drawing.Point(45, 63);
                        txtFTPPort.Location = new Point(126, 60);

                        lblUser.Location = new System.Drawing.Point(80, 96);
                        txtFTPUser.Location = new Point(126, 94);

                        lblPassword.Location = new System.Drawing.Point(57, 131);
                        txtFTPPassword.Location = new Point(126, 128);

                        lblFTPAccountGroup.Location = new System.Drawing.Point(75, 168);
                        txtFTPAccountGroup.Location = new Point(126, 165);

                        // English US positions txtEKey but never txtKey. Only the other cultures
                        // place txtKey, and they put it on top of txtEKey.
                        lblKey.Location = new System.Drawing.Point(28, 204);
                        txtEKey.Location = new Point(126, 201);

                        // rbAsciiFormat is at x 31 here and at 21 in every other culture.
                        // rbHexFormat stays at 93 in all of them.
                        rbAsciiFormat.Location = new System.Drawing.Point(31, 238);
                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        
                        // SQL inputs in English all start at x 111, with rows at 26, 60, 93, 129,
                        // 165 and 200. Labels and inputs get no Size or AutoSize here, so sizes
                        // applied by another culture remain if one ran first.
                        lblSQLServerName.Location = new System.Drawing.Point(45, 29);
                        cmbListofInstances.Location = new System.Drawing.Point(111, 26);

                        // The two authentication radio buttons share row 60. Only the Windows one
                        // moves between layouts (111 here, 102 elsewhere); the SQL one stays at
                        // 273 in every case.
                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(111, 60);
                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(34, 96);
                        txtSQLUsername.Location = new System.Drawing.Point(111, 93);

                        lblSQLPassword.Location = new System.Drawing.Point(38, 132);
                        txtSQLPassword.Location = new System.Drawing.Point(111, 129);

                        lblSQLDatabase.Location = new System.Drawing.Point(40, 168);
                        txtSQLDatabase.Location = new System.Drawing.Point(111, 165);

                        // lblSQLDataFilePath starts at x 18, further left than the other SQL
                        // labels (34 to 45). Its row at 200 is the last SQL row in this layout.
                        lblSQLDataFilePath.Location = new System.Drawing.Point(18, 203);
                        txtSQLDataFilePath.Location = new System.Drawing.Point(111, 200);
                        //Progress
                        grpProgress.Location = new Point(18,14);
                        grpProgress.Size= new System.Drawing.Size(724, 344);

                        // lblProgress sits at y 149 with prgDisaster 24 pixels below it and 3
                        // pixels further right. No other culture touches these two controls.
                        lblProgress.Location = new System.Drawing.Point(7, 149);
                        prgDisaster.Location = new System.Drawing.Point(10, 173);
                        //ENDPROgress
                        //END Restore panel
                        break;
                    // This case and the five after it set no form size, no edge panels, no page
                    // groups and no navigation buttons. Those keep the values the controls already
                    // had, which may come from an earlier "English US" call.
                    case "French (Canadian)":

                        // Widened to 217, the button runs from x 408 to 625. Its y of 150 keeps it
                        // on the row of txtWebKeyLocation, whose position only the English case
                        // sets.
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        // lblDB sits at x 18 here, as in Portuguese and Spanish (Spanish), leaving
                        // 113 pixels before rbAccess at 131.
                        lblDB.Location = new System.Drawing.Point(18, 12);

                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        // FTP labels are left-aligned at x 18 and each gets an explicit Size.
                        // Every text box starts at 134 and is 120 wide, ending at 254, inside
                        // gbFTP's 276 width. Row tops match the English layout. Unlike lblKey,
                        // these labels get no AutoSize = false, so a WinForms Label with AutoSize
                        // on recomputes its own size.
                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        // lblKey gets a fixed 111 by 25 box with AutoSize off, so a WinForms Label
                        // wraps longer text inside that box instead of growing. The box ends at 18
                        // + 111 = 129, five pixels short of txtEKey at 134.
                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        // txtKey receives the same point and size as txtEKey, so the two overlap
                        // exactly. Which one the user sees depends on their Visible state and
                        // z-order.
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        // rbAsciiFormat moves 10 pixels left of its English position, while
                        // rbHexFormat keeps x 93.
                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        // btnAdvanced ends at 163 + 91 = 254, in line with the FTP text boxes
                        // above. Its rows, 234 to 259, overlap the row at 238 used by the format
                        // radio buttons, which end well before x 163.
                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        // SQL labels become fixed boxes 96 wide at x 4 with AutoSize off, so they
                        // end at 100. Each input starts at 102 and is 307 wide, ending at 409,
                        // inside gbSQL's 420 width. Label heights of 24 to 49 leave room for
                        // wrapped text.
                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        // The instance list is widened to 307, the same width as the SQL text
                        // boxes below, so the input column has one right edge at 409.
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        // The Windows authentication button moves to x 102 so its left edge lines
                        // up with the input column. The SQL authentication button keeps 273, the
                        // same as in English.
                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        // lblSQLDataFilePath is the tallest label at 49 pixels, and
                        // txtSQLDataFilePath is given a height of 55. A WinForms TextBox uses that
                        // height only when Multiline is on. The block ends at 200 + 55 = 255,
                        // inside gbSQL's 276 height.
                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);
                        break;
                    // The assignments are identical to French (Canadian) except lblDB, which moves
                    // to x 58.
                    case "German":
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        // At x 58, lblDB starts 40 pixels further right than in the French layout,
                        // while the radio buttons stay at 131 and 197. The label therefore has 73
                        // pixels before rbAccess instead of 113.
                        lblDB.Location = new System.Drawing.Point(58, 12);

                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        // As in the French case, txtKey is stacked exactly on txtEKey at (134,201)
                        // with size 120 by 20.
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);
                        break;
                    // Hungarian matches German value for value, including lblDB at x 58.
                    case "Hungarian":
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        // lblDB at 58 follows the German spacing rather than the French one.
                        lblDB.Location = new System.Drawing.Point(58, 12);

                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);
                        break;
                    // Italian repeats the German block unchanged, lblDB at 58 included.
                    case "Italian":
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        lblDB.Location = new System.Drawing.Point(58, 12);

                        // The radio buttons sit on row 10, five pixels higher than the English row
                        // 15, in every non-English case.
                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);
                        break;
                    // Portuguese repeats the French (Canadian) block unchanged, including lblDB at
                    // x 18.
                    case "Portuguese":
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        lblDB.Location = new System.Drawing.Point(18, 12);

                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);

                        break;
                    // Spanish (Spanish) also follows the French (Canadian) values, lblDB at 18
                    // included.
                    case "Spanish (Spanish)":
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        lblDB.Location = new System.Drawing.Point(18, 12);

                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);
                        break;
                    // Swedish is the last matched culture and uses the German values, lblDB at 58
                    // included. Any string after this, null included, falls through with no
                    // control changed inside the switch.
                    case "Swedish":
                        btnWebBrowseKey.Location = new System.Drawing.Point(408, 150);
                        btnWebBrowseKey.Size = new System.Drawing.Size(217, 22);

                        lblDB.Location = new System.Drawing.Point(58, 12);

                        rbAccess.Location = new System.Drawing.Point(131, 10);

                        rbSQL.Location = new System.Drawing.Point(197, 10);


                        lblFTPURL.Location = new System.Drawing.Point(18, 30);
                        lblFTPURL.Size = new System.Drawing.Size(63, 13);
                        txtFTPURL.Location = new Point(134, 27);
                        txtFTPURL.Size = new System.Drawing.Size(120, 20);

                        lblFTPPort.Location = new System.Drawing.Point(18, 63);
                        lblFTPPort.Size = new System.Drawing.Size(60, 13);
                        txtFTPPort.Location = new Point(134, 60);
                        txtFTPPort.Size = new System.Drawing.Size(120, 20);

                        lblUser.Location = new System.Drawing.Point(18, 96);
                        lblUser.Size = new System.Drawing.Size(33, 13);
                        txtFTPUser.Location = new Point(134, 94);
                        txtFTPUser.Size = new System.Drawing.Size(120, 20);

                        lblPassword.Location = new System.Drawing.Point(18, 131);
                        lblPassword.Size = new System.Drawing.Size(53, 13);
                        txtFTPPassword.Location = new Point(134, 128);
                        txtFTPPassword.Size = new System.Drawing.Size(120, 20);


                        lblFTPAccountGroup.Location = new System.Drawing.Point(18, 168);
                        lblFTPAccountGroup.Size = new System.Drawing.Size(36, 13);
                        txtFTPAccountGroup.Location = new Point(134, 165);
                        txtFTPAccountGroup.Size = new System.Drawing.Size(120, 20);

                        lblKey.Location = new System.Drawing.Point(18, 204);
                        lblKey.Size = new Size(111, 25);
                        lblKey.AutoSize = false;
                        txtEKey.Location = new Point(134, 201);
                        txtEKey.Size = new System.Drawing.Size(120, 20);
                        txtKey.Location = new Point(134, 201);
                        txtKey.Size = new System.Drawing.Size(120, 20);

                        rbAsciiFormat.Location = new System.Drawing.Point(21, 238);

                        rbHexFormat.Location = new System.Drawing.Point(93, 238);

                        btnAdvanced.Location = new System.Drawing.Point(163, 234);
                        btnAdvanced.Size = new System.Drawing.Size(91, 25);

                        lblSQLServerName.Location = new System.Drawing.Point(4, 29);
                        lblSQLServerName.Size = new Size(96, 28);
                        lblSQLServerName.AutoSize = false;
                        cmbListofInstances.Location = new System.Drawing.Point(102, 26);
                        cmbListofInstances.Size = new System.Drawing.Size(307, 21);

                        rbUseWindowsAuthendication.Location = new System.Drawing.Point(102, 60);

                        rbUseSQLAuthendication.Location = new System.Drawing.Point(273, 60);

                        lblSQLUsername.Location = new System.Drawing.Point(4, 96);
                        lblSQLUsername.Size = new Size(96, 24);
                        lblSQLUsername.AutoSize = false;
                        txtSQLUsername.Location = new System.Drawing.Point(102, 93);
                        txtSQLUsername.Size = new System.Drawing.Size(307, 20);

                        lblSQLPassword.Location = new System.Drawing.Point(4, 132);
                        lblSQLPassword.Size = new Size(96, 25);
                        lblSQLPassword.AutoSize = false;
                        txtSQLPassword.Location = new System.Drawing.Point(102, 129);
                        txtSQLPassword.Size = new System.Drawing.Size(307, 20);

                        lblSQLDatabase.Location =new System.Drawing.Point(4, 168);
                        lblSQLDatabase.Size =new Size(96, 26);
                        lblSQLDatabase.AutoSize = false;
                        txtSQLDatabase.Location = new System.Drawing.Point(102, 165);
                        txtSQLDatabase.Size = new System.Drawing.Size(307, 20);

                        lblSQLDataFilePath.Location = new System.Drawing.Point(4, 203);
                        lblSQLDataFilePath.Size= new Size(96, 49);
                        lblSQLDataFilePath.AutoSize = false;
                        txtSQLDataFilePath.Location = new System.Drawing.Point(102, 200);
                        txtSQLDataFilePath.Size = new System.Drawing.Size(307, 55);

                        break;
                }
                // This runs after the switch for every culture other than "English US", including
                // null and unmatched strings. The English case never sets lblClientSQLVersion, so
                // after switching back the label stays at (270,12).
                if(sCulture!="English US")
                    lblClientSQLVersion.Location = new System.Drawing.Point(270, 12);
            }
            catch (Exception ex)
            {
                // The message is prefixed with the method name, and the second argument 0 is
                // passed as it stands. Nothing is rethrown, so the caller cannot tell that the
                // layout stopped partway.
                rbManager.WriteLog("Excp(SetLocation()) : " + ex.Message, 0);
            }
        }
      
    }
}
