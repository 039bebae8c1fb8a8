using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// the forms and message boxes of one test must not meet another's
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENNODOR.Tests
{
	/// <summary>
	/// Answers the message boxes a call shows, as a user would: keeps each box's text and presses the
	/// given button. Start it before the call, dispose it after.
	/// </summary>
	public class MessageBoxes : IDisposable
	{
		static readonly FieldInfo textField = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
			.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
		public readonly List<string> Texts = new List<string>();
		readonly Dialogs boxes;

		public MessageBoxes() : this(DialogResult.OK)
		{
		}

		public MessageBoxes(DialogResult answer)
		{
			boxes = new Dialogs("MessageBoxForm", box =>
			{
				Texts.Add((string)textField.GetValue(box));
				box.DialogResult = answer;
			});
		}

		public string All
		{
			get { return string.Join("|", Texts.ToArray()); }
		}

		public void Dispose()
		{
			boxes.Dispose();
		}
	}
}
