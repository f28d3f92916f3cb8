using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

namespace rbDisaster.Tests
{
	/// <summary>
	/// Reaches the form's private controls and methods, as the tests drive the wizard the way its
	/// own handlers do, and gives every test a fresh folder.
	/// </summary>
	public static class TestSupport
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static T Get<T>(object obj, string strName)
		{
			return (T)obj.GetType().GetField(strName, Any).GetValue(obj);
		}

		public static void Set(object obj, string strName, object value)
		{
			obj.GetType().GetField(strName, Any).SetValue(obj, value);
		}

		public static object Call(object obj, string strName, params object[] args)
		{
			try
			{
				foreach (MethodInfo mi in obj.GetType().GetMethods(Any))
					if (mi.Name == strName && mi.GetParameters().Length == args.Length)
						return mi.Invoke(obj, args);
				throw new MissingMethodException(strName);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}

		// An xdelta3 patch that turns strBase into strNew, as the patch engine applies it.
		public static void MakePatch(string strBase, string strNew, string strPatch)
		{
			using (Process p = Process.Start(new ProcessStartInfo("xdelta3", "-e -s \"" + strBase + "\" \"" + strNew + "\" \"" + strPatch + "\"") { UseShellExecute = false }))
				p.WaitForExit();
		}

		// Runs SQL on a catalog as the tests make and read it (an SQLite file, as the Jet stand-in opens it).
		public static object Sql(string strFile, string strSQL)
		{
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + strFile))
			{
				conn.Open();
				using (SqliteCommand cmd = new SqliteCommand(strSQL, conn))
					return cmd.ExecuteScalar();
			}
		}

		public static string NewTempDir()
		{
			string strPath = Path.Combine(Path.GetTempPath(), "rbDisasterTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strPath);
			return strPath;
		}
	}
}
