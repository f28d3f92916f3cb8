using System;
using System.Collections;
using garleRix;

namespace SQLBackupAgent
{
	/// <summary>
	/// Restores a SQL Server catalog backup through the ADO connection the caller opened: the base
	/// (a full backup) and, when given, its patch (a backup restored on top of it), with the
	/// database's files moved to the given folder of the server.
	/// </summary>
	public class SQLBackupClass
	{
		public ADODB.Connection ADO_SQLConnection;

		/// <summary>
		/// The server folder that held the first data file of the backup's database, as the backup
		/// lists it; "" when the server cannot read the backup.
		/// </summary>
		public string GetDbDefaultLocation(string strBackupFile)
		{
			string strPath = "";
			try
			{
				object[,] aFiles = GetFileList(strBackupFile);
				for (int i = 0; i <= aFiles.GetUpperBound(1); i++)
				{
					if (Convert.ToString(aFiles[2, i]) == "D")
					{
						string strPhysical = Convert.ToString(aFiles[1, i]);
						strPath = strPhysical.Substring(0, strPhysical.LastIndexOfAny(new char[] { '\\', '/' }) + 1).TrimEnd('\\', '/');
						break;
					}
				}
			}
			catch (Exception ex)
			{
				rbManager.WriteLog("Error in GetDbDefaultLocation() - " + ex.Message, 0);
			}
			return strPath;
		}

		/// <summary>
		/// Restores strFilePath[1] (the base) over the database strDatabase, its files moved to
		/// strDataPath, then each further entry (the patch); the database is opened after the last.
		/// Entry 0 is not used.
		/// </summary>
		public bool RestoreBackupSet(string strDatabase, string strDataPath, ref Array strFilePath)
		{
			bool bRet = false;
			try
			{
				int iLast = strFilePath.GetUpperBound(0);
				for (int i = 1; i <= iLast; i++)
				{
					string strFile = Convert.ToString(strFilePath.GetValue(i));
					ArrayList aValues = new ArrayList();
					aValues.Add(strDatabase);
					aValues.Add(strFile);
					string strSQL = "RESTORE DATABASE ? FROM DISK = ? WITH ";
					if (i == 1)
					{
						strSQL += "REPLACE, ";
						object[,] aFiles = GetFileList(strFile);
						for (int j = 0; j <= aFiles.GetUpperBound(1); j++)
						{
							string strPhysical = Convert.ToString(aFiles[1, j]);
							strSQL += "MOVE ? TO ?, ";
							aValues.Add(aFiles[0, j]);
							aValues.Add(strDataPath.TrimEnd('\\') + "\\" + strPhysical.Substring(strPhysical.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
						}
					}
					strSQL += (i < iLast) ? "NORECOVERY" : "RECOVERY";
					Execute(strSQL, aValues.ToArray(), (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);
				}
				bRet = true;
			}
			catch (Exception ex)
			{
				rbManager.WriteLog("Error in RestoreBackupSet() - " + ex.Message, 0);
			}
			return bRet;
		}

		// The backup's files as [field, row]: LogicalName, PhysicalName, Type ("D" data, "L" log).
		private object[,] GetFileList(string strBackupFile)
		{
			ADODB.Recordset rs = Execute("RESTORE FILELISTONLY FROM DISK = ?", new object[] { strBackupFile }, 0);
			return (object[,])rs.GetRows(-1, null, new object[] { "LogicalName", "PhysicalName", "Type" });
		}

		private ADODB.Recordset Execute(string strSQL, object[] aValues, int iOptions)
		{
			ADODB.Command cmd = new ADODB.Command();
			cmd.ActiveConnection = ADO_SQLConnection;
			cmd.CommandText = strSQL;
			cmd.CommandTimeout = ADO_SQLConnection.CommandTimeout;
			object oRecords;
			object oParams = aValues;
			return cmd.Execute(out oRecords, ref oParams, iOptions);
		}
	}
}
