using System;
using System.Windows.Forms;

namespace garleRix
{
	static class Program
	{
		/// <summary>
		/// Starts the restore wizard; its Load reads the command line and picks the mode.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new frmEncryptionKey());
		}
	}
}
