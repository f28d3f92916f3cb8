/*
 * Startup of a restore wizard window. The three constructors choose between a local (disk) layout
 * and a web (FTP) layout, fill server fields from ServerConfig.ini, and prepare a DR temp folder
 * on the Windows drive. The Load handler then clears files left by earlier runs and reads the
 * first command-line argument into Manager.sCommArg. It picks the log folder and culture file,
 * stops running backup and client processes, and starts RBRecovery.exe. It then settles the
 * restore mode from ServerConfig.ini, the installer trigger and ConfigDB.ini, and may hand over to
 * RBRestore.exe and close. The form works through shared static state on Manager and rbManager,
 * and through the bLocalRestore field, which several steps overwrite in turn, so the order of
 * these steps decides the final mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Dart.PowerTCP.Ftp;
using Microsoft.Win32;

namespace garleRix
{
    public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        #region Declarations
        /// <summary>
        /// Set to false when the form is built and not read anywhere in this startup code.
        /// </summary>
        private bool isTopPanelDragged = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the first command-line argument exactly as given, or stays empty when there is
        /// none. Load compares it in upper case with "INS" to spot an installer launch, so "ins"
        /// and "Ins" count too.
        /// </summary>
        string sInstallerTrigger = "";
        /// <summary>
        /// The fields below start empty or at fixed defaults; the startup code only touches
        /// bLocalRestore, the FTP address fields, bWebRestoreInitialStage, frmMyServer and
        /// gLogFolder.
        /// </summary>
        string strRootFolder = null;
        string sUnZipFile = null;
        bool bCancelled = false;
        string strDisplayText = null;
        bool bStarted = false;
        /// <summary>
        /// True for a local or disk restore and false for a web or FTP restore. The constructors
        /// set it first, and Load then rewrites it several times, so the last assignment made in
        /// Load decides the mode.
        /// </summary>
        bool bLocalRestore = false;
        /// <summary>
        /// Public so other code can read the server address and port that were taken from the
        /// Server section of ServerConfig.ini.
        /// </summary>
        public string strFTPURL = null;
        public string strFTPPort = null;
        int miFailsafeIX = 0;
        int miFailsafeCount = 0;

        int intPort = 0;
        string sFTPError = null;
        string sUsername = null;
        string sPassword = null;
        string sAccount = "TryAllAccounts";
        bool gbUseAccount = true;
        bool gbForcePassive = true;
        int gFTPTimeout = 60;
        bool mbLoginSendVersion = true;
        bool gbSecuredLogin = true;
        string sFTPDirectory = null;
        int intDownloadRetryCount = 5;
        /// <summary>
        /// Every constructor path except the parameterless one sets this to true again, which is
        /// the same as its initial value.
        /// </summary>
        bool bWebRestoreInitialStage = true;
        bool bLocalStep1 = false;
        bool bLocalFailureStep1 = false;
        bool bLocalFailureStep2 = false;
        /// <summary>
        /// Created with the form. Every constructor sets its method list to the first entry and its
        /// temp location to the DR temp root, and Load may later replace that location with
        /// TempLoca from ConfigDB.ini.
        /// </summary>
        private ServerParam frmMyServer = new ServerParam();
        string sFTPurl = null;
        string sFTPport = null;
        Disaster objDis = new Disaster();
        Disaster objMan = new Disaster();
        bool bsNewDR = false;
        string strDecompFile = null;
        /// <summary>
        /// Log folder chosen in Load: the registry LogFolder value and then ClientDB for a DR run,
        /// or getRestoreLogPath otherwise. It is copied into rbManager.LogFolderPath before any log
        /// line is written.
        /// </summary>
        string gLogFolder = "";
        bool bsNewSambaDR = true;
        int SambaRetry = 5;
        int SambaRetryCNT = 0;
        Listing lstEntriesNew = null ;
        #endregion
        /// <summary>
        /// Parameterless constructor for a local restore. It is the only one of the three
        /// constructors that calls Manager.RunRegister, and it sets the manual option text without
        /// needing a type argument.
        /// </summary>
        public frmEncryptionKey()
        {
            try
            {
                InitializeComponent();
                Manager.RunRegister();
                // The Xceed file system and zip licences are set before any of that library's
                // types are used by this form.
                Xceed.FileSystem.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
                Xceed.Zip.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
                // Local mode still opens on the web input group: the other panels stay hidden and
                // Next stays disabled until input is given.
                bLocalRestore = true;
                grpWebInput.Visible = true;
                grpInput.Visible = false;
                grpRestore.Visible = false;
                grpProgress.Visible = false;
                btnNext.Enabled = false;

                frmMyServer.cmbMethod.SelectedIndex = 0;
                // This temp path is a first value only; it is replaced a few lines below once the
                // DR folder under the Windows drive is known.
                frmMyServer.txtTempLocation.Text = System.IO.Path.GetTempPath();
                string strRoot = @"C:\Temp\DR\";
                try
                {
                    // The first two characters of windir are the system drive, so "D:\Windows"
                    // gives "D:\Temp\DR\". If windir is not set, the Substring call on null
                    // throws, the error is swallowed, and the C:\Temp\DR\ default is kept.
                    strRoot = System.Environment.GetEnvironmentVariable("windir").Substring(0, 2) + @"\Temp\DR\";
                }
                catch(Exception eTemp){}
                // CreateDirectory is outside the inner try, so if it fails the outer handler shows
                // the error and the rest of this setup, including the icon, is skipped.
                if (!System.IO.Directory.Exists(strRoot))
                {
                    System.IO.Directory.CreateDirectory(strRoot);
                }
                frmMyServer.txtTempLocation.Text = strRoot;
                this.rdManualBtn.Text = getcultureText(rbManager.langfile, "DR", "rdManualBtn1", "I know my Encryption Key.");
                // The icon file beside the executable is optional; without it the form keeps its
                // designer icon.
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"rbicon.ico")))
                {
                    this.Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"rbicon.ico"));
                }
                

            }
            catch (Exception ex)
            {
                // Any setup error is only shown in a message box. The form is still returned to
                // the caller, partly set up.
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + ex.Message);
            }
        }
        /// <summary>
        /// Constructor with a restore type. intType 0 gives the local layout with txtRoot filled
        /// from strPath; any other value gives the web layout with server and port read from
        /// ServerConfig.ini in the application folder and a new FTP client.
        /// </summary>
        public frmEncryptionKey(int intType, string strPath)
        {
            try
            {
                InitializeComponent();
                Xceed.FileSystem.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
                Xceed.Zip.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
                if (intType == 0)
                {
                    this.rdManualBtn.Text = getcultureText(rbManager.langfile, "DR", "rdManualBtn1", "I know my Encryption Key.");
                    bLocalRestore = true;
                    grpWebInput.Visible = true;
                    grpInput.Visible = false;
                    grpRestore.Visible = false;
                    grpProgress.Visible = false;
                    // The caller's path becomes the restore root shown to the user; Load may later
                    // overwrite it from a command-line argument or from the Root key of
                    // ConfigDB.ini.
                    this.txtRoot.Text = strPath;
                    btnNext.Enabled = false;
                   
                }
                else
                {
                    this.rdManualBtn.Text = getcultureText(rbManager.langfile, "DR", "rdManualBtn2", "I know my Login, Password and Encryption Key.");
                    bLocalRestore = false;
                    bWebRestoreInitialStage = true;
                    grpInput.Visible = false;
                    grpWebInput.Visible = true;
                    grpRestore.Visible = false;
                    grpProgress.Visible = false;
                    this.Text = getcultureText(rbManager.langfile, "DR", "sMsg64", "Restore Agent");
                    btnNext.Enabled = false;
                    // Server and Port come from the Server section of ServerConfig.ini. An empty
                    // result leaves the designer text in the matching text box.
                    strFTPURL = ReadString("Server", "Server", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
                    strFTPPort = ReadString("Server", "Port", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
                    if (strFTPURL != "")
                    {
                        txtFTPURL.Text = strFTPURL;
                    }
                    if (strFTPPort != "")
                    {
                        txtFTPPort.Text = strFTPPort;
                    }
                    // In this constructor the FTP client is created after the server settings are
                    // read, and only for the web type.
                    ftpClient = new Ftp();

                }
                // From here the setup matches the parameterless constructor: first transfer
                // method, then the DR temp root on the Windows drive.
                frmMyServer.cmbMethod.SelectedIndex = 0;
                frmMyServer.txtTempLocation.Text = System.IO.Path.GetTempPath();

                string strRoot = @"C:\Temp\DR\";
                try
                {
                    strRoot = System.Environment.GetEnvironmentVariable("windir").Substring(0, 2) + @"\Temp\DR\";
                }
                catch(Exception eTemp){}
                if (!System.IO.Directory.Exists(strRoot))
                {
                    System.IO.Directory.CreateDirectory(strRoot);
                }
                frmMyServer.txtTempLocation.Text = strRoot;
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"rbicon.ico")))
                {
                    this.Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"rbicon.ico"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + ex.Message);
            }
        }
        /// <summary>
        /// Same as the two-argument constructor but without a starting path. Its web branch leaves
        /// rdManualBtn with its designer text, while the local branch sets the "Encryption Key"
        /// wording.
        /// </summary>
        public frmEncryptionKey(int intType)
        {
            try
            {
                InitializeComponent();
                Xceed.FileSystem.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
                Xceed.Zip.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
                if (intType == 0)
                {
                    this.rdManualBtn.Text = getcultureText(rbManager.langfile, "DR", "rdManualBtn1", "I know my Encryption Key.");
                    bLocalRestore = true;
                    bWebRestoreInitialStage = true;
                    grpWebInput.Visible = true;
                    grpInput.Visible = false;
                    grpRestore.Visible = false;
                    grpProgress.Visible = false;
                    btnNext.Enabled = false;
                    
                }
                else
                {
                    bLocalRestore = false;
                    bWebRestoreInitialStage = true;
                    grpInput.Visible = false;
                    grpWebInput.Visible = true;
                    grpRestore.Visible = false;
                    grpProgress.Visible = false;
                    btnNext.Enabled = false;
                    this.Text = getcultureText(rbManager.langfile, "DR", "sMsg64", "Restore Agent");
                    // The FTP client is created here before the server settings are read; only the
                    // web type gets one.
                    ftpClient = new Ftp();
                    strFTPURL = ReadString("Server", "Server", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
                    strFTPPort = ReadString("Server", "Port", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
                    if (strFTPURL != "")
                    {
                        txtFTPURL.Text = strFTPURL;
                    }
                    if (strFTPPort != "")
                    {
                        txtFTPPort.Text = strFTPPort;
                    }


                }
                // The shared tail of all three constructors: temp location, DR folder and optional
                // icon.
                frmMyServer.cmbMethod.SelectedIndex = 0;
                frmMyServer.txtTempLocation.Text = System.IO.Path.GetTempPath();

                string strRoot = @"C:\Temp\DR\";
                try
                {
                    strRoot = System.Environment.GetEnvironmentVariable("windir").Substring(0, 2) + @"\Temp\DR\";
                }
                catch(Exception eTemp){}
                if (!System.IO.Directory.Exists(strRoot))
                {
                    System.IO.Directory.CreateDirectory(strRoot);
                }
                frmMyServer.txtTempLocation.Text = strRoot;
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"rbicon.ico")))
                {
                    this.Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"rbicon.ico"));
                }

                      

            }
            catch (Exception ex)
            {
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + ex.Message);
            }
        }
      
        #region Default Event
        /// <summary>
        /// Runs the startup sequence. It clears old state, reads the argument and culture, stops
        /// other processes, then decides between web, disk, DR and local ("Ser") restore, and may
        /// resume an earlier session by starting RBRestore.exe and closing this form.
        /// </summary>
        private void frmEncryptionKey_Load(object sender, System.EventArgs e)
        {
            // Called before any folder or file work, with the name rbDisaster.
            KillOtherProcess("rbDisaster");
            string DriveLetter = "";
            ControlStyle();
            string logFolder = frmEncryptionKey.LogPath;
            if (!Directory.Exists(logFolder)) Directory.CreateDirectory(logFolder);

            string strRoot = @"C:\Temp\DR\";
            try
            {
                // DriveLetter is the system drive such as "C:". It stays empty if windir is
                // missing, and the ConfigDB location below then falls back to C:\Temp.
                DriveLetter = System.Environment.GetEnvironmentVariable("windir").Substring(0, 2);
                strRoot = System.Environment.GetEnvironmentVariable("windir").Substring(0, 2) + @"\Temp\DR\";
            }
            catch(Exception eTemp){}
            try
            {
                // ResetRControl.ini is removed at every start, so a flag written by an earlier
                // session does not carry over; a failed delete is ignored.
                if (File.Exists(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini"))
                {
                    File.Delete(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
                }
            }
            catch (Exception eclear) //allow other users to execute control panel after closing rbdisaster.exe
            {

            }

            // The DR temp folder is emptied on every load by deleting it with its contents and
            // creating it again. Errors such as a locked file are ignored, so the folder may keep
            // old files.
            try
            {
                //create temp folder if folder is not exist.
                if (!System.IO.Directory.Exists(strRoot))
                {
                    System.IO.Directory.CreateDirectory(strRoot);
                }
                else
                {
                    System.IO.Directory.Delete(strRoot,true);
                    System.IO.Directory.CreateDirectory(strRoot);
                }

            }
            catch { }
            try
            {
                // C:\Temp is created whatever the system drive is, because it is the fallback
                // ConfigDB location.
                if (!System.IO.Directory.Exists(@"C:\Temp"))
                {
                    System.IO.Directory.CreateDirectory(@"C:\Temp");
                }
            }
            catch { }
                // Element 0 is the program path, so a length above 1 means at least one argument;
                // only the first argument is used.
                string[] sCommandLineArgs = System.Environment.GetCommandLineArgs();
                if (sCommandLineArgs.Length > 1)
                {
                    Manager.sCommArg = sCommandLineArgs[1];
                    sInstallerTrigger = Manager.sCommArg;
                    // An installer launch ("INS" in any case) clears sCommArg. That empty value
                    // then fails every named check below and lands in the final branch, which
                    // gives a local layout with an empty txtRoot.
                    if (sInstallerTrigger.ToUpper() == "INS")
                    {
                        Manager.sCommArg = "";
                    }
                    // DR mode hides the close and minimize buttons, so the window can only be left
                    // through its own workflow.
                    if (Manager.sCommArg == "DR")
                    {
                        bLocalRestore = false;

                        this.Text = getcultureText(rbManager.langfile, "DR", "lblHeader", "Disaster Recovery");
                        grpInput.Visible = false;
                        gbFTP.Visible = true;
                        btnClose.Visible = false;
                        btnMinimize.Visible = false;
                        lblHeader.Text = this.Text;
                    }
                    else if (Manager.sCommArg == "Client")
                    {
                        bLocalRestore = false;
                        this.Text = "Restore";
                        grpInput.Visible = false;
                        gbFTP.Visible = true;
                        lbtnHelp.Visible = false;
                        lblHeader.Text = this.Text;
                    }
                    else if (Manager.sCommArg == "Delete")
                    {
                        bLocalRestore = false;
                        this.Text = "Web Restore";
                        grpInput.Visible = false;
                        gbFTP.Visible = true;
                        lbtnHelp.Visible = false;
                        lblHeader.Text = this.Text;
                    }
                    else //RBAgent
                    {
                        bLocalRestore = true;
                        this.Text = "Restore";
                        grpInput.Visible = false;
                        gbFTP.Visible = true;
                        lbtnHelp.Visible = true;
                        lblHeader.Text = this.Text;
                        txtRoot.Text = Manager.sCommArg;
                        if (!string.IsNullOrEmpty(DriveLetter))
                        {
                            // Only this branch and the no-argument branch below set the ConfigDB
                            // path; after DR, Client or Delete it keeps whatever value Manager
                            // already had.
                            Manager.iniConfigDBpath = rbManager.AppendBS(DriveLetter + @"\Temp") + "ConfigDB.ini";
                            Manager.iniConfigDBLoca = rbManager.AppendBS(DriveLetter + @"\Temp");
                        }
                        else
                        {
                            Manager.iniConfigDBpath = rbManager.AppendBS(@"C:\Temp") + "ConfigDB.ini";
                            Manager.iniConfigDBLoca = rbManager.AppendBS(@"C:\Temp");
                        }

                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(DriveLetter))
                    {
                        Manager.iniConfigDBpath = rbManager.AppendBS(DriveLetter + @"\Temp") + "ConfigDB.ini";
                        Manager.iniConfigDBLoca = rbManager.AppendBS(DriveLetter + @"\Temp");
                    }
                    else
                    {
                        Manager.iniConfigDBpath = rbManager.AppendBS(@"C:\Temp") + "ConfigDB.ini";
                        Manager.iniConfigDBLoca = rbManager.AppendBS(@"C:\Temp");
                    }

                }
                // The application folder is stored before any Manager code that needs it is
                // called.
                Manager.ApplicPath = AppDomain.CurrentDomain.BaseDirectory;

                // The temporary restore log from a previous run is removed so this run starts with
                // an empty one.
                if (System.IO.File.Exists(rbManager.AppendBS(AppDomain.CurrentDomain.BaseDirectory) + "RestoreTemp.log")) System.IO.File.Delete(rbManager.AppendBS(AppDomain.CurrentDomain.BaseDirectory) + "RestoreTemp.log");

                if (Manager.sCommArg == "DR")
                {
                    // DR settings come from the machine-wide Settings key. If the key is missing,
                    // OpenSubKey returns null and each GetValue call below throws; those errors
                    // are caught, leaving gLogFolder empty and custom culture off.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Quantum Tech, Inc.\Remote Backup\Settings");
                    try
                    {
                        gLogFolder = key.GetValue("LogFolder").ToString();
                    }
                    catch (Exception eLogFolder) { }
                    try
                    {
                        // With "English US" the built-in default strings are used. Any other
                        // culture loads <ClientDB>\Culture\<culture>.ini, and custom text is
                        // turned on only when that file exists.
                        rbManager.gCulture = key.GetValue("Culture").ToString();

                        if (!object.ReferenceEquals(rbManager.gCulture, null))
                        {
                            if(rbManager.gCulture != "English US")
                            {
                                string strClientDB = key.GetValue("ClientDB").ToString();
                                string strCultureFile = rbManager.AppendBS(strClientDB) + rbManager.AppendBS("Culture") + rbManager.gCulture + ".ini";
                                if (File.Exists(strCultureFile))
                                {
                                    rbManager.langfile = strCultureFile;
                                    if (!object.ReferenceEquals(rbManager.langfile, null) && File.Exists(rbManager.langfile))
                                        rbManager.bLoadCustom = true;
                                    else
                                        rbManager.bLoadCustom = false;
                                }
                                else
                                {
                                    rbManager.bLoadCustom = false;
                                }
                            }
                            
                        }
                    }
                    catch (Exception eCulture)
                    {
                        rbManager.bLoadCustom = false;
                    }
                    // If no LogFolder value was read, the ClientDB folder is used for the DR log.
                    if (String.IsNullOrEmpty(gLogFolder))
                    {
                        try
                        {
                            gLogFolder = key.GetValue("ClientDB").ToString();
                        }
                        catch (Exception) { //do nothing
                        }
                    }
                    if (key != null) key.Close();
                    // Deleting Disaster.log gives each DR session a fresh log.
                    if (File.Exists(rbManager.AppendBS(gLogFolder) + "Disaster.log")) File.Delete(rbManager.AppendBS(gLogFolder) + "Disaster.log");
                }
                else
                {
                    // Outside DR, the default strings are used and the log folder comes from
                    // getRestoreLogPath, so the culture file is not read from the registry here.
                    rbManager.bLoadCustom = false;
                    gLogFolder = getRestoreLogPath();
                    rbManager.LogFolderPath = gLogFolder;
                    IniFile Ini_cont = new IniFile(Manager.iniConfigDBpath);
                    // Restart stays "False" unless ConfigDB.ini exists and holds a Login/Restart
                    // value. "True" means an earlier session asked to be resumed.
                    string sRestart = "False";
                    if (!String.IsNullOrEmpty(Manager.iniConfigDBpath))
                    {
                        if (File.Exists(Manager.iniConfigDBpath))
                        {

                            sRestart = Ini_cont.IniReadValue("Login", "Restart");
                        }
                    }
                    rbManager.WriteLog("frmEncryptionKey_Load() --> sRestart : " + sRestart,0);
                    // A fresh start removes the old Disaster.log. A restart keeps it so the
                    // resumed session can keep writing to the same log.
                    if (sRestart.ToLower() == "false")
                    {
                        if (File.Exists(rbManager.AppendBS(gLogFolder) + "Disaster.log")) File.Delete(rbManager.AppendBS(gLogFolder) + "Disaster.log");
                    }
                    else
                    {
                        //to put the backup.mdb from temp folder back to its DB path
                        string sdbPath = "";
                        string sdbType = "";
                        string sTempLoca = "";
                        sdbType = Ini_cont.IniReadValue("Login", "DBType");
                        sdbPath = Ini_cont.IniReadValue("Login", "DBPath");
                        sTempLoca = Ini_cont.IniReadValue("Login", "TempLoca");
                        rbManager.WriteLog("frmEncryptionKey_Load() --> sdbType : " + sdbType,0);
                        rbManager.WriteLog("frmEncryptionKey_Load() --> sdbPat : " + sdbPath,0);
                        rbManager.WriteLog("frmEncryptionKey_Load() --> sTempLoca : " + sTempLoca,0);
                        // DBType "0" is the Access database, matching the mapping further down
                        // where "1" means SQL Server. If the database file is missing at DBPath,
                        // the copy saved as backup.mdb in TempLoca is put back.
                        if (sdbType == "0")
                        {
                            if (!File.Exists(sdbPath))
                            {

                                if (!string.IsNullOrEmpty(sTempLoca) && !string.IsNullOrEmpty(sdbPath))
                                {
                                    rbManager.WriteLog("frmEncryptionKey_Load() copying backup.mdb", 0);
                                    File.Copy(Manager.AppendBS(sTempLoca) + "backup.mdb", sdbPath, true);

                                    // The temp copy is removed only after the file is confirmed at
                                    // DBPath, so a failed copy leaves the backup in place.
                                    if (File.Exists(sdbPath))
                                    {
                                        if (File.Exists(Manager.AppendBS(sTempLoca) + "backup.mdb"))
                                        {
                                            File.Delete(Manager.AppendBS(sTempLoca) + "backup.mdb");
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                // Loadculture runs after langfile and bLoadCustom are settled, so the controls get
                // the chosen language.
                Loadculture();
                // The log folder is set again here because the DR branch above did not set it.
                rbManager.LogFolderPath = gLogFolder;
                rbManager.WriteLog("Calling frmEncryptionKey_Load()...",0);
                rbManager.WriteLog("args.Length : " + sCommandLineArgs.Length.ToString(),0);
                rbManager.WriteLog("Manager.sCommArg : " + Manager.sCommArg, 0);
                rbManager.WriteLog("sInstallerTrigger: " + sInstallerTrigger.ToUpper() ,0 );

                // Access is selected by default. The SQL group is shown and enabled only if rbSQL
                // is checked at this point, and Windows authentication is selected, so the SQL
                // user name and password stay disabled.
                rbAccess.Checked = true;
                gbSQL.Visible = rbSQL.Checked;
                gbSQL.Enabled = rbSQL.Checked;
                rbUseWindowsAuthendication.Checked = true;
                txtSQLUsername.Enabled = false;
                txtSQLPassword.Enabled = false;
                txtSQLDatabase.Text = "RBBACKUP";
                GetInstances();


                // txtKey and txtEncryptionKey start visible, and their alternate boxes txtEKey and
                // txtEnKey start hidden.
                txtKey.Visible = true;
                txtEKey.Visible = false;
                txtEncryptionKey.Visible = true;
                txtEnKey.Visible = false;

                // Recover.ini beside the executable may point to a saved key file. Removing
                // "recovery.dat" from the path leaves its folder, for example
                // "D:\Keys\recovery.dat" gives "D:\Keys\". If that folder exists, the key-file
                // option is selected and the key is read from it.
                string apppath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                string strRecoverIni = rbManager.AppendBS(apppath) + @"Recover.ini";
                if (System.IO.File.Exists(strRecoverIni))
                {
                    IniFile ini_cont = new IniFile(strRecoverIni);
                    string sLoca = ini_cont.IniReadValue("Login", "sFileName");
                    sLoca = sLoca.Replace("recovery.dat", "");
                    if (System.IO.Directory.Exists(sLoca))
                    {
                        txtWebKeyLocation.Text = sLoca;
                        this.rdBtnKeyFile.Checked = true;
                        ReadKeyFile(sLoca);
                    }
                }
                string apppath1 = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                string strDRLogIni = rbManager.AppendBS(apppath1) + @"DRLog.ini";
                if (System.IO.File.Exists(strDRLogIni))
                {
                    Manager.bsDRLog = true;
                }
                Manager.bsDRLog = true;

                try
                {
                    // Running backup and client processes are stopped before a restore. An error
                    // on one process is only logged, and the later processes of the same name are
                    // still stopped.
                    foreach (Process objProcess in Process.GetProcessesByName("rbackup"))
                    {
                        try
                        {
                            objProcess.Kill();
                        }
                        catch (Exception eKill)
                        {
                            rbManager.WriteLog("Error in kill rbackup.exe. Err : " + eKill.Message,0);
                        }
                    }
                }
                catch (Exception eClient)
                {
                    rbManager.WriteLog("Error in kill rbackup.exe. Err : " + eClient.Message,0);
                }

                try
                {
                    // The same stop-and-log handling as above, applied to processes named
                    // rbClient.
                    foreach (Process objProcess in Process.GetProcessesByName("rbClient"))
                    {
                        try
                        {
                            objProcess.Kill();
                        }
                        catch (Exception eKill)
                        {
                            rbManager.WriteLog("Error in kill rbClient.exe. Err : " + eKill.Message,0);
                        }
                    }
                }
                catch (Exception eSched)
                {
                    rbManager.WriteLog("Error in kill rbClient.exe. Err : " + eSched.Message,0);
                }


            rbManager.WriteLog("Process.Start()1...",0);
            try
            {
                // The first start relies on the normal executable search. It is retried from the
                // application folder when the file is not found (error 2, in any language).
                System.Diagnostics.Process.Start("RBRecovery.exe", "REGIS");
            }
            catch (Exception eRecov)
            {
                rbManager.WriteLog("Error in starting RBRecovery.exe. Err : " + eRecov.Message, 0);
                if ((eRecov as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                {
                    // The retry path is built from the executable's folder, so for C:\App\X.exe it
                    // becomes C:\App\RBRecovery.exe. Any error code other than 2 is only logged.
                    string strRecoveryExe = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                    strRecoveryExe = rbManager.AppendBS(strRecoveryExe) + "RBRecovery.exe";
                    try
                    {
                        System.Diagnostics.Process.Start(strRecoveryExe, "REGIS");
                    }
                    catch (Exception eRetry)
                    {
                        rbManager.WriteLog("Error in starting " + strRecoveryExe + ". Err : " + eRetry.Message, 0);
                    }
                }
            }
            rbManager.WriteLog("Process.End()2...",0);
            // The restore mode is decided here. ServerConfig.ini makes it "Web" even when the
            // argument was DR. Without that file, an installer trigger gives "Disk" and anything
            // other than DR, including an empty value, Client, Delete or a path, gives local
            // "Ser".
            string strServerConfigIni = null;
            strServerConfigIni = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini");
            if (System.IO.File.Exists(strServerConfigIni))
            {
                bLocalRestore = false;
                Manager.sCommArg = "Web";
               
            }
            else
            {
                
                if (sInstallerTrigger.ToUpper() == "INS")
                {
                    bLocalRestore = true;
                    Manager.sCommArg = "Disk";
                    
                }
                else
                {
                    if (Manager.sCommArg != "DR")
                    {
                        bLocalRestore = true;
                        Manager.sCommArg = "Ser";
                    }
                    if (Manager.sCommArg == "")
                    {
                        bLocalRestore = true;
                        Manager.sCommArg = "Ser";
                    }
                }
            }

            // A DR run skips the ConfigDB resume logic and stays a web-style restore.
            if (Manager.sCommArg == "DR")
            {
                bLocalRestore = false;
            }
            else
            {
                // An existing ConfigDB.ini means an earlier session saved its database settings.
                // They are loaded into Manager, and bSIsConfigDB is set, before the connection is
                // tested.
                if (!String.IsNullOrEmpty(Manager.iniConfigDBpath))
                {
                    if (File.Exists(Manager.iniConfigDBpath))
                    {
                        Manager.bSIsConfigDB = true;
                        IniFile Ini_cont = new IniFile(Manager.iniConfigDBpath);
                        Manager.DBServer = Ini_cont.IniReadValue("Login", "DBServer");
                        Manager.DBName = Ini_cont.IniReadValue("Login", "DBName");
                        Manager.DBUser = Ini_cont.IniReadValue("Login", "DBUser");
                        Manager.DBPass = Ini_cont.IniReadValue("Login", "DBPass");
                        string sType = Ini_cont.IniReadValue("Login", "DBType");
                        Manager.DBPath = Ini_cont.IniReadValue("Login", "DBPath");
                        string sRestart = "False";

                        sRestart = Ini_cont.IniReadValue("Login", "Restart");

                        // "1" selects SQL Server. Any other value, including an empty one, selects
                        // Access.
                        if (sType == "1") Manager.DBType = (int)Manager.DB_TYPE.DB_SQLSERVER; else Manager.DBType = (int)Manager.DB_TYPE.DB_ACCESS;
                        // Resume is offered only when CheckDBConnection succeeds. Otherwise a
                        // pending Restart flag is turned off so the next start does not try again.
                        if (CheckDBConnection())
                        {
                            string sLocRestore = "False";
                            // IsLocal "true" in any case, or no value at all, gives a local
                            // restore; any other text gives a web restore. This overrides the mode
                            // chosen above until the user declines to resume.
                            sLocRestore = Ini_cont.IniReadValue("Login", "IsLocal");
                            if (sLocRestore.ToLower() == "true")
                                bLocalRestore = true;
                            else if (String.IsNullOrEmpty(sLocRestore))
                                bLocalRestore = true;
                            else
                                bLocalRestore = false;

                            string sTempLoca = "";
                            sTempLoca = Ini_cont.IniReadValue("Login", "TempLoca");
                            if (!string.IsNullOrEmpty(sTempLoca))
                            {
                                frmMyServer.txtTempLocation.Text = sTempLoca;
                            }
                            string sLogFile = "";
                            sLogFile = Ini_cont.IniReadValue("Login", "LogFile");
                            if (!string.IsNullOrEmpty(sLogFile))
                            {
                                Manager.LogFile = sLogFile;
                            }
                            string sLogLevel = "";
                            sLogLevel = Ini_cont.IniReadValue("Login", "LogLevel");
                            if (!string.IsNullOrEmpty(sLogLevel))
                            {
                                // LogLevel must be a whole number such as "2"; Convert.ToInt32
                                // throws on any other text.
                                Manager.LogLevel = Convert.ToInt32(sLogLevel);
                            }
                            string sDevLog = "";
                            sDevLog = Ini_cont.IniReadValue("Login", "DevLog");
                            if (!string.IsNullOrEmpty(sDevLog))
                            {
                                Manager.DevLog = sDevLog;
                            }

                            // A requested restart resumes without asking. Restart is written back
                            // as "False" before RBRestore.exe is started, so a later launch does
                            // not resume again.
                            if (sRestart.ToLower() == "true")
                            {
                                if (bLocalRestore)
                                {
                                    string sbRoot = "";
                                    sbRoot = Ini_cont.IniReadValue("Login", "Root");
                                    if (!string.IsNullOrEmpty(sbRoot))
                                    {
                                        txtRoot.Text = sbRoot;
                                    }
                                }
                                Ini_cont.IniWriteValue("Login", "Restart", "False");
                                string strSaveDBPath = Manager.DBPath;
                                this.Hide();
                                Manager.DBPath = strSaveDBPath;
                                string sPath = Application.StartupPath;
                                // RBRestore.exe is looked for in the parent of the startup folder.
                                // For example, C:\App\DR gives C:\App\RBRestore.exe.
                                sPath = Path.GetDirectoryName(sPath);
                                sPath = rbManager.AppendBS(sPath) + "RBRestore.exe";
                                rbManager.WriteLog("Process.Start()3...",0);
                                try
                                {
                                    // RBRestore.exe gets the ConfigDB.ini path as its argument,
                                    // and this form then closes.
                                    System.Diagnostics.Process.Start(sPath, Manager.iniConfigDBpath);
                                }
                                catch (Exception eRest)
                                {
                                    rbManager.WriteLog("Error in starting " + sPath + ". Err : " + eRest.Message, 0);
                                    if ((eRest as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                                    {
                                        try
                                        {
                                            System.Diagnostics.Process.Start(sPath, Manager.iniConfigDBpath);
                                        }
                                        catch (Exception eRetry)
                                        {
                                            rbManager.WriteLog("Error in starting " + sPath + ". Err : " + eRetry.Message, 0);
                                        }
                                    }
                                }

                                rbManager.WriteLog("Process.End()4...",0);
                                Close();
                            }
                            else
                            {
                                // Without a restart flag, the user is asked whether to resume from
                                // the saved database.
                                if (
                                    MessageBox.Show(
                                        getcultureText(rbManager.langfile, "DR", "sMsg2",
                                            "You have an existing DB file, Do you want to load the file?"),
                                        getcultureText(rbManager.langfile, "DR", "sMsg3", "Resume Database"),
                                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    if (bLocalRestore)
                                    {
                                        string sbRoot = "";
                                        sbRoot = Ini_cont.IniReadValue("Login", "Root");
                                        if (!string.IsNullOrEmpty(sbRoot))
                                        {
                                            txtRoot.Text = sbRoot;
                                        }
                                    }

                                    string strSaveDBPath = Manager.DBPath;
                                    this.Hide();
                                    Manager.DBPath = strSaveDBPath;
                                    string sPath = Application.StartupPath;
                                    sPath = Path.GetDirectoryName(sPath);
                                    sPath = rbManager.AppendBS(sPath) + "RBRestore.exe";

                                    rbManager.WriteLog("Process.Start()5...",0);
                                    try
                                    {
                                        try
                                        {
                                            // ResetRControl.ini is removed first, so the values
                                            // written below are the only ones in it.
                                            if (File.Exists(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini"))
                                            {
                                                File.Delete(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
                                            }
                                        }
                                        catch (Exception eclear) //allow other users to execute control panel after closing rbdisaster.exe
                                        {
                                        }

                                        // For installer and web launches, RBRestore.exe is not
                                        // started here. Instead ResetRControl.ini records Restart
                                        // True, the ConfigDB path under the key ConfingDBini, and
                                        // whether to restore all files (Yes) or selected files
                                        // (No).
                                        if (sInstallerTrigger.ToUpper() == "INS")
                                        {
                                            IniFile Ini_File = new IniFile(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
                                            Ini_File.IniWriteValue("Login", "Restart", "True");
                                            Ini_File.IniWriteValue("Login","ConfingDBini",Manager.iniConfigDBpath);
                                            string sMsg = "";
                                            sMsg = "Click “Yes” to restore all files or complete backup set.\n\nClick “No” to restore selected files.";
                                            if (MessageBox.Show(sMsg, "Restore", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                            {
                                                Ini_File.IniWriteValue("Login", "RestoreALL", "True");
                                            }
                                            else
                                                Ini_File.IniWriteValue("Login", "RestoreALL", "False");
                                        }
                                        else if (Manager.sCommArg  == "Web")
                                        {
                                            IniFile Ini_File = new IniFile(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
                                            Ini_File.IniWriteValue("Login", "Restart", "True");
                                            Ini_File.IniWriteValue("Login", "ConfingDBini", Manager.iniConfigDBpath);
                                            string sMsg = "";
                                            sMsg = "Click “Yes” to restore all files or complete backup set.\n\nClick “No” to restore selected files.";
                                            if (MessageBox.Show(sMsg, "Restore", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                            {
                                                Ini_File.IniWriteValue("Login", "RestoreALL", "True");
                                            }
                                            else
                                                Ini_File.IniWriteValue("Login", "RestoreALL", "False");
                                        }
                                        else
                                            System.Diagnostics.Process.Start(sPath, Manager.iniConfigDBpath);
                                    }
                                    catch (Exception eProc)
                                    {
                                        rbManager.WriteLog("Error in starting " + sPath + ". Err : " + eProc.Message, 0);
                                        if ((eProc as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                                        {
                                            try
                                            {
                                                System.Diagnostics.Process.Start(sPath, Manager.iniConfigDBpath);
                                            }
                                            catch (Exception eRetry)
                                            {
                                                rbManager.WriteLog("Error in starting " + sPath + ". Err : " + eRetry.Message, 0);
                                            }
                                        }
                                    }

                                    rbManager.WriteLog("Process.End()6...",0);
                                    Close();
                                }
                                else
                                {
                                    string strServerConfigFile = null;
                                    strServerConfigFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini");
                                    // Declining the resume undoes the IsLocal override: the mode
                                    // again depends only on whether ServerConfig.ini is present.
                                    if (System.IO.File.Exists(strServerConfigFile))
                                    {
                                        bLocalRestore = false;
                                    }
                                    else
                                    {
                                        bLocalRestore = true;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // The database could not be reached, so the restart request is cleared
                            // rather than left pending.
                            if (sRestart.ToLower() == "true")
                            {
                                Ini_cont.IniWriteValue("Login", "Restart", "False");
                            }
                        }

                    }
                }
                // The final layout follows the mode. Web reloads the server and port from
                // ServerConfig.ini and Disk sets the disk title, while "Ser" and DR keep the
                // layout set by the argument handling earlier. This block still runs when a resume
                // branch above has already called Close.
                if (Manager.sCommArg == "Web")
                {
                    bLocalRestore = false;
                    this.Text = "Web Restore";
                    grpInput.Visible = false;
                    gbFTP.Visible = true;
                    lbtnHelp.Visible = true;
                    lblHeader.Text = this.Text;
                    string strServerConfigFile = null;
                    strServerConfigFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini");
                    if (System.IO.File.Exists(strServerConfigFile))
                    {
                        strFTPURL = ReadString("Server", "Server", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
                        strFTPPort = ReadString("Server", "Port", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
                        if (strFTPURL != "")
                        {
                            txtFTPURL.Text = strFTPURL;
                        }
                        if (strFTPPort != "")
                        {
                            txtFTPPort.Text = strFTPPort;
                        }
                    }
                }
                else if (Manager.sCommArg == "Disk")
                {
                    bLocalRestore = true;
                    this.Text = "Disk Restore";
                    grpInput.Visible = false;
                    gbFTP.Visible = true;
                    lbtnHelp.Visible = true;
                    lblHeader.Text = this.Text;
                }
            }
        }
        #endregion
    }
}
