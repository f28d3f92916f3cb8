/*
 * Manages the form's FTP session: connecting and logging in, listing folders, downloading files
 * with retries and closing the connection, plus the form's small window buttons. ConnectToServer
 * chooses a login path from the gbUseAccount and mbLoginSendVersion flags and, on one path, from a
 * numeric key read out of the server's greeting. It then calls one of the two Login overloads,
 * which run the REIN, USER, PASS (and ACCT) sequence through SendCommandToServer and getFtpCode.
 * The listing and download methods share the form's ftpClient, sFTPDirectory and sFTPError fields.
 * They call DoLogin again whenever the client is not connected.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Dart.PowerTCP.Ftp;


namespace garleRix
{
	public partial class frmEncryptionKey : System.Windows.Forms.Form
	{

		/// <summary>
		/// Returns true only when the chosen Login returns without throwing and the code reaches
		/// the end of the try block. Any exception is caught, its message is kept in sFTPError and
		/// false is returned. bOKToRun is passed on only to the six-argument Login, so the two
		/// plain paths leave it as the caller set it.
		/// </summary>
		public bool ConnectToServer(string strURL, int intPort, ref bool bOKToRun)
		{
            string sLogin = null;
			string sPass = null;
			bool rVal = false;
            string sResqBuffer = null;
            
            Response ftpResponse = null;
           
            string sEndChars = null;
            long encrypKey;
            long orgEncrypKey;
            string welcomMess = null;

            string sEncryptedName = null;
            string sEncryptedPass = null;

            // Writes the settings to the diagnostic log with the password masked.
            if (Manager.bsDRLog)
            {
                rbManager.WriteLog("gbUseAccount : " + gbUseAccount.ToString(), 0);
                rbManager.WriteLog("mbLoginSendVersion : " + mbLoginSendVersion.ToString(), 0);
                rbManager.WriteLog("gbSecuredLogin : " + gbSecuredLogin.ToString(), 0);
                rbManager.WriteLog("sUsername : " + sUsername.ToString(), 0);
                rbManager.WriteLog("sPassword : ********", 0);
                rbManager.WriteLog("strURL : " + strURL.ToString(), 0);
                rbManager.WriteLog("intPort : " + intPort.ToString(), 0);
                rbManager.WriteLog("gbForcePassive : " + gbForcePassive.ToString(), 0);
                rbManager.WriteLog("sAccount : " + sAccount.ToString(), 0);
            }

            try
            {
                
                if (gbUseAccount == true)
                {
                   
                    if (mbLoginSendVersion == true)
                    {
                        
                        // Only this account-with-version path appends the fixed suffix to the
                        // login name. That suffixed name is the one sent or encrypted below.
                        sLogin = sUsername + "$V.12.00.008";                        
                        if (gbSecuredLogin == true)
                        {
                            sPass = sPassword;
                        }
                        else
                        {
                            sPass = sPassword;
                        }                       
                        // The key marker is two characters of code 255. The key digits follow its
                        // last occurrence in the greeting.
                        sEndChars = (Convert.ToChar(255)).ToString();
                        sEndChars = sEndChars + (Convert.ToChar(255));
                        
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("strEndChars : " + sEndChars, 0);
                        }

                        // Opens the control connection and reads the greeting. Only a 220 reply
                        // keeps its text, so any other code leaves welcomMess null and leads to
                        // the plain login further down.
                        ftpResponse=ftpClient.RawConnect(strURL, intPort);

                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("respString : " + (ftpResponse).ToString(), 0);
                        }

                        if (gbForcePassive == true)
                        {
                            ftpClient.Passive = true;
                        }

                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("respString.Code : " + ftpResponse.Code.ToString(), 0);
                        }

                        if (ftpResponse.Code == 220)
                        {
                            welcomMess = ftpResponse.Text;
                        }
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("welcomMess : " + welcomMess, 0);
                        }

                        int itPosKey;

                        if (welcomMess != null)
                        {
                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("After welcomMessage", 0);
                            }

                            // For example, in "Welcome ÿÿ1300." the marker sits at index 8.
                            itPosKey = welcomMess.LastIndexOf(sEndChars);

                            // If the marker isn't found as text, the greeting is re-read as ASCII,
                            // where each non-ASCII byte becomes '?'. The digits after the last
                            // "??" are then parsed into itPosKey. A parse failure leaves it at -1.
                            if (itPosKey == -1)
                            {
                                try
                                {
                                    string sAsciiBanner = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.UTF8.GetBytes(welcomMess));

                                    itPosKey = Convert.ToInt32(sAsciiBanner.Substring(sAsciiBanner.LastIndexOf("??") + 2, (sAsciiBanner.Length) - sAsciiBanner.LastIndexOf("??") - 2));
                                }
                                catch { }
                            }
                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("itPosKey : " + itPosKey.ToString(), 0);
                            }

                            if (itPosKey >= 0)
                            {
                                try
                                {
                                    // The key begins two characters after the marker and the final
                                    // character is dropped. In "Welcome ÿÿ1300." (length 15) this
                                    // is Substring(10, 15 - 8 - 3 = 4), which gives "1300". A
                                    // Substring error is swallowed and the fallback below runs.
                                    sResqBuffer = welcomMess.Substring((itPosKey + 2), (welcomMess.Length - itPosKey - 3));
                                }
                                catch { }
                                // An empty or failed extraction falls back to the text after the
                                // last "??" in the ASCII form of the greeting.
                                if (string.IsNullOrEmpty(sResqBuffer))
                                {
                                    string sAsciiBanner = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.UTF8.GetBytes(welcomMess));

                                    sResqBuffer = sAsciiBanner.Substring(sAsciiBanner.LastIndexOf("??") + 2, (sAsciiBanner.Length) - sAsciiBanner.LastIndexOf("??") - 2);
                                }
                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("strVal : " + sResqBuffer, 0);
                                }

                                // Non-numeric text throws here. The outer catch then records the
                                // error and ConnectToServer returns false.
                                encrypKey = Convert.ToInt64(sResqBuffer);

                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("encrypKey : " + encrypKey.ToString(), 0);
                                }
                                // Integer division, so 1300 gives 100 and 1310 also gives 100.
                                orgEncrypKey = encrypKey / 13;

                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("orgEncrypKey : " + orgEncrypKey.ToString(), 0);
                                }

                                // The external RBRecovery.exe is started only when a folder has
                                // been chosen in the browser dialog.
                                string getPath = fldrBrowserDlg.SelectedPath;

                                rbManager.WriteLog("strFil : " + getPath, 0);

                                string appPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                                // Arguments are name, password and key joined by "***", with
                                // "$$$Key" appended when started.
                                string sRecoveryArgs = sLogin + "***" + sPass + "***" + Convert.ToString(orgEncrypKey);

                                if (getPath != "")
                                {
                                    try
                                    {
                                        // The tool is first started by bare name. The catch below
                                        // retries from the application folder.
                                        System.Diagnostics.Process.Start("RBRecovery.exe", sRecoveryArgs + "$$$Key");
                                    }
                                    catch (Exception ex)
                                    {
                                        // Not found by bare name (error 2, in any language): started
                                        // from the application folder; a failure is logged.
                                        rbManager.WriteLog("Error in starting RBRecovery.exe. Err : " + ex.Message, 0);
                                        if ((ex as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                                        {
                                            try
                                            {
                                                System.Diagnostics.Process.Start((rbManager.AppendBS(appPath)) + "RBRecovery.exe", sRecoveryArgs + "$$$Key");
                                            }
                                            catch (Exception exRetry)
                                            {
                                                rbManager.WriteLog("Error in starting " + rbManager.AppendBS(appPath) + "RBRecovery.exe. Err : " + exRetry.Message, 0);
                                            }
                                        }
                                    }
                                    // Waits two seconds after the start attempt, before Key.ini is
                                    // checked.
                                    System.Threading.Thread.Sleep(2000);
                                }                             
                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("appPath. : " + appPath, 0);
                                }
                                // When Key.ini exists in the application folder, the encrypted
                                // name and password come from its Login section. The file is then
                                // deleted, so a later connect encrypts locally unless the tool
                                // writes the file again.
                                if (File.Exists(((rbManager.AppendBS(appPath))) + "Key.ini"))
                                {
                                    rbManager.WriteLog("Key exists!", 0);
                                    appPath = (rbManager.AppendBS(appPath)) + "Key.ini";
                                    if (File.Exists(appPath))
                                    {
                                        IniFile iniFile = new IniFile(appPath);
                                        sEncryptedName = iniFile.IniReadValue("Login","EncryptedName");

                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("sEncryptedName. : " + sEncryptedName, 0);
                                        }


                                        sEncryptedPass = iniFile.IniReadValue("Login", "EncryptedPass");
                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("sEncryptedPass. : ********", 0);
                                        }                                       
                                        if (File.Exists(appPath))
                                        {
                                            File.Delete(appPath);
                                        }
                                    }
                                }
                                else
                                {
                                    rbManager.WriteLog("Key not exists!", 0);

                                    // Without Key.ini, both values are encrypted here, keyed by
                                    // the decimal text of orgEncrypKey. Only the name gets "$$@$$"
                                    // and the key appended.
                                    sEncryptedName = DxStringEncrypt(sLogin, Convert.ToString(orgEncrypKey));

                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("sEncryptedName : " + sEncryptedName.ToString(), 0);
                                    }

                                    sEncryptedName = sEncryptedName + "$$@$$" + orgEncrypKey.ToString();

                                    sEncryptedPass = DxStringEncrypt(sPass, Convert.ToString(orgEncrypKey));

                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("sEncryptedPass : ********", 0);
                                    }                                   
                                }

                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("strURL : " + strURL.ToString(), 0);
                                    rbManager.WriteLog("intPort : " + intPort.ToString(), 0);
                                    rbManager.WriteLog("sEncryptedName : " + sEncryptedName.ToString(), 0);
                                    rbManager.WriteLog("sEncryptedPass : ********", 0);
                                    rbManager.WriteLog("sAccount : " + sAccount.ToString(), 0);
                                }

                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("itPosKey : 1", 0);
                                    }

                                    // Sends the encrypted pair plus the account. A failed step
                                    // throws into the outer catch.
                                    Login(strURL, intPort, sEncryptedName, sEncryptedPass, sAccount, ref bOKToRun);
                            }
                            else
                            {
                                // Second attempt, with a single code-255 character as the marker.
                                // On this path no external tool runs and no "$$@$$" suffix is
                                // added to the name.
                                itPosKey = welcomMess.LastIndexOf((Convert.ToChar(255)));

                                if (itPosKey == -1)
                                {
                                    try
                                    {
                                        string sAsciiBanner = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.UTF8.GetBytes(welcomMess));

                                        itPosKey = Convert.ToInt32(sAsciiBanner.Substring(sAsciiBanner.LastIndexOf("??") + 2, (sAsciiBanner.Length) - sAsciiBanner.LastIndexOf("??") - 2));
                                    }
                                    catch { }
                                }

                                if (itPosKey >= 0)
                                {
                                    try
                                    {
                                        // Same extraction rule as for the two-character marker,
                                        // including the ASCII "??" fallback.
                                        sResqBuffer = welcomMess.Substring((itPosKey + 2), (welcomMess.Length - itPosKey - 3));
                                    }
                                    catch { }
                                    if (string.IsNullOrEmpty(sResqBuffer))
                                    {
                                        string sAsciiBanner = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.UTF8.GetBytes(welcomMess));

                                        sResqBuffer = sAsciiBanner.Substring(sAsciiBanner.LastIndexOf("??") + 2, (sAsciiBanner.Length) - sAsciiBanner.LastIndexOf("??") - 2);
                                    }

                                    encrypKey = Convert.ToInt64(sResqBuffer);

                                    orgEncrypKey = encrypKey / 13;

                                    sEncryptedName = DxStringEncrypt(sLogin, Convert.ToString(orgEncrypKey));
                                    sEncryptedPass = DxStringEncrypt(sPass, Convert.ToString(orgEncrypKey));

                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("itPosKey : 2", 0);
                                    }
                                    Login(strURL, intPort, sEncryptedName, sEncryptedPass, sAccount, ref bOKToRun);
                                }
                                else if (itPosKey < 0)
                                {
                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("itPosKey : 3", 0);
                                    }
                                    Login(strURL, intPort, sLogin, sPass, sAccount, ref bOKToRun);
                                }
                            }
                        }
                        else
                        {
                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("itPosKey : 4", 0);
                            }

                            // Reached when the greeting was not 220. It logs in with the plain
                            // values and the account.
                            Login(strURL, intPort, sLogin, sPass, sAccount, ref bOKToRun);
                        }
                    }
                    else
                    {
                        // The version isn't sent on this path. The four-argument Login uses no
                        // account and leaves bOKToRun unchanged.
                        if (gbSecuredLogin == true)
                        {
                            sLogin = sUsername;
                            sPass = sPassword;
                        }
                        else
                        {
                            sLogin = sUsername;
                            sPass = sPassword;
                        }

                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("itPosKey : 5", 0);
                        } 
                        Login(strURL, intPort, sLogin, sPass);
                    }
                }
                else
                {

                    if (gbSecuredLogin == true)
                    {
                        sLogin = sUsername;
                        sPass = sPassword;
                    }
                    else
                    {
                        sLogin = sUsername;
                        sPass = sPassword;
                    }

                    // Closes the client before the plain login. Login then sets the server and
                    // port and starts with REIN.
                    ftpClient.Close();

                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("itPosKey : 6", 0);
                    } 
               Login(strURL, intPort, sLogin, sPass);
                }
                // sFTPDirectory is set to "/", so rVal becomes true whenever execution gets here
                // without an exception.
                sFTPDirectory = "/";
                if (sFTPDirectory != "") rVal = true;
			}
			catch(Exception ex)
			{
                sFTPError = ex.Message;
                rbManager.WriteLog("Error in connecting to server," + ex.Message, 0);
            }
            // Runs whether or not the connection succeeded.
            if (System.IO.File.Exists(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini")) == true)
            {
                Manager.sCommArg = "Web";
            }

            return rVal;
		}

		/// <summary>
		/// Returns the raw reply text, or null if sending failed. A null reply makes getFtpCode
		/// return null, so Login's code checks fail and report an empty response.
		/// </summary>
		private string SendCommandToServer(string strCommand)
		{
			string strreturnString=null;
            try
            {
                strreturnString = ftpClient.SendCommand(strCommand);
            }
            catch (System.Exception ex)
            {
                strreturnString = null;
                // Only the command's verb is logged, as PASS carries the password.
                rbManager.WriteLog("Error in sending " + strCommand.Split(' ')[0] + " to the server - " + ex.Message, 0);
            }
			return strreturnString;
		}
		/// <summary>
		/// Runs REIN, USER, PASS and ACCT in that order, each with one exact reply code expected.
		/// Any other code throws with the reply text. Returns true once ACCT is accepted.
		/// </summary>
		private bool Login(string strURL, int intPort, string sUser, string sPass, string sAcct, ref bool bOKToRun)
		{
			string strVal=null;
			string rval = null;
			bool bVal=false;
            string rstring = null;
			// Cleared first, so any failure leaves it false.
			bOKToRun = false;
            try
            {

                ftpClient.Server = strURL;
                ftpClient.ServerPort = intPort;
                ftpClient.Username = sUser;
                ftpClient.Password = sPass;
				ftpClient.Account = sAcct;
                rstring = "REIN";
				strVal = SendCommandToServer("REIN");
				rval = getFtpCode(strVal);
				// 220 means the session was reset and is ready for a new user.
				if (rval != "220")
					throw new Exception("Server did not respond Properly, Response: " + strVal);

				rstring = "USER";
				strVal = SendCommandToServer("USER " + sUser);
				rval = getFtpCode(strVal);
				// 331 means the user name was accepted and a password is needed.
				if (rval != "331")
					throw new Exception("Server did not respond Properly, Response: " + strVal);

				rstring = "PASS";
				strVal = SendCommandToServer("PASS " + sPass);
				rval = getFtpCode(strVal);
				// 332 means the password was accepted but an account is needed. A server that
				// answers PASS with 230 therefore fails on this path.
				if (rval != "332")
					throw new Exception("Server did not respond Properly, Response: " + strVal);

				rstring = "ACCT";
				strVal = SendCommandToServer("ACCT " + sAcct);
				rval = getFtpCode(strVal);
				if (rval != "230")
				{
					// A 530 reply gets a message pointing at the login, password and account
					// group.
					if (rval == "530")
						throw(new Exception("Please Check the Login, Password and Account Group. Response: " + strVal));
					else
						throw(new Exception("Server did not respond Properly, Response: " + strVal));
				}
				else
					bVal = true;

				// PWD and SYST go straight to the client. Since bVal is already true, any
				// exception from them is swallowed and true is returned.
				strVal = ftpClient.SendCommand("PWD");
				strVal = ftpClient.SendCommand("SYST");

				// bOKToRun becomes true only if the SYST reply contains ':' after its first
				// character and the text after the first ':' has '0' as its 26th character. For a
				// reply such as "215 UNIX Type: L8" the part after ':' is 3 characters long, so it
				// stays false.
				if (strVal != null && strVal != "")
				{
					if (strVal.IndexOf(":") > 0)
					{
						string[] ssplite = strVal.Split(':');
						if (ssplite.Length > 0)
						{
							string sSystValue = ssplite[1];
							char[] cArr = sSystValue.ToCharArray();
							if (cArr.Length >= 26)
							{
								if (cArr[25] == '0')
									bOKToRun = true;
							}
						}
					}
				}
            }
			catch(Exception ex)
			{
				// Before success, errors are rethrown as a new exception carrying only the
				// message. After success they are dropped.
				if (!bVal) throw(new Exception(ex.Message));
			}
			return bVal;		
		}
        /// <summary>
        /// Same sequence without ACCT, so PASS must answer 230. There is no SYST check and no
        /// bOKToRun.
        /// </summary>
        private bool Login(string strURL, int intPort, string sUser, string sPass)
		{
			string strVal=null;
			string rVal = null;
			bool bVal=false;

			try
			{
				ftpClient.Server = strURL;
				ftpClient.ServerPort = intPort;
				ftpClient.Username = sUser;
				ftpClient.Password = sPass;

                strVal = SendCommandToServer("REIN");
                rVal = getFtpCode(strVal);


                if (rVal != "220")
                    throw new Exception("Server did not respond Properly, Response: " + strVal);

                strVal = SendCommandToServer("USER " + sUser);
                rVal = getFtpCode(strVal);
                if (rVal != "331")
                    throw new Exception("Server did not respond Properly, Response: " + strVal);

                strVal = SendCommandToServer("PASS " + sPass);
                rVal = getFtpCode(strVal);
                if (rVal != "230")
                    throw new Exception("Server did not respond Properly, Response: " + strVal);

                bVal = true;

                strVal = ftpClient.SendCommand("PWD");
                strVal = ftpClient.SendCommand("SYST");
			}
			catch(Exception ex)
			{
				if (!bVal) throw(new Exception(ex.Message));
			}
			return bVal;		
		}
        /// <summary>
        /// Returns the three-character reply code, or null for a null reply. When the reply starts
        /// with a carriage return, characters 3 to 5 are taken. Otherwise the first three are
        /// taken, so "230 Logged in" gives "230". A reply too short for the substring is logged and
        /// yields null.
        /// </summary>
        private string getFtpCode(string sReply)
        {
            string sCode=null;
            try
            {
                if (sReply != null)
                {
                    if (sReply.StartsWith("\r") == true)
                    {
                        sCode = sReply.Substring(3, 3);
                    }
                    else
                    {
                        sCode = sReply.Substring(0, 3);
                    }

                }
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Error in reading FTP reply string, Reply: " + sReply + ", Error:" + ex.Message, 0);
                sCode = null;
            }
            return sCode;
        }

        /// <summary>
        /// Lists with the current client. On failure it returns null, stores the message in
        /// sFTPError, waits three seconds and sets bsNewSambaDR.
        /// </summary>
        private Dart.PowerTCP.Ftp.Listing DoFTPListing(string sListSpec)
        {
            Dart.PowerTCP.Ftp.Listing lstEntries=null;
            rbManager.WriteLog("Calling DoFTPListing(frmEK)", 0);
            try
            {
                rbManager.WriteLog("STEP 1", 0);
                Application.DoEvents();
                
                // Cleared before each attempt, so the flag reflects only the latest listing.
                bsNewSambaDR = false;
                lstEntries = ftpClient.List(sListSpec,true);
                rbManager.WriteLog("STEP 2", 0);
            }
            catch (System.Exception ex)
            {
                lstEntries = null;
                Application.DoEvents();
                System.Threading.Thread.Sleep(3000);
                bsNewSambaDR = true;
                sFTPError = "Error in listing directory, Error Information: " + ex.Message;
            }
            return lstEntries;
        }

        /// <summary>
        /// Each call replaces ftpClient with a new instance and logs in again before listing. The
        /// result is kept in the lstEntriesNew field, which is also what the method returns.
        /// </summary>
        private Dart.PowerTCP.Ftp.Listing DoFTPListing_New(string sListSpec)
        {
            rbManager.WriteLog("Calling DoFTPListing_New(frmEK)", 0);
            try
            {
                rbManager.WriteLog("STEP 1", 0);
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                // This method only increments the counter and never resets it, including on
                // recursive retries. Together with SambaRetry it limits how many retries are made.
                SambaRetryCNT++;

                // A "*.*" spec is listed once, with the second argument false.
                if (sListSpec == "*.*")
                {
                    Application.DoEvents();   
                    try
                    {
                        if (ftpClient.Connected)
                            ftpClient.Close();
                        // Errors while closing or creating the client are ignored, and the login
                        // below still runs.
                        ftpClient = new Ftp();
                    }
                    catch
                    { 
                    }    
                 
                    bool bOKToRun=false;
                    if(ftpClient.Connected==false)
                    DoLogin(false, ref bOKToRun);
                    Application.DoEvents();
                    lstEntriesNew = ftpClient.List(sListSpec, false);
                }
                else
                {
                    try
                    {
                        if (ftpClient.Connected)
                            ftpClient.Close();
                        ftpClient = new Ftp();
                    }
                    catch
                    { 
                    }
                   
                    bool bOKToRun = false;
                    if (ftpClient.Connected == false)
                        DoLogin(false, ref bOKToRun);
                    // Other specs are listed with true first, then once more with false if the
                    // result is null or empty and retries remain.
                    lstEntriesNew = ftpClient.List(sListSpec, true);

                    try
                    {
                        if (lstEntriesNew == null)
                        {
                            if (SambaRetryCNT <= SambaRetry)
                            {
                                lstEntriesNew = ftpClient.List(sListSpec, false);
                            }
                        }
                        else if (lstEntriesNew.Count == 0)
                        {
                            if (SambaRetryCNT <= SambaRetry)
                            {
                                lstEntriesNew = ftpClient.List(sListSpec, false);
                            }
                        }
                    }
                    catch
                    {
                        lstEntriesNew = null;
                    }
                }
                rbManager.WriteLog("STEP 2", 0);
            }
            catch (System.Exception)
            {
                // On any exception, while SambaRetryCNT is at most SambaRetry, it waits three
                // seconds and calls itself. The recursive call fills lstEntriesNew, which is
                // returned below.
                if (SambaRetryCNT <= SambaRetry)
                {
                    System.Threading.Thread.Sleep(3000);
                    DoFTPListing_New(sListSpec);
                }
            }
            return lstEntriesNew;
        }
        

		/// <summary>
		/// Calls DownloadFile until it succeeds or intDownloadRetryCount attempts have failed,
		/// reconnecting when the client has dropped. On final failure it shows an error box that
		/// includes sFTPError.
		/// </summary>
		private bool DlFile(string sDownload, string sHostFile, string sSubFolder)
		{
			bool bVal = false;
			int retryCnt = 0;
            bool bOKToRun = false;
			try
			{
				while(!bVal)
				{
                    if(ftpClient.Connected==false)
                        DoLogin(false, ref bOKToRun);
					
					bVal = DownloadFile(sDownload, sHostFile, sSubFolder);
					if (!bVal)
					{
						retryCnt++;
						// For example, a count of 3 allows three attempts. A count of 0 or 1 still
						// allows one attempt, because the check comes after the first failure.
						if (retryCnt >= intDownloadRetryCount)
						{
							break;
						}
					}
				}
				if(!bVal)
				{
					// The message and caption come from the language file, falling back to the
					// given English text.
					MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg74", "Error in downloading file, File:") + sHostFile + sFTPError, getcultureText(rbManager.langfile, "DR", "sMsg75", "Error in download"), MessageBoxButtons.OK, MessageBoxIcon.Error);

				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg74", "Error in downloading file, File:") + sHostFile + ex.Message, getcultureText(rbManager.langfile, "DR", "sMsg75", "Error in download"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			return bVal;
		}
	

		/// <summary>
		/// Downloads in binary with restart enabled. Success is judged by whether the local file
		/// exists afterwards.
		/// </summary>
		private bool DownloadFile(string sDownload, string sHostFile, string sSubFolder)
		{
            long fsize = 0;
            long vsize = 0;
		    string getFileName=sDownload;
			Dart.PowerTCP.Ftp.FtpFile oFtpFile = null;
            sFTPError = "";
			// Trace logging only when DevLog is "TRUE" or "SREST", in any case.
			if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST") rbManager.WriteLog("Calling DownloadFile()...", 3);
			try
			{
                ftpClient.FileType = Dart.PowerTCP.Ftp.FileType.Binary;

                sFTPError = "";
                ftpClient.Restart = true;

                // The remote path is the FTP directory joined with the subfolder by
                // Manager.AppendFS, followed by the host file name.
                if (sSubFolder == "")
                    oFtpFile = ftpClient.Get(Manager.AppendFS(sFTPDirectory, sSubFolder) + sHostFile, sDownload);
                else
                {
                    if (sHostFile.StartsWith("/"))
                       oFtpFile = ftpClient.Get(Manager.AppendFS(sFTPDirectory, sSubFolder) + sHostFile, sDownload);
                    else
                    {
                        // When the subfolder and host file are the same string, the joined folder
                        // path alone is requested.
                        if (sSubFolder == sHostFile)
                        {
                            oFtpFile = ftpClient.Get(Manager.AppendFS(sFTPDirectory, sSubFolder), sDownload);
                        }
                        else
                        {
                            oFtpFile = ftpClient.Get(Manager.AppendFS(sFTPDirectory, sSubFolder) + sHostFile, sDownload);
                        }
                    }
                }
			}
			catch(Exception ex)
			{		
                rbManager.WriteLog(ex.Message, 0);
                // The connection is closed after a failure, so DlFile's next attempt logs in
                // again.
                Logout();

                // sFTPError was cleared at the start, so it is non-empty here only if Logout
                // failed and stored its own message.
                if (sFTPError == "")
                sFTPError = ex.Message + ", Source: " + ex.Source;
                setDisplayText(sFTPError);

                rbManager.WriteLog("Error in DownloadFile(), File: " + sHostFile + " Error=" + sFTPError, 0);
				return false;
			}

            if (File.Exists(sDownload)) return true;
            else return false;
		}


	 /// <summary>
	 /// Returns true when the client was closed or was not connected. If closing throws, it stores
	 /// the message in sFTPError and returns false.
	 /// </summary>
	 public bool Logout()
		{
			try
			{
				if (ftpClient.Connected)
					ftpClient.Close();
				return true;
			}
			catch(Exception ex)
			{
				sFTPError = ex.Message;
				return false;
			}	
		}
        
       

		private void lbtnHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{

			try
			{
				// Opens the help file only if it exists in the startup folder. Errors are ignored.
				if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\restoreagent.chm") == true)
				{
					System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\restoreagent.chm");
				}
			}
			catch
			{
			}
		}

		private void lbtnMinimize_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.WindowState =FormWindowState.Minimized;
		}

		private void lbtnClose_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.Close();
		}

		private void btnMinimize_Click(object sender, System.EventArgs e)
		{
			this.WindowState =FormWindowState.Minimized;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Only before a restore has started, this returns to the web input group and clears
            // the step flags.
            if (bStarted == false)
            {
                grpWebInput.Visible = true;
                grpRestore.Visible = false;
                grpInput.Visible = false;
                btnBack.Visible = false;
                bWebRestoreInitialStage = true;
                bLocalStep1 = false;
                bLocalFailureStep2 = false;

                bsNewDR = false;
            }
        }

    }

}
