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

		/// <summary>Raises one of the control's events through its On... method, e.g. OnLostFocus.</summary>
		public static void Raise(Control control, string method)
		{
			typeof(Control).GetMethod(method, Any).Invoke(control, new object[] { EventArgs.Empty });
		}

		/// <summary>The user taps the control: it gets the focus.</summary>
		public static void Focus(Control control)
		{
			Raise(control, "OnGotFocus");
		}

		public static void Click(Control control)
		{
			Raise(control, "OnClick");
		}

		public static T OpenForm<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().Last();
		}
	}
}
