using System;
using System.Linq;
using System.Windows.Forms;

namespace ZENNODOR.Tests
{
	/// <summary>
	/// Acts on a modal dialog as a user would: a timer finds the open form of the named type once it
	/// shows and hands it to the action, which fills it in and closes it. Start it before the call.
	/// </summary>
	public class Dialogs : IDisposable
	{
		readonly Timer timer = new Timer();
		readonly string typeName;
		readonly Action<Form> action;
		bool disposed;
		public int Shown;

		public Dialogs(string typeName, Action<Form> action)
		{
			this.typeName = typeName;
			this.action = action;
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
			Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == typeName && form.Visible && form.Modal);
			if (dialog == null || dialog.Tag as string == "handled")
				return;
			dialog.Tag = "handled";
			Shown++;
			timer.Stop();
			try
			{
				action(dialog);
			}
			finally
			{
				// a failed action must not leave the dialog open for the tests after it
				if (dialog.Visible && dialog.DialogResult == DialogResult.None)
					dialog.Close();
				if (!disposed)
					timer.Start();
			}
		}

		public void Dispose()
		{
			disposed = true;
			timer.Stop();
			timer.Dispose();
		}
	}
}
