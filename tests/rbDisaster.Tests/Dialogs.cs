using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace rbDisaster.Tests
{
	/// <summary>
	/// Answers the message boxes the code shows while it lives, in turn from the given answers
	/// (OK once they run out), and keeps their texts. Any other modal form is handed to OnForm.
	/// Works while the test thread pumps messages, as every modal box does.
	/// </summary>
	public sealed class Dialogs : IDisposable
	{
		public readonly List<string> Texts = new List<string>();
		public Action<Form> OnForm;
		readonly Queue<DialogResult> answers;
		readonly HashSet<Form> handled = new HashSet<Form>();
		readonly Timer tmr = new Timer { Interval = 100 };

		public Dialogs(params DialogResult[] answers)
		{
			this.answers = new Queue<DialogResult>(answers);
			tmr.Tick += delegate { Answer(); };
			tmr.Start();
		}

		void Answer()
		{
			foreach (Form frm in new ArrayList(Application.OpenForms))
			{
				if (!frm.Visible || !frm.Modal || handled.Contains(frm))
					continue;
				handled.Add(frm);
				if (frm.GetType().Name == "MessageBoxForm")
				{
					Texts.Add(TestSupport.Get<string>(frm, "msgbox_text"));
					frm.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.OK;
				}
				else if (OnForm != null)
					OnForm(frm);
			}
		}

		public void Dispose()
		{
			tmr.Stop();
			tmr.Dispose();
		}
	}
}
