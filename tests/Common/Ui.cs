using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ZENNODOR.Tests
{
	/// <summary>Reaches a form's controls as a user does: its fields, focus and clicks.</summary>
	public static class Ui
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static T Field<T>(object owner, string name)
		{
			Type type = owner as Type ?? owner.GetType();
			while (type.GetField(name, Any) == null)
				type = type.BaseType;
			return (T)type.GetField(name, Any).GetValue(owner is Type ? null : owner);
		}

		static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, Any).Invoke(control, new object[] { e });
		}

		/// <summary>The user taps the control: it gets the focus.</summary>
		public static void Focus(Control control)
		{
			Raise(control, "OnGotFocus", EventArgs.Empty);
		}

		public static void Click(Control control)
		{
			Raise(control, "OnClick", EventArgs.Empty);
		}

		public static T OpenForm<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().Last();
		}
	}
}
