// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// a combo box with a button at its right.
using System.Windows.Forms;

namespace Agilent.B1500.GuiModels
{
	public class ButtonedComboBoxField : UserControl
	{
		protected ComboBox comboBox = new ComboBox();
		protected Button button = new Button();

		public ButtonedComboBoxField()
		{
			this.SuspendLayout();
			this.comboBox.Dock = DockStyle.Fill;
			this.button.Dock = DockStyle.Right;
			this.button.Width = 20;
			this.Controls.Add(this.comboBox);
			this.Controls.Add(this.button);
			this.ResumeLayout(false);
		}

		public object[] Items
		{
			get
			{
				object[] items = new object[this.comboBox.Items.Count];
				this.comboBox.Items.CopyTo(items, 0);
				return items;
			}
			set
			{
				this.comboBox.Items.Clear();
				this.comboBox.Items.AddRange(value);
			}
		}

		/// <summary>The selected item (none or one); an item that is not in the list selects none.</summary>
		public object[] SelectedItems
		{
			get { return (this.comboBox.SelectedItem == null) ? new object[0] : new object[] { this.comboBox.SelectedItem }; }
			set { this.comboBox.SelectedIndex = (value.Length > 0) ? this.comboBox.Items.IndexOf(value[0]) : -1; }
		}

		public int SelectedIndex
		{
			get { return this.comboBox.SelectedIndex; }
			set { this.comboBox.SelectedIndex = value; }
		}

		/// <summary>-1: not set.</summary>
		public int SelectionStart
		{
			get { return this.comboBox.SelectionStart; }
			set
			{
				if (value >= 0)
				{
					this.comboBox.SelectionStart = value;
				}
			}
		}

		/// <summary>-1: not set.</summary>
		public int SelectionLength
		{
			get { return this.comboBox.SelectionLength; }
			set
			{
				if (value >= 0)
				{
					this.comboBox.SelectionLength = value;
				}
			}
		}

		/// <summary>Whether only the listed items can be chosen (no typing).</summary>
		public bool SelectionOnly
		{
			get { return this.comboBox.DropDownStyle == ComboBoxStyle.DropDownList; }
			set { this.comboBox.DropDownStyle = value ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}

		public DrawMode DrawMode
		{
			get { return this.comboBox.DrawMode; }
			set { this.comboBox.DrawMode = value; }
		}
	}
}
