/*
 * Reads localized text from an INI file, saves the form's restore settings to INI files, restyles
 * two buttons on hover and ends other processes that share a name. SetValuestoINI takes its values
 * from this form's controls, from frmMyServer's temp location and from Manager's static fields
 * (iniConfigDBpath, sCommArg, the restore log settings). It writes them to the INI at
 * Manager.iniConfigDBpath and to a ResetRControl.ini beside the executable. It also sets
 * Manager.LogPath and Manager.LogFile as it goes. Failures are logged through rbManager.WriteLog
 * rather than thrown, so callers get no exceptions.
 */
namespace garleRix
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;

    public partial class frmEncryptionKey : Form
    {
        private static string REMOTE_BACKUP_SETTINGS = @"Quantum Tech, Inc.\Remote Backup\Settings";
        private static string RBS_SERVER_SETTINGS = @"Quantum Tech, Inc.\RBSServer\Settings";
        private static string RBS_SERVER_UTILITY = @"Quantum Tech, Inc.\RBSServer\Utility";

        /// <summary>
        /// Returns the key's value when the IniFile has a non-null path, otherwise sdefaultValue.
        /// If the constructor or the read throws, the error is logged and the result is
        /// string.Empty rather than sdefaultValue, because value was never reassigned.
        /// </summary>
        public string getcultureText(string sCulturelocation, string sSection, string sKey, string sdefaultValue)
        {
            garleRix.IniFile oInI = null;
            string value = string.Empty;
            try
            {
                oInI = new garleRix.IniFile(sCulturelocation);
                value = (oInI.path != null) ? oInI.IniReadValue(sSection, sKey, sdefaultValue) : sdefaultValue;
            }
            catch (Exception ex)
            {
                oInI = null;
                rbManager.WriteLog("Excp(getcultureText()) : " + ex.Message, 0x00);
            }
            oInI = null;
            return value;
        }

        private void SetValuestoINI(string logfile)
        {
            try
            {
                // The backup file name is appended to the temp folder through Manager.AppendBS.
                // For example, a temp folder of C:\Temp gives a path ending in rbbackup.baksql.
                string backupFile = Manager.AppendBS(this.frmMyServer.txtTempLocation.Text) + "rbbackup.baksql";
                var sqlInI = new garleRix.IniFile(Manager.iniConfigDBpath);
                sqlInI.IniWriteValue("Login", "DBType", "1");
                sqlInI.IniWriteValue("Login", "DBPath", backupFile);
                sqlInI.IniWriteValue("Login", "DBServer", this.cmbListofInstances.Text);
                sqlInI.IniWriteValue("Login", "DBName", this.txtSQLDatabase.Text);
                sqlInI.IniWriteValue("Login", "DBUser", this.txtSQLUsername.Text);
                sqlInI.IniWriteValue("Login", "DBPass", this.txtSQLPassword.Text);
                
                // BatchSize gets 200000 only when the stored value reads back null or empty, so a
                // value already set is kept across runs.
                if (string.IsNullOrEmpty(sqlInI.IniReadValue("Login", "BatchSize")))
                {
                    sqlInI.IniWriteValue("Login", "BatchSize", "200000");
                }

                var inI = new garleRix.IniFile(Manager.iniConfigDBpath);
                // The comparisons are exact and case-sensitive. Disk, Web and Ser are written as
                // they are, with Restart False. Any other argument, including null, is written as
                // Server with Restart True.
                if (Manager.sCommArg == "Disk")
                {
                    inI.IniWriteValue("Login", "RType", "Disk");
                    inI.IniWriteValue("Login", "Restart", "False");
                }
                else if (Manager.sCommArg == "Web")
                {
                    inI.IniWriteValue("Login", "RType", "Web");
                    inI.IniWriteValue("Login", "Restart", "False");
                }
                else if (Manager.sCommArg == "Ser")
                {
                    inI.IniWriteValue("Login", "RType", "Ser");
                    inI.IniWriteValue("Login", "Restart", "False");
                }
                else
                {
                    inI.IniWriteValue("Login", "RType", "Server");
                    inI.IniWriteValue("Login", "Restart", "True");
                }

                // bool.ToString writes "True" or "False". Root is written only for a local
                // restore, so a non-local run leaves any earlier Root value in the file.
                inI.IniWriteValue("Login", "IsLocal", this.bLocalRestore.ToString());
                if (this.bLocalRestore)
                {
                    inI.IniWriteValue("Login", "Root", this.txtRoot.Text);
                }
                inI.IniWriteValue("Login", "TempLoca", this.frmMyServer.txtTempLocation.Text);
                // Built from the current local time, read once, as month, day, year, hour, minute,
                // second; e.g. 3 Jul 2024 14:05:09 gives "RestoreLog.log_07032024140509.log". Year
                // always prints four digits despite the "00" format, and the out-of-order fields
                // mean names do not sort by time.
                DateTime dtNow = DateTime.Now;
                logfile = "RestoreLog.log_" + dtNow.Month.ToString("00") + dtNow.Day.ToString("00") + dtNow.Year.ToString("00") + dtNow.Hour.ToString("00") + dtNow.Minute.ToString("00") + dtNow.Second.ToString("00") + ".log";
                // Manager.LogPath and Manager.LogFile are static, so other code that reads them
                // sees the file name built here.
                Manager.LogPath = getRestoreLogPath();
                Manager.LogFile = Path.Combine(Manager.LogPath, logfile);
                inI.IniWriteValue("Login", "LogFile", Manager.LogFile);
                inI.IniWriteValue("Login", "LogLevel", Manager.RestoreLogLevel.ToString());
                inI.IniWriteValue("Login", "DevLog", Manager.RestoreDevLog.ToString());
                try
                {
                    // Any existing ResetRControl.ini is deleted so the new one holds only the two
                    // keys written below. If the delete fails, the error is passed over and the
                    // writes still go to the old file.
                    if (File.Exists(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini"))
                    {
                        File.Delete(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
                    }
                }
                catch (Exception exp)
                {
                }
                garleRix.IniFile restoreControlInI = new garleRix.IniFile(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
                restoreControlInI.IniWriteValue("Login", "Restart", "True");
                restoreControlInI.IniWriteValue("Login", "ConfingDBini", Manager.iniConfigDBpath);
                // Restart is written again with the same mapping as the earlier block, this time
                // after the control file has been created.
                if (Manager.sCommArg == "Disk")
                {
                    inI.IniWriteValue("Login", "Restart", "False");
                }
                else if (Manager.sCommArg == "Ser")
                {
                    inI.IniWriteValue("Login", "Restart", "False");
                }
                else if (Manager.sCommArg == "Web")
                {
                    inI.IniWriteValue("Login", "Restart", "False");
                }
                else
                {
                    inI.IniWriteValue("Login", "Restart", "True");
                }
                // DRStatus is set to Failed at the end of every pass that reaches this line.
                inI.IniWriteValue("Login", "DRStatus", "Failed");
            }
            catch (Exception exp)
            {
                // An exception stops the remaining writes, but values already written stay in the
                // files.
                rbManager.WriteLog("Excp(SetValuestoINI()) : " + exp.Message, 0x00);
            }
        }

        /// <summary>
        /// Hover styling swaps colors: on enter the button takes the colored background with white
        /// text, and on leave it goes back to a white background with colored text. The font is the
        /// same in both states.
        /// </summary>
        private void btnWebBrowseKey_MouseLeave(object sender, EventArgs e)
        {
            this.btnWebBrowseKey.BackColor = Colors.BACK_COLOR_WHITE;
            this.btnWebBrowseKey.Font = Colors.FONT_LABEL;
            this.btnWebBrowseKey.ForeColor = Colors.FORE_COLOR_RGB;
        }

        private void btnWebBrowseKey_MouseEnter(object sender, EventArgs e)
        {
            this.btnWebBrowseKey.BackColor = Colors.BACK_COLOR_RGB;
            this.btnWebBrowseKey.Font = Colors.FONT_LABEL;
            this.btnWebBrowseKey.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        private void btnNext_MouseEnter(object sender, EventArgs e)
        {
            this.btnNext.BackColor = Colors.BACK_COLOR_RGB;
            this.btnNext.Font = Colors.FONT_LABEL;
            this.btnNext.ForeColor = Colors.FORE_COLOR_WHITE;
        }

        private void btnNext_MouseLeave(object sender, EventArgs e)
        {
            this.btnNext.BackColor = Colors.BACK_COLOR_WHITE;
            this.btnNext.Font = Colors.FONT_LABEL;
            this.btnNext.ForeColor = Colors.FORE_COLOR_RGB;
        }

        /// <summary>
        /// Kills every process with this name except the current one; a process that cannot be
        /// killed is logged and the others are still killed.
        /// </summary>
        private void KillOtherProcess(string processName)
        {
            var processCurrent = 0;
            try
            {
                // The current process's Id is excluded so the caller is not killed when it shares
                // the name.
                processCurrent = Process.GetCurrentProcess().Id;
                Process[] proc = Process.GetProcessesByName(processName);
                foreach (Process itm in proc)
                {
                    if (processCurrent != itm.Id)
                    {
                        // One process that has exited or may not be ended does not stop the others.
                        try
                        {
                            itm.Kill();
                        }
                        catch (Exception exKill)
                        {
                            rbManager.WriteLog("Error in KillOtherProcess() - " + exKill.Message, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
