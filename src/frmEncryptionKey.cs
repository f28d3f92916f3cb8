/*
 * Holds the field declarations, native imports and disposal logic for one part of a Windows Forms
 * dialog class. The fields name the dialog's controls, grouped into SQL connection, database type,
 * FTP connection, encryption key entry, key-file location and progress sections, plus a drag
 * offset, an FTP client and an array of server addresses. The native imports expose INI-file
 * reading from kernel32 and four PWCE2A.DLL entry points, taking thread settings or patch,
 * original and output file paths. Dispose releases the component container before the base form
 * cleans up.
 */
using System;
using System.Windows.Forms;
using Dart.PowerTCP.Ftp;

namespace garleRix
{
	public partial class frmEncryptionKey : Form
	{
		#region Constants
		/// <summary>
		/// As a public const, this path is copied into every assembly that reads it at compile
		/// time, so changing it means rebuilding those callers too; the verbatim string keeps the
		/// backslash literal.
		/// </summary>
		public const string LogPath = @"C:\RestoreAgent";
		#endregion Constants
		
		#region Fields
		/// <summary>
		/// Windows Forms makes radio buttons exclusive per parent container, so the pairs declared
		/// below (ASCII/hex, SQL/Access, manual/key file, SQL/Windows authentication) stay
		/// exclusive from each other only while each pair sits in its own group box or panel.
		/// </summary>
		private System.Windows.Forms.Panel          pnltopPanel;
		private System.Windows.Forms.Panel          pnlControls;
		private System.Windows.Forms.LinkLabel lbtnHelp;
		private System.Windows.Forms.LinkLabel lbtnMinimize;
		private System.Windows.Forms.LinkLabel lbtnClose;
		private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Button btnMinimize;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnBrowseRoot;
        private System.Windows.Forms.Label lblSQLUsername;
        private System.Windows.Forms.Label lblSQLDatabase;
        private System.Windows.Forms.Button btnLocalAdvanced;
        private System.Windows.Forms.RadioButton rbUseSQLAuthendication;
        private System.Windows.Forms.RadioButton rbUseWindowsAuthendication;
        private System.Windows.Forms.Button btnKeyFile;
        private System.Windows.Forms.TextBox txtSQLDatabase;
        private System.Windows.Forms.Button btnBrowseTemp;
        private System.Windows.Forms.Label lblSQLDataFilePath;
        private System.Windows.Forms.TextBox txtEnKey;
        private System.Windows.Forms.TextBox txtSQLDataFilePath;
        private System.Windows.Forms.RadioButton rbAscii;
        private System.Windows.Forms.RadioButton rbHex;
        private System.Windows.Forms.GroupBox gbSQL;
        private System.Windows.Forms.ComboBox cmbListofInstances;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtSQLServerName;
        private System.Windows.Forms.TextBox txtSQLUsername;
        private System.Windows.Forms.TextBox txtSQLPassword;
        private System.Windows.Forms.Label lblSQLPassword;
        private System.Windows.Forms.Label lblSQLServerName;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.GroupBox grpInput;
        private System.Windows.Forms.TextBox txtTemp;
        private System.Windows.Forms.Label lblTemp;
        private System.Windows.Forms.ComboBox cmbEncrytMethod;
        private System.Windows.Forms.Label lblEncryptMethod;
        private System.Windows.Forms.TextBox txtEncryptionKey;
        private System.Windows.Forms.Label lblEncryptionKey;
        private System.Windows.Forms.Label lblRoot;
        private System.Windows.Forms.TextBox txtRoot;
        private System.Windows.Forms.CheckBox chkText;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.GroupBox grpRestore;
        private System.Windows.Forms.GroupBox gbDB;
        private System.Windows.Forms.Label lblDB;
        private System.Windows.Forms.RadioButton rbAccess;
        private System.Windows.Forms.RadioButton rbSQL;
        private System.Windows.Forms.GroupBox gbFTP;
        private System.Windows.Forms.RadioButton rbHexFormat;
        private System.Windows.Forms.RadioButton rbAsciiFormat;
        private System.Windows.Forms.TextBox txtEKey;
        private System.Windows.Forms.TextBox txtFTPURL;
        private System.Windows.Forms.Label lblFTPPort;
        private System.Windows.Forms.TextBox txtFTPAccountGroup;
        private System.Windows.Forms.Label lblFTPURL;
        private System.Windows.Forms.Label lblFTPAccountGroup;
        private System.Windows.Forms.TextBox txtFTPUser;
        private System.Windows.Forms.Button btnAdvanced;
        private System.Windows.Forms.TextBox txtFTPPort;
        private System.Windows.Forms.CheckBox chkAscii;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblKey;
        private System.Windows.Forms.TextBox txtFTPPassword;
        private System.Windows.Forms.GroupBox grpProgress;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ProgressBar prgDisaster;
        private System.Windows.Forms.GroupBox grpWebInput;
        private System.Windows.Forms.Button btnWebBrowseKey;
        private System.Windows.Forms.TextBox txtWebKeyLocation;
        private System.Windows.Forms.Label lblKeyFileLocation;
        private System.Windows.Forms.RadioButton rdManualBtn;
        private System.Windows.Forms.RadioButton rdBtnKeyFile;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.FolderBrowserDialog fldrBrowserDlg;
        private System.Windows.Forms.Panel pnlRightPanel;
        private System.Windows.Forms.Panel pnlLeftPanel;
        private System.Windows.Forms.Label lblSQLInfo;
        private System.Windows.Forms.Label lblClientSQLVersion;
        private System.Windows.Forms.Label lblReason;
		/// <summary>
		/// The drag offset for moving this window by its top panel or header.
		/// </summary>
		private System.Drawing.Point offset;
		/// <summary>
		/// Ftp is the client type from the Dart PowerTCP library imported above.
		/// </summary>
		private Ftp ftpClient;
		/// <summary>
		/// The failover server addresses, split from strFTPURL on ';' by CurrentServer.
		/// </summary>
		private string[] mIPArray;
		#endregion Fields
		
        #region Interop

        /// <summary>
        /// Win32 call that copies the value of key under section in the INI file at filepath into
        /// retVal, at most size characters including the terminator, and copies def instead when
        /// the key is missing; it returns the number of characters copied. The StringBuilder's
        /// capacity should be at least size so the native write stays within the buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
             string section,
             string key,
             string def,
             System.Text.StringBuilder retVal,
             int size,
             string filepath);

        /// <summary>
        /// The DLL is located through the normal search path on the first call to any of these
        /// imports, and if it cannot be found, DllNotFoundException is raised at that call rather
        /// than when the form loads.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PWCE2A.DLL")]
        public static extern void PwaEnableThreadMode(Int64 bEnable);

        [System.Runtime.InteropServices.DllImport("PWCE2A.DLL")]
        public static extern Int64 PwaSetThreadPriority(Int64 nPriority);

        /// <summary>
        /// No CharSet is given, so the three path strings are marshaled as ANSI strings, the
        /// DllImport default.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PWCE2A.DLL")]
        public static extern Int64 PwaApplyPatch(string pszPatchFilePath, string pszOriginalFilePath, string pszOutputFilePath);

        [System.Runtime.InteropServices.DllImport("PWCE2A.DLL")]
        public static extern Int64 PwaGetRunningStatus();

        #endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			// The try/finally makes base.Dispose run even if releasing the components throws, so
			// the form's window handle and base resources are still freed.
			try
			{				
				// When disposing is false the call comes from the finalizer, where other managed
				// objects may already be finalized, so only the base cleanup runs.
				if (disposing)
				{
					// components stays null when the designer added no non-visual components,
					// hence the check before disposing it.
					if (components != null)
					{
						components.Dispose();
					}

				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		#endregion Methods
	}
}
