using System;
using System.Windows.Forms;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	public class StartTests
	{
		[Fact]
		public void WizardStartsOnTheFirstStepInTheModeOfItsArgument()
		{
			// As Program does: the default constructor, and Load reads the command line itself.
			// Under the test runner the first argument is the test assembly, i.e. a root folder.
			using (var frm = new frmEncryptionKey())
			{
				frm.Show();
				Application.DoEvents();
				string strArg = Environment.GetCommandLineArgs()[1];
				Assert.True(TestSupport.Get<GroupBox>(frm, "grpWebInput").Visible);
				Assert.False(TestSupport.Get<GroupBox>(frm, "grpInput").Visible);
				Assert.True(TestSupport.Get<RadioButton>(frm, "rdBtnKeyFile").Visible);
				Assert.True(TestSupport.Get<RadioButton>(frm, "rdManualBtn").Visible);
				Assert.False(TestSupport.Get<Button>(frm, "btnNext").Enabled);
				Assert.True(TestSupport.Get<Button>(frm, "btnCancel").Visible);
				Assert.Equal(strArg, TestSupport.Get<TextBox>(frm, "txtRoot").Text);
				Assert.Equal("Ser", Manager.sCommArg);
				Assert.True(TestSupport.Get<bool>(frm, "bLocalRestore"));
			}
		}
	}
}
