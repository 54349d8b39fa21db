// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// text box fields whose coordinator binds them to a proxy of the data model.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Agilent.B1500.DataModels;
using Agilent.B1500.GuiModels.Composition;
using Agilent.B1500.Nls;

namespace Agilent.B1500.GuiModels
{
	/// <summary>
	/// A numeric text box with a keypad button at its right.
	/// </summary>
	public class TextBoxNumericFieldForTransparent : UserControl
	{
		protected Panel panel = new Panel();
		protected TextBox textBox = new TextBox();
		protected Button keypadButton = new Button();
		private NumericFieldCoordinator coordinator;
		private bool toggledNumericKeyPadButton = true;

		public TextBoxNumericFieldForTransparent()
		{
			this.panel.SuspendLayout();
			this.SuspendLayout();
			this.textBox.BorderStyle = BorderStyle.None;
			this.textBox.Dock = DockStyle.Fill;
			this.keypadButton.Dock = DockStyle.Right;
			this.keypadButton.Width = 24;
			this.panel.Dock = DockStyle.Fill;
			this.panel.Controls.Add(this.textBox);
			this.panel.Controls.Add(this.keypadButton);
			this.Controls.Add(this.panel);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.coordinator = new NumericFieldCoordinator(this.textBox);
		}

		public override string Text
		{
			get { return this.textBox.Text; }
			set { this.textBox.Text = value; }
		}

		public bool ReadOnly
		{
			get { return this.textBox.ReadOnly; }
			set { this.textBox.ReadOnly = value; }
		}

		/// <summary>Whether the keypad button is shown.</summary>
		public bool ToggledNumericKeyPadButton
		{
			get { return this.toggledNumericKeyPadButton; }
			set
			{
				this.toggledNumericKeyPadButton = value;
				this.keypadButton.Visible = value;
			}
		}

		public NumericFieldCoordinator Coordinator
		{
			get { return this.coordinator; }
		}
	}

	/// <summary>
	/// Shows the proxy's value in the text box, writes a typed number to the proxy when the box validates
	/// (a non-number is refused: the value is shown again and the messenger told), and shows the value
	/// again whenever the proxy asserts a change.
	/// </summary>
	public class NumericFieldCoordinator
	{
		private TextBox textBox;
		private INumericProxy proxy;
		private IMessenger messenger;

		public NumericFieldCoordinator(TextBox textBox)
		{
			this.textBox = textBox;
			this.textBox.Validating += new CancelEventHandler(this.textBox_Validating);
		}

		public INumericProxy Proxy
		{
			get { return this.proxy; }
			set
			{
				if (this.proxy is NumericProxy)
				{
					((NumericProxy)this.proxy).ValueChanged -= new EventHandler(this.proxy_ValueChanged);
				}
				this.proxy = value;
				if (this.proxy is NumericProxy)
				{
					((NumericProxy)this.proxy).ValueChanged += new EventHandler(this.proxy_ValueChanged);
				}
				this.ShowValue();
			}
		}

		public IMessenger Messenger
		{
			get { return this.messenger; }
			set { this.messenger = value; }
		}

		private void ShowValue()
		{
			if (this.proxy != null)
			{
				this.textBox.Text = this.proxy.GetValue().Value.ToString(CultureInfo.CurrentCulture);
			}
		}

		private void proxy_ValueChanged(object sender, EventArgs e)
		{
			this.ShowValue();
		}

		private void textBox_Validating(object sender, CancelEventArgs e)
		{
			if (this.proxy == null)
			{
				return;
			}
			string text = this.textBox.Text;
			double value;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
			{
				this.proxy.SetValue(new QualifiedDouble(value));
			}
			else
			{
				this.ShowValue();
				if (this.messenger != null)
				{
					this.messenger.Notify(new NlsException(string.Format("\"{0}\" is not a number.", text)));
				}
			}
		}
	}

	/// <summary>
	/// A text box whose coordinator writes its text to a string proxy when it validates.
	/// </summary>
	public class TextBoxStringField : UserControl
	{
		private TextBox textBox = new TextBox();
		private StringFieldCoordinator coordinator;

		public TextBoxStringField()
		{
			this.textBox.BorderStyle = BorderStyle.None;
			this.textBox.Dock = DockStyle.Fill;
			this.Controls.Add(this.textBox);
			this.coordinator = new StringFieldCoordinator(this.textBox);
		}

		public override string Text
		{
			get { return this.textBox.Text; }
			set { this.textBox.Text = value; }
		}

		public bool ReadOnly
		{
			get { return this.textBox.ReadOnly; }
			set { this.textBox.ReadOnly = value; }
		}

		public StringFieldCoordinator Coordinator
		{
			get { return this.coordinator; }
		}
	}

	/// <summary>
	/// Shows the proxy's text in the text box and writes the box's text to the proxy when it validates.
	/// </summary>
	public class StringFieldCoordinator
	{
		private TextBox textBox;
		private StringProxy proxy;

		public StringFieldCoordinator(TextBox textBox)
		{
			this.textBox = textBox;
			this.textBox.Validating += new CancelEventHandler(this.textBox_Validating);
		}

		public StringProxy Proxy
		{
			get { return this.proxy; }
			set
			{
				this.proxy = value;
				if (this.proxy != null)
				{
					this.textBox.Text = this.proxy.GetValue();
				}
			}
		}

		private void textBox_Validating(object sender, CancelEventArgs e)
		{
			if (this.proxy != null)
			{
				this.proxy.SetValue(this.textBox.Text);
			}
		}
	}
}
