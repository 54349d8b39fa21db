/*
 * Shows a list of waveform patterns with thumbnail images and lets the user create, edit, rename,
 * cut, copy, paste, export and import them from a context menu. Initialize binds the control to a
 * pattern list proxy and builds the view. After that, each action changes patternList.Proxy and
 * the list view together, appends any new thumbnail to imageList, and calls AssertListChange or
 * AssertNameChange on the list. Cut and copy fill an internal clipboard of pattern proxies, and
 * paste adds clones of them under unique names. Changes are reported through DataModified; export
 * and import are only requested through events for a host to handle, and
 * GetSelectedPatternForExport supplies the export target.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Agilent.B1500.GuiModels;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// Summary description for PatternEditor.
	/// </summary>
	public class PatternEditUI : System.Windows.Forms.UserControl, IMessaging
	{
		// private members
		IAlwgPatternListProxy				patternList;
		/// <summary>
		/// Clipboard of pattern proxies filled by copy and cut. Entries are stored last-selected
		/// first, and paste walks them back to front so pasted items arrive in selection order.
		/// </summary>
		ArrayList					copiedPatterns;
		/// <summary>
		/// Set by copy and cut and never cleared here. It alone decides whether the context menu
		/// enables Paste.
		/// </summary>
		bool						hasCopiedPattern;
		/// <summary>
		/// Set by Initialize. Visualize does nothing until it is true, because it reads the pattern
		/// list.
		/// </summary>
		bool						isInitialized;

		/// <summary>
		/// Receives exceptions caught in NewPattern. SetMessenger must supply it first, because
		/// those catch blocks call it without a null check.
		/// </summary>
		IMessenger					messenger;

		private System.Windows.Forms.ListView patternListView;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem_Cancel;
		private System.Windows.Forms.MenuItem menuItem_Edit;
		private System.Windows.Forms.MenuItem menuItem_NewPattern;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem_Cut;
		private System.Windows.Forms.MenuItem menuItem_Copy;
		private System.Windows.Forms.MenuItem menuItem_Paste;
		private System.Windows.Forms.MenuItem menuItem_Rename;
		private System.Windows.Forms.MenuItem menuItem_ExportPattern;
		private System.Windows.Forms.MenuItem menuItem_ImportPatterns;
		private System.Windows.Forms.Button patternsBanner;

		//UI resource
		private System.Resources.ResourceManager resources;

		//
		private int					selectedIndex;

		//Events
		private event EventHandler exportRequested;
		private event EventHandler importRequested;
		private event EventHandler dataModified;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public System.Windows.Forms.ListView PatternListView
		{
			get{return patternListView;}
		}

		public System.Windows.Forms.ImageList PatternImageList
		{
			get{return imageList;}
		}

		/// <summary>
		/// 
		/// </summary>
		public bool HasCopiedPattern
		{
			get {return hasCopiedPattern;}
		}

		public PatternEditUI()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Message box strings are read from the resources of WavePatternEditorForm, not from
			// this control.
			resources = new System.Resources.ResourceManager(typeof(WavePatternEditorForm));

			if(components == null)
				components = new System.ComponentModel.Container();
			// Registering the context menu in components lets Dispose release it together with the
			// image list.
			components.Add(contextMenu);

			exportRequested			+= new EventHandler(Fallback);
			importRequested			+= new EventHandler(Fallback);
			dataModified			+= new EventHandler(Fallback);

			// -1 means no export target is cached, so GetSelectedPatternForExport falls back to
			// the current selection.
			selectedIndex			= -1;
		}

		/// <summary>
		/// Must run before any menu action, since each one reads patternList or copiedPatterns.
		/// Calling it again discards the clipboard and rebuilds the view from the new list.
		/// </summary>
		public void Initialize(IAlwgPatternListProxy data)
		{
			this.patternList	= data;
			copiedPatterns		= new ArrayList();
			hasCopiedPattern	= false;

			isInitialized		= true;

			Visualize();
		}

		private void patternsBanner_Click(object sender, System.EventArgs e)
		{
			// Clicking the banner opens the same menu the list view shows, anchored at the
			// banner's top-left corner.
			contextMenu.Show(patternsBanner, new Point(0,0));
		}

		// Listview Event Handlers
		private void patternListView_DoubleClick(object sender, System.EventArgs e)
		{
			// The focused item's index is used directly as the pattern index, which relies on list
			// order matching patternList.Proxy order. Unlike EditPattern, this path raises no
			// DataModified whatever the dialog returns.
			IAlwgPattern p = patternList.Proxy[patternListView.FocusedItem.Index];
			WavePatternEditorForm dlog = new WavePatternEditorForm(p.Name, patternList);
			dlog.PatternUI = this;
			dlog.ShowDialogWithInvariantCulture();
		}

		private void patternListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Do Nothing
		}

		private void patternListView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F2 starts an in-place label edit; patternListView_AfterLabelEdit checks and applies
			// the result.
			if(e.KeyCode == Keys.F2 && patternListView.FocusedItem != null)
				patternListView.FocusedItem.BeginEdit();
		}

		private void contextMenu_Popup(object sender, System.EventArgs e)
		{
			// Windows selects and focuses the right-clicked item; Mono's ListView may leave both where they were.
			Point point = patternListView.PointToClient(Control.MousePosition);
			ListViewItem clicked = patternListView.GetItemAt(point.X, point.Y);
			if(clicked != null && !clicked.Selected)
			{
				patternListView.SelectedItems.Clear();
				clicked.Selected = true;
			}
			if(clicked != null)
				clicked.Focused = true;

			// Enabled states follow the selection count. With none selected, only Paste is
			// allowed, and only when something is copied. One selection allows every item action.
			// Several allow Cut and Copy but not Edit, Rename or Export. New Pattern and Import
			// are left as they are.
			if(patternListView.SelectedItems.Count == 0)
			{
				// Selection hasn't been choosen
				menuItem_ExportPattern.Enabled = false;

				if(hasCopiedPattern)
				{
					menuItem_Edit.Enabled		= false;
					menuItem_Cut.Enabled		= false;
					menuItem_Copy.Enabled		= false;
					menuItem_Paste.Enabled		= true;
					menuItem_Rename.Enabled		= false;

					// Display context menu with paste item enabled.
				} 
				else 
				{
					menuItem_Edit.Enabled		= false;
					menuItem_Cut.Enabled		= false;
					menuItem_Copy.Enabled		= false;
					menuItem_Paste.Enabled		= false;
					menuItem_Rename.Enabled		= false;

					// Display context menu with nothing enabled.	
				}
			}
			else if(patternListView.SelectedItems.Count == 1) 
			{
				// A item selected
				menuItem_ExportPattern.Enabled	= true;

				menuItem_Edit.Enabled			= true;
				menuItem_Cut.Enabled			= true;
				menuItem_Copy.Enabled			= true;
				menuItem_Rename.Enabled			= true;

				if(hasCopiedPattern) 
				{
					// Display context menu with paste enabled.
					menuItem_Paste.Enabled		= true;
				} 
				else 
				{
					// Display context menu with paste disabled.
					menuItem_Paste.Enabled		= false;
				}
			} 
			else if(patternListView.SelectedItems.Count > 1) 
			{
				// More than one item selected.
				menuItem_ExportPattern.Enabled	= false;

				menuItem_Edit.Enabled			= false;
				menuItem_Cut.Enabled			= true;
				menuItem_Copy.Enabled			= true;
				menuItem_Rename.Enabled			= false;

				if(hasCopiedPattern) 
				{
					// Display context menu with paste enabled.
					menuItem_Paste.Enabled		= true;
				} 
				else 
				{
					// Display context menu with paste disabled.
					menuItem_Paste.Enabled		= false;
				}
			}
		}

		private void menuItem_Edit_Click(object sender, System.EventArgs e)
		{
			EditPattern();
		}
		public void EditPattern()
		{
			IAlwgPattern p = patternList.Proxy[patternListView.FocusedItem.Index];
			WavePatternEditorForm dlog = new WavePatternEditorForm(p.Name, patternList);
			dlog.PatternUI = this;

			// DataModified is raised only when the editor closes with OK.
			if(DialogResult.OK == dlog.ShowDialogWithInvariantCulture())
			{
				dataModified(this, EventArgs.Empty);
			}
		}

		private void menuItem_Copy_Click(object sender, System.EventArgs e)
		{
			CopyPattern();
		}
		public void CopyPattern()
		{
			// Clear any previously copied patterns.
			copiedPatterns.Clear();

			// Copy all selected patterns.
			for(int i=patternListView.SelectedItems.Count-1; i>=0; i--) 
			{
				// Walking from the last selected position down puts the last selected pattern at
				// copiedPatterns[0]. Each entry wraps the pattern in a new IAlwgPatternProxy.
				IAlwgPatternProxy p = new IAlwgPatternProxy(patternList.Proxy[patternListView.SelectedIndices[i]]);
				copiedPatterns.Add(p);				
			}

			// Remember that we have a pattern to paste.
			hasCopiedPattern = true;
		}

		private void menuItem_Cut_Click(object sender, System.EventArgs e)
		{
			CutPattern();
		}
		public void CutPattern()
		{
			// Clear any previously copied patterns.
			copiedPatterns.Clear();

			// Copy all selected patterns.
			for(int i=patternListView.SelectedItems.Count-1; i>=0; i--) 
			{
				// Each pass reads SelectedIndices[i] again, so the pattern leaves the data before
				// its list view item does. Removing the item also drops it from the selection,
				// which shrinks SelectedIndices in step with the falling i.
				IAlwgPatternProxy p = new IAlwgPatternProxy(patternList.Proxy[patternListView.SelectedIndices[i]]);
				copiedPatterns.Add(p);				

				// Remove from patternlist.
				patternList.Proxy.RemoveAt(patternListView.SelectedIndices[i]);

				// Preprocess name array.
				patternList.AssertListChange();

				// Remove from list box.
				patternListView.BeginUpdate();
				// Only the item is removed; its thumbnail stays in imageList, so the image indexes
				// of the remaining items need no change.
				patternListView.Items.RemoveAt(patternListView.SelectedIndices[i]);
				patternListView.EndUpdate();
			}

			// Remember that we have a pattern to paste.
			hasCopiedPattern = true;

			dataModified(this, EventArgs.Empty);
		}

		private void menuItem_Paste_Click(object sender, System.EventArgs e)
		{
			PastePattern();
		}
		public void PastePattern()
		{
			string[] names = patternList.PatternNames;

			// Walking copiedPatterns from the end reverses the copy order, so patterns are pasted
			// in their original selection order.
			for(int i= copiedPatterns.Count-1; i>=0; i--) 
			{	// For all copied patterns.

				// label picks the name candidate: 0 gives the name itself, 1 gives "Copy - " plus
				// the name, and 2 or more gives "Copy (n) - ". For example, pasting "Pulse" while
				// "Pulse" and "Copy - Pulse" exist rejects both and settles on "Copy (2) - Pulse".
				int label = 0;
				IAlwgPattern cp = ((IAlwgPatternProxy)copiedPatterns[i]).Proxy;
				while(true)
				{ // infinite loop

					String prefix;
					if(0==label)
						prefix = "";				// 1st-time candidate is "copied pattern name".
					else if(1==label) 
						prefix = "Copy - ";		// 2nd-time candidate is "Copy - copied pattern name".
					else
						prefix = "Copy (" + label + ") - ";

					String patname = prefix + cp.Name;		// new candidate
					// The test ignores case against patternList.PatternNames, so a name differing
					// only in case counts as taken. AssertListChange below runs before the next
					// pattern's candidates are tested.
					if(!IsPatternNameContained(patname)) 
					{   // When the candidate is valid. (Doesn't exist in the current pattern list.)
						// A clone is added rather than the clipboard pattern itself, so the same
						// clipboard can be pasted again. The wrapper is disposed once the clone is
						// in the list.
						using(IAlwgPatternProxy p = new IAlwgPatternProxy((IAlwgPattern)((System.ICloneable)cp).Clone()))
						{
							IAlwgPattern pp = p.Proxy;
							pp.Name = patname;

							// Add to the patternlist.				
							patternList.Proxy.Add(pp);

							// Preprocess name array.
							patternList.AssertListChange();

							Image	image = MakeThumbnailImage(pp.Shape);						
							imageList.Images.Add(image);

							// Add to list view.
							patternListView.BeginUpdate();
							patternListView.Items.Add(pp.Name, imageList.Images.Count-1);
							patternListView.EndUpdate();
						}

						// Move to the next pattern.
						break;
					}
					label++;
				}
			}

			// Notify.
			dataModified(this, EventArgs.Empty);
		}
		private void menuItem_Rename_Click(object sender, System.EventArgs e)
		{
			RenamePattern();
		}
		public void RenamePattern()
		{
			// Mono may still be ending an earlier label edit beneath the menu, and would then drop this one.
			ListViewItem item = patternListView.FocusedItem;
			EventHandler begin = null;
			// The edit is deferred to the next Application.Idle. The handler unsubscribes itself
			// first so it runs only once, and item is captured now so a later focus change does
			// not redirect it.
			begin = delegate { Application.Idle -= begin; item.BeginEdit(); };
			Application.Idle += begin;
		}

		private void menuItem_NewPattern_Click(object sender, System.EventArgs e)
		{
			NewPattern();
		}
		public void NewPattern()
		{
			using(PatternNameEditDialog naming = new PatternNameEditDialog())
			{
				naming.Text = "New Pattern";
				// The name must pass IsValidPatternName and must not match an existing name,
				// ignoring case, just as for a label rename.
				if(naming.ShowDialog() == DialogResult.OK)
				{
					if(!IsValidPatternName(naming.PatternName))
					{
						MessageBox.Show(resources.GetString("PatternNameInvalid"), resources.GetString("PatternNameError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					if(IsPatternNameContained(naming.PatternName))
					{
						MessageBox.Show(resources.GetString("PatternNameExists"), resources.GetString("PatternNameError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					// Create pattern. (Create and validate.
					IAlwgPattern pd;
					try
					{
						pd = patternList.Proxy.CreatePattern(naming.PatternName);

						//append default pivot times.
						pd.Shape.Add(0, 0, true);
						// A new pattern starts with two pivots, at times 0 and 0.001, both at
						// voltage 0.
						pd.Shape.Add(0.001, 0, true);
					}
					catch(Agilent.B1500.Nls.NlsException ex)
					{
						// On either exception the method returns before anything is added to the
						// list or the view.
						this.messenger.Notify(ex);			// Must notitify before 'return' or 'throw'!!
						return;
					}
					catch(Exception ex)
					{
						this.messenger.Notify(ex);			// Must notitify before 'return' or 'throw'!!
						return;
					}

					// Add new pattern to data.
					patternList.Proxy.Add(pd);

					// Preprocess name array.
					patternList.AssertListChange();

					Image	image = MakeThumbnailImage(pd.Shape);						
					imageList.Images.Add(image);

					// Insert new listitem.
					patternListView.BeginUpdate();
					patternListView.Items.Add(pd.Name, imageList.Images.Count-1);
					patternListView.EndUpdate();

					// Open editor...
					WavePatternEditorForm editor = new WavePatternEditorForm(pd.Name, patternList);
					editor.PatternUI = this;
					// The editor's result is ignored, and DataModified is raised even on cancel,
					// because the pattern has already been added.
					editor.ShowDialogWithInvariantCulture();

					// Notify.
					dataModified(this, EventArgs.Empty);
				}
			}
		}
		public void RefreshImage(string name)
		{
			// Looks up the pattern by name, then finds its list item by matching the item text
			// without regard to case.
			IAlwgPattern p = patternList.Proxy[name];
			Image	image = MakeThumbnailImage(p.Shape);

			int targetIdx = -1;

			for(int i = 0; i < patternListView.Items.Count; i++)
			{
				if(name.ToLower().Equals(patternListView.Items[i].Text.ToLower()))
				{
					targetIdx = i;
					break;
				}
			}

			// Settle real index.
			if(targetIdx != -1)
			{
				// A found item keeps its image slot, which is overwritten in place. An unknown
				// name gets a new image and item appended, as paste does.
				imageList.Images[patternListView.Items[targetIdx].ImageIndex] = image;
				patternListView.Refresh();
			}
			else
			{
				imageList.Images.Add(image);
				patternListView.BeginUpdate();
				patternListView.Items.Add(p.Name, imageList.Images.Count-1);
				patternListView.EndUpdate();
			}
		}

		private void menuItem_ExportPattern_Click(object sender, System.EventArgs e)
		{
			// Settle target pattern and cache its index.
			selectedIndex = -1;
			// Export works on the first selected item only. Its index is cached just for the
			// duration of the ExportRequested handlers, which read it through
			// GetSelectedPatternForExport, and is then reset to -1.
			if(patternListView.SelectedItems.Count > 0)
				selectedIndex = patternListView.SelectedIndices[0];
			exportRequested(sender, e);
			selectedIndex = -1;
		}

		private void menuItem_ImportPatterns_Click(object sender, System.EventArgs e)
		{
			importRequested(sender, e);
		}

		// Check TextBoxValidation
		private void patternListView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			char[] invalidFileChars = Path.GetInvalidFileNameChars();

			// Mono's edit box keeps the Return that ends the edit: take the name as typed.
			if(e.Label != null && e.Label.IndexOf('\n') > -1)
			{
				// The name without the newline is checked by a recursive call and, if accepted,
				// set directly. The original edit is cancelled in either case, so the label
				// containing the newline is never applied.
				LabelEditEventArgs typed = new LabelEditEventArgs(e.Item, e.Label.Replace("\n", ""));
				patternListView_AfterLabelEdit(sender, typed);
				if(!typed.CancelEdit)
					patternListView.Items[e.Item].Text = typed.Label;
				e.CancelEdit = true;
				return;
			}

			// A null Label means the edit ended without a change, and it is ignored.
			if(e.Label != null) 
			{
				// If the new name contains invalid pattern, don't setup the new name.
				if(!IsValidPatternName(e.Label))
				{
					MessageBox.Show(resources.GetString("PatternNameInvalid"), resources.GetString("PatternNameError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					e.CancelEdit = true;
					return;
				}

				// Check list.
				ListView lv = (ListView)sender;
				foreach(ListViewItem item in lv.Items)
				{
					// An exact match on any item, the edited one included, rejects the label, so
					// confirming an unchanged name shows the exists message. A match that ignores
					// case blocks only other items, so changing just the case of the item's own
					// name is allowed.
					if(item.Text == e.Label || (item.Index != e.Item && item.Text.ToLower() == e.Label.ToLower()))
					{
						MessageBox.Show(resources.GetString("PatternNameExists"), resources.GetString("PatternNameError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						e.CancelEdit = true;
						return;
					}
				}

				// Rename pattern in data.
				IAlwgPattern p = patternList.Proxy[patternListView.FocusedItem.Index];
				// The data rename uses the focused item's index, and AssertNameChange runs before
				// DataModified is raised.
				patternList.Proxy.Rename(p.Name, e.Label);
				patternList.AssertNameChange();

				// Notify.
				dataModified(this, EventArgs.Empty);
			}
		}

		private void PatternEditUI_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			return;
		}

		private void PatternEditUI_Resize(object sender, System.EventArgs e)
		{
			return;
		}


		// Check if the specified pattern name is contained in the exisiting layer list.
		bool IsPatternNameContained(String name)
		{
			foreach(String s in patternList.PatternNames)
			{
				// Both sides are lowercased, so "PULSE" is found when "Pulse" exists.
				if(s.ToLower().Equals(name.ToLower()))
				{
					return true;
				}
			}
			return false;
		}

		// Check if the specified pattern name is valid.
		public bool IsValidPatternName(String name)
		{
			// name must be non-null. Rejected names are: empty, "." or "..", a leading or trailing
			// space, any character not allowed in file names, a directory or volume separator, "?"
			// and "*". For example, " Pulse" and "a/b" fail while "Pulse 1" passes.
			char[] invalidFileChars = Path.GetInvalidFileNameChars();

			// Check name.
			if(
				name.Length == 0 ||
				name == "." ||
				name == ".." ||
				name[0] == ' ' || 
				name[name.Length-1] == ' ' ||
				name.IndexOfAny(Path.GetInvalidFileNameChars())	> -1 || 
				name.IndexOf(Path.DirectorySeparatorChar)		> -1 || 
				name.IndexOf(Path.AltDirectorySeparatorChar)	> -1 || 
				name.IndexOf(Path.VolumeSeparatorChar)			> -1 ||
				name.IndexOf("?")								> -1 ||
				name.IndexOf("*")								> -1
				)
			{
				return false;
			}

			return true;
		}


		// Make thumbnail image from wave pattern shape.
		private Image MakeThumbnailImage(IAlwgPatternShape shape)
		{
			Bitmap bmp = new Bitmap(80, 40);
			// The stock black pen is cloned because stock pens cannot be changed. The clone is
			// widened to 2 and disposed below.
			Pen pen = (Pen)Pens.Black.Clone();
			pen.Width = 2.0f;

			// Settle graphics device.
			Graphics g = Graphics.FromImage(bmp);

			int count = shape.Count ;
			// A segment is drawn between each pair of consecutive pivots, so a shape with fewer
			// than two pivots gets only the frame.
			for(int i=0; i<count-1; i++) 
			{
				g.DrawLine(pen, PivotToPoint(shape, shape[i].Time, shape[i].Voltage), PivotToPoint(shape, shape[i+1].Time, shape[i+1].Voltage));
			}

			// Draw frame.
			g.DrawRectangle(pen, 0, 0, 80, 40);

			// Generate thumbnail.
			Image img = bmp.GetThumbnailImage(80, 40, null, IntPtr.Zero);
			// The thumbnail is a separate image, so the bitmap and drawing objects can be disposed
			// before it is returned.
			g.Dispose();
			pen.Dispose();
			bmp.Dispose();

			return img;
		}

		// Calc point on the thumbnail.
		private PointF PivotToPoint(IAlwgPatternShape shape, double time, double voltage)
		{
			double	x, y;

			// Time scales linearly across the 80-pixel width. Voltage maps around centre row 20:
			// full-scale voltage lands near row 1.8 (20 - 40/2.2) and its negative near row 38.2,
			// leaving a margin. When the maximum voltage is 0, every point sits on row 20.
			x = (time / shape.GetMaxTime() * 80.0);
			y = (shape.GetMaxVoltage() != 0.0) ? (20.0 - voltage / shape.GetMaxVoltage() / 2.2 * 40.0) : (20.0);

			return new PointF((float)x, (float)y);
		}

		// Visualize pattern list.
		void Visualize()
		{
			// Initialize elements of image list.
			if(isInitialized)
			{
				// The view is rebuilt from scratch with image i paired to pattern i. Paste, new
				// pattern and RefreshImage keep that pairing by appending to both the image list
				// and the items.
				imageList.Images.Clear();
				patternListView.Clear();
				for(int i=0; i<patternList.Proxy.Count; i++)
				{
					IAlwgPattern p = patternList.Proxy[i];

					Image	image = MakeThumbnailImage(p.Shape);						
					imageList.Images.Add(image);

					patternListView.BeginUpdate();
					patternListView.Items.Add(p.Name, i);
					patternListView.EndUpdate();
				}
			}
		}

		//Get export target pattern
		public IAlwgPattern GetSelectedPatternForExport()
		{
			// Return late binded index pattern.
			if(0 <= selectedIndex)
				return patternList.Proxy[selectedIndex];

			// Return initially selected pattern.
			if(0 < patternListView.SelectedItems.Count)
				return patternList.Proxy[patternListView.SelectedIndices[0]];


			// Null when no export target is cached and nothing is selected.
			return null;
		}

		public IAlwgPatternList GetPatternList()
		{
			return patternList.Proxy;
		}

		public void UpdateView()
		{
			this.Visualize();
			this.patternList.AssertListChange();
		}

		public void UpdateView(bool skipAssertion)
		{
			this.Visualize();

			// Both overloads rebuild the view. With skipAssertion true, only UpdatePatternNames
			// runs on the list instead of AssertListChange.
			if(skipAssertion)
				patternList.UpdatePatternNames();
			else
				this.patternList.AssertListChange();
		}

		#region event handlers

		/// <summary>
		/// Empty handler attached to each private event in the constructor, so raising those events
		/// never meets a null delegate.
		/// </summary>
		private void Fallback(Object sender, EventArgs e)
		{ 
			// Do Nothing
		}

		#endregion

		#region events

		public event EventHandler ExportRequested
		{
			add{exportRequested += value;}
			remove{exportRequested -= value;}
		}

		public event EventHandler ImportRequested
		{
			add{importRequested += value;}
			remove{importRequested -= value;}
		}

		public event EventHandler DataModified
		{
			add{dataModified += value;}
			remove{dataModified -= value;}
		}

		#endregion events

		#region IMessaging メンバ

		/// <summary>
		/// 通知用メッセンジャを設定する。
		/// </summary>
		/// <param name="messenger"></param>
		public void SetMessenger(IMessenger messenger)
		{
			// A null messenger is ignored, keeping any messenger already set.
			if(null != messenger)
				this.messenger = messenger;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.patternsBanner = new System.Windows.Forms.Button();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem_Cancel = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem_NewPattern = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem_Edit = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem_Cut = new System.Windows.Forms.MenuItem();
			this.menuItem_Copy = new System.Windows.Forms.MenuItem();
			this.menuItem_Paste = new System.Windows.Forms.MenuItem();
			this.menuItem_Rename = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem_ExportPattern = new System.Windows.Forms.MenuItem();
			this.menuItem_ImportPatterns = new System.Windows.Forms.MenuItem();
			this.patternListView = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// patternsBanner
			// 
			this.patternsBanner.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(183)), ((System.Byte)(181)), ((System.Byte)(177)));
			this.patternsBanner.ContextMenu = this.contextMenu;
			this.patternsBanner.Dock = System.Windows.Forms.DockStyle.Top;
			this.patternsBanner.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.patternsBanner.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.patternsBanner.Location = new System.Drawing.Point(0, 0);
			this.patternsBanner.Name = "patternsBanner";
			this.patternsBanner.Size = new System.Drawing.Size(150, 22);
			this.patternsBanner.TabIndex = 0;
			this.patternsBanner.Text = "Patterns";
			this.patternsBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.patternsBanner.UseVisualStyleBackColor = false;
			this.patternsBanner.Click += new System.EventHandler(this.patternsBanner_Click);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_Cancel,
            this.menuItem3,
            this.menuItem_NewPattern,
            this.menuItem12,
            this.menuItem_Edit,
            this.menuItem5,
            this.menuItem_Cut,
            this.menuItem_Copy,
            this.menuItem_Paste,
            this.menuItem_Rename,
            this.menuItem1,
            this.menuItem_ExportPattern,
            this.menuItem_ImportPatterns});
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// menuItem_Cancel
			// 
			this.menuItem_Cancel.Index = 0;
			this.menuItem_Cancel.Text = "Cancel";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// menuItem_NewPattern
			// 
			this.menuItem_NewPattern.Index = 2;
			this.menuItem_NewPattern.Text = "New Pattern";
			this.menuItem_NewPattern.Click += new System.EventHandler(this.menuItem_NewPattern_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 3;
			this.menuItem12.Text = "-";
			// 
			// menuItem_Edit
			// 
			this.menuItem_Edit.Enabled = false;
			this.menuItem_Edit.Index = 4;
			this.menuItem_Edit.Text = "Edit";
			this.menuItem_Edit.Click += new System.EventHandler(this.menuItem_Edit_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 5;
			this.menuItem5.Text = "-";
			// 
			// menuItem_Cut
			// 
			this.menuItem_Cut.Enabled = false;
			this.menuItem_Cut.Index = 6;
			this.menuItem_Cut.Text = "Cut";
			this.menuItem_Cut.Click += new System.EventHandler(this.menuItem_Cut_Click);
			// 
			// menuItem_Copy
			// 
			this.menuItem_Copy.Enabled = false;
			this.menuItem_Copy.Index = 7;
			this.menuItem_Copy.Text = "Copy";
			this.menuItem_Copy.Click += new System.EventHandler(this.menuItem_Copy_Click);
			// 
			// menuItem_Paste
			// 
			this.menuItem_Paste.Enabled = false;
			this.menuItem_Paste.Index = 8;
			this.menuItem_Paste.Text = "Paste";
			this.menuItem_Paste.Click += new System.EventHandler(this.menuItem_Paste_Click);
			// 
			// menuItem_Rename
			// 
			this.menuItem_Rename.Enabled = false;
			this.menuItem_Rename.Index = 9;
			this.menuItem_Rename.Text = "Rename";
			this.menuItem_Rename.Click += new System.EventHandler(this.menuItem_Rename_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 10;
			this.menuItem1.Text = "-";
			// 
			// menuItem_ExportPattern
			// 
			this.menuItem_ExportPattern.Enabled = false;
			this.menuItem_ExportPattern.Index = 11;
			this.menuItem_ExportPattern.Text = "Export Pattern...";
			this.menuItem_ExportPattern.Click += new System.EventHandler(this.menuItem_ExportPattern_Click);
			// 
			// menuItem_ImportPatterns
			// 
			this.menuItem_ImportPatterns.Index = 12;
			this.menuItem_ImportPatterns.Text = "Import Patterns...";
			this.menuItem_ImportPatterns.Click += new System.EventHandler(this.menuItem_ImportPatterns_Click);
			// 
			// patternListView
			// 
			this.patternListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
			this.patternListView.ContextMenu = this.contextMenu;
			this.patternListView.HideSelection = false;
			this.patternListView.LabelEdit = true;
			this.patternListView.LargeImageList = this.imageList;
			this.patternListView.Location = new System.Drawing.Point(0, 22);
			this.patternListView.Name = "patternListView";
			this.patternListView.Size = new System.Drawing.Size(150, 499);
			this.patternListView.SmallImageList = this.imageList;
			this.patternListView.TabIndex = 1;
			this.patternListView.UseCompatibleStateImageBehavior = false;
			this.patternListView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.patternListView_AfterLabelEdit);
			this.patternListView.SelectedIndexChanged += new System.EventHandler(this.patternListView_SelectedIndexChanged);
			this.patternListView.DoubleClick += new System.EventHandler(this.patternListView_DoubleClick);
			this.patternListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.patternListView_KeyUp);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(80, 40);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// PatternEditUI
			// 
			this.ContextMenu = this.contextMenu;
			this.Controls.Add(this.patternListView);
			this.Controls.Add(this.patternsBanner);
			this.Name = "PatternEditUI";
			this.Size = new System.Drawing.Size(150, 522);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PatternEditUI_Paint);
			this.Resize += new System.EventHandler(this.PatternEditUI_Resize);
			this.ResumeLayout(false);

		}
		#endregion


	}
}
