/*
 * Shows one numeric field for a repeat count, with Accept and Cancel buttons that close the dialog
 * as OK or Cancel. The field's value flows through the CountProxy of the given RepeatCountProxy,
 * which stores it in the repetition list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.B1500.Nls;
using Agilent.B1500.GuiModels;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class RepeatCountDialog : AutoForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button acceptButton;
		private RepeatCountTextField repeatCountTextField1;
		private System.Windows.Forms.Button cancelButton;
		public RepeatCountDialog(RepeatCountProxy proxy)
		{
			InitializeComponent();
			// The binding must come after InitializeComponent, which sets the field's Proxy to
			// null.
			this.repeatCountTextField1.Coordinator.Proxy = proxy.CountProxy;
		}

		private void acceptButton_Click(object sender, System.EventArgs e)
		{
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gives callers direct access to the bound field.
		/// </summary>
		public RepeatCountTextField Field
		{
			get
			{
				return repeatCountTextField1;
			}
		}

		private void InitializeComponent()
		{
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.repeatCountTextField1 = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.RepeatCountTextField();
			this.SuspendLayout();
			// 
			// acceptButton
			// 
			this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.acceptButton.Location = new System.Drawing.Point(16, 39);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(86, 24);
			this.acceptButton.TabIndex = 101;
			this.acceptButton.Text = "Accept";
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(108, 39);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(86, 24);
			this.cancelButton.TabIndex = 102;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// repeatCountTextField1
			// 
			this.repeatCountTextField1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.repeatCountTextField1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.repeatCountTextField1.Location = new System.Drawing.Point(16, 10);
			this.repeatCountTextField1.Name = "repeatCountTextField1";
			this.repeatCountTextField1.Proxy = null;
			this.repeatCountTextField1.ReadOnly = false;
			this.repeatCountTextField1.Size = new System.Drawing.Size(178, 23);
			this.repeatCountTextField1.TabIndex = 1;
			this.repeatCountTextField1.ToggledNumericKeyPadButton = false;
			// 
			// RepeatCountDialog
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(211, 73);
			this.ControlBox = false;
			this.Controls.Add(this.repeatCountTextField1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.acceptButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RepeatCountDialog";
			this.ShowInTaskbar = false;
			this.Text = "Repeat Count";
			this.ResumeLayout(false);
		}
	}
}
