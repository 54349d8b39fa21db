// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// validates the field being edited before the form exports or closes.
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.Nls;

namespace Agilent.B1500.GuiModels
{
	public class ActiveControlValidater
	{
		/// <summary>
		/// Runs the Validating and Validated events of the form's active control (the innermost one,
		/// inside nested containers) now; throws when its validation is cancelled.
		/// Mono's Form.Validate() does nothing, so the control's own OnValidating/OnValidated are called.
		/// </summary>
		public static void Validate(Form form)
		{
			Control control = form.ActiveControl;
			while ((control is ContainerControl) && (((ContainerControl)control).ActiveControl != null))
			{
				control = ((ContainerControl)control).ActiveControl;
			}
			if ((control == null) || !control.CausesValidation)
			{
				return;
			}
			CancelEventArgs e = new CancelEventArgs();
			Invoke(control, "OnValidating", e);
			if (e.Cancel)
			{
				throw new NlsException("The value being edited is not valid.");
			}
			Invoke(control, "OnValidated", System.EventArgs.Empty);
		}

		private static void Invoke(Control control, string method, System.EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}
	}
}
