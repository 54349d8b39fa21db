/*
 * Shows a list of patterns, copied from a PatternEditUI, so the user can pick one by name. The
 * constructor clones each image and copies each item's text and image index in order, so row
 * positions match the source view. On Accept, the focused row's index is looked up in the pattern
 * list proxy to fill PatternName. The caller reads PatternName after ShowDialog. It stays null if
 * no row was focused or Accept was not pressed.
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
	public class PatternNameSelectionDialog : AutoForm
	{
		private IAlwgPatternListProxy patternList;

		private string patternName;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ListView patternListView;
		public PatternNameSelectionDialog()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Row positions must match positions in patternList.Proxy, because acceptButton_Click uses
		/// the focused row index directly as an index into that list.
		/// </summary>
		public PatternNameSelectionDialog(IAlwgPatternListProxy patternList, PatternEditUI patternEditUI) : this()
		{
			this.patternList = patternList;

			// Clearing first means the image indices copied from the source view refer to the
			// images added below, in the same order.
			this.imageList.Images.Clear();
			this.patternListView.Clear();

			for (int imageIndex = 0; imageIndex < patternEditUI.PatternImageList.Images.Count; imageIndex++)
			{
				// Clone gives this dialog its own copy of each image instead of sharing the source
				// view's Image objects.
				this.imageList.Images.Add((Image)patternEditUI.PatternImageList.Images[imageIndex].Clone());
			}

			for (int itemIndex = 0; itemIndex < patternEditUI.PatternListView.Items.Count; itemIndex++)
			{
				patternListView.BeginUpdate();
				// Only the text and image index are copied. The item's position is its order of
				// addition, which is the same as in the source view.
				patternListView.Items.Add(patternEditUI.PatternListView.Items[itemIndex].Text, patternEditUI.PatternListView.Items[itemIndex].ImageIndex);
				patternListView.EndUpdate();
			}
		}
		public string PatternName
		{
			get
			{
				return patternName;
			}
		}
		private void acceptButton_Click(object sender, System.EventArgs e)
		{
			if (this.patternListView.FocusedItem != null)
			{
				// FocusedItem.Index is the row position, which equals the position in
				// patternList.Proxy because rows were added in source order.
				this.patternName = this.patternList.Proxy[this.patternListView.FocusedItem.Index].Name;
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternNameSelectionDialog));
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.patternListView = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// acceptButton
			// 
			this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.acceptButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.acceptButton.Location = new System.Drawing.Point(8, 325);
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
			this.cancelButton.Location = new System.Drawing.Point(100, 325);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(86, 24);
			this.cancelButton.TabIndex = 102;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// patternListView
			// 
			this.patternListView.LargeImageList = this.imageList;
			this.patternListView.Location = new System.Drawing.Point(8, 7);
			this.patternListView.Name = "patternListView";
			this.patternListView.Size = new System.Drawing.Size(178, 311);
			this.patternListView.SmallImageList = this.imageList;
			this.patternListView.TabIndex = 1;
			this.patternListView.UseCompatibleStateImageBehavior = false;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(80, 40);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// PatternNameSelectionDialog
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(194, 358);
			this.Controls.Add(this.patternListView);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.acceptButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PatternNameSelectionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Patterns";
			this.ResumeLayout(false);
		}
	}
}
