// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// the messenger that the views send their caught exceptions to, and the message box that shows them.
using System;
using System.Windows.Forms;

namespace Agilent.B1500.GuiModels
{
	public interface IMessenger
	{
		void Notify(Exception exception);
	}

	public interface IMessaging
	{
		void SetMessenger(IMessenger messenger);
	}

	public class MessageDialog : IMessenger
	{
		public void Notify(Exception exception)
		{
			MessageBox.Show(exception.Message);
		}
	}
}
