/*
 * Shows a small fixed dialog where the user types a pattern name, kept in the private patternName.
 * The text field reads and writes that string through a StringProxy built on SetTextValue and
 * GetTextValue. The caller sets PatternName before showing the dialog and reads it after it
 * closes. Accept closes with OK and Cancel closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.B1500.Nls;
using Agilent.B1500.GuiModels;
using Agilent.B1500.GuiModels.Composition;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class PatternNameEditDialog : AutoForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label patternNameLabel;
		private TextBoxStringField textBoxStringField;
		public PatternNameEditDialog()
		{
			InitializeComponent();

			// The proxy routes the field's value through patternName, so the field and the
			// PatternName property share one backing string.
			this.textBoxStringField.Coordinator.Proxy = new StringProxy(new StringProxy.SetValueMethod(SetTextValue),new StringProxy.GetValueMethod(GetTextValue), null, null, null);
		}

		#region PatternName
		public string PatternName
		{
			get
			{
				return patternName;
			}
			set
			{
				// The setter writes both the box text and the backing field, so reading
				// PatternName right away matches what the box shows.
				this.textBoxStringField.Text = value;
				SetTextValue(value);
			}
		}

		/// <summary>
		/// Starts empty, so PatternName returns an empty string rather than null before anything is
		/// set.
		/// </summary>
		private string patternName = string.Empty;
		#endregion

		private void acceptButton_Click(object sender, System.EventArgs e)
		{
			// Accept's DialogResult is OK, so when ShowDialog returns OK, PatternName holds the
			// box text as it was at the click.
			patternName = this.textBoxStringField.Text;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
		}

		private void SetTextValue(string text)
		{
			patternName = text;
		}

		private string GetTextValue()
		{
			return patternName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.patternNameLabel = new System.Windows.Forms.Label();
			this.textBoxStringField = new Agilent.B1500.GuiModels.TextBoxStringField();
			this.SuspendLayout();
			// 
			// acceptButton
			// 
			this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.acceptButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.acceptButton.Location = new System.Drawing.Point(39, 39);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(86, 24);
			this.acceptButton.TabIndex = 101;
			this.acceptButton.Text = "Accept";
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cancelButton.Location = new System.Drawing.Point(131, 39);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(86, 24);
			this.cancelButton.TabIndex = 102;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// patternNameLabel
			// 
			this.patternNameLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.patternNameLabel.Location = new System.Drawing.Point(10, 9);
			this.patternNameLabel.Name = "patternNameLabel";
			this.patternNameLabel.Size = new System.Drawing.Size(115, 23);
			this.patternNameLabel.TabIndex = 4;
			this.patternNameLabel.Text = "Pattern Name :";
			this.patternNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxStringField
			// 
			this.textBoxStringField.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.textBoxStringField.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxStringField.Location = new System.Drawing.Point(125, 9);
			this.textBoxStringField.Name = "textBoxStringField";
			this.textBoxStringField.ReadOnly = false;
			this.textBoxStringField.Size = new System.Drawing.Size(120, 23);
			this.textBoxStringField.TabIndex = 1;
			// 
			// PatternNameEditDialog
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(256, 73);
			this.ControlBox = false;
			this.Controls.Add(this.textBoxStringField);
			this.Controls.Add(this.patternNameLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.acceptButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PatternNameEditDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter Pattern Name";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
