using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// the forms and message boxes of one test must not meet another's
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENNODOR.Tests
{
	/// <summary>
	/// Answers the message boxes a call shows, as a user would: a timer finds each open box,
	/// keeps its text and presses the given button. Start it before the call, dispose it after.
	/// </summary>
	public class MessageBoxes : IDisposable
	{
		static readonly FieldInfo textField = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
			.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
		public readonly List<string> Texts = new List<string>();
		readonly Timer timer = new Timer();
		readonly DialogResult answer;
		bool disposed;

		public MessageBoxes() : this(DialogResult.OK)
		{
		}

		public MessageBoxes(DialogResult answer)
		{
			this.answer = answer;
			timer.Interval = 50;
			timer.Tick += new EventHandler(Tick);
			timer.Start();
		}

		void Tick(object sender, EventArgs e)
		{
			// Mono stops a timer only on the thread that started it
			if (disposed)
			{
				timer.Stop();
				return;
			}
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (form.GetType().DeclaringType != typeof(MessageBox) || !form.Visible)
					continue;
				Texts.Add((string)textField.GetValue(form));
				form.DialogResult = answer;
			}
		}

		public string All
		{
			get { return string.Join("|", Texts.ToArray()); }
		}

		public void Dispose()
		{
			disposed = true;
			timer.Stop();
			timer.Dispose();
		}
	}
}
