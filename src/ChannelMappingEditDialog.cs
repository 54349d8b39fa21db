using System.Windows.Forms;

using Agilent.B1500.GuiModels;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The channel mapping dialog that the ALWG editor form offers through its ChannelMappingEditUI property.
	/// </summary>
	public class ChannelMappingEditDialog : AutoForm
	{
		#region Constructors & Destructors
		public ChannelMappingEditDialog(Form owner)
		{
			// With an owner set, the dialog stays above the editor form and closes and minimizes
			// along with it.
			this.Owner = owner;
		}
		#endregion
	}
}
