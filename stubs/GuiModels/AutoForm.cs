// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// the base form of its windows and dialogs; the editor uses only Form's own members.
using System.Windows.Forms;

namespace Agilent.B1500.GuiModels
{
	public class AutoForm : Form
	{
	}
}
