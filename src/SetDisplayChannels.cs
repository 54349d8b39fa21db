/*
 * Dialog for choosing which channels are displayed. The left list shows candidate port names and
 * the right list the chosen ones, and the Add and Delete buttons move names between them. Instance
 * hands out one form at a time. On OK, the caller's selected ArrayList is refilled with the
 * PortAddress objects whose names are still chosen. The form disposes itself when closed, so the
 * next Instance call builds a new one.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Agilent.B1500.GuiModels.Composition;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    public class SetDisplayChannels : System.Windows.Forms.Form
    {
        #region private member variable

        private System.Windows.Forms.ListBox candidateListBox;
        private System.Windows.Forms.ListBox selectedListBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.ImageList buttonImages;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.ComponentModel.IContainer components;

        private System.Collections.ArrayList candidateChannelList = new System.Collections.ArrayList();
        private System.Collections.ArrayList selectedChannelList = new System.Collections.ArrayList();
        private System.Windows.Forms.Label candidateLabel;
        private System.Windows.Forms.Label displayLabel;
        #endregion

        #region public property

        public System.Collections.ArrayList SelectedChannelList 
        {
            get { return selectedChannelList; }
        }
        #endregion

        #region Instance
        private static SetDisplayChannels _instance = null;

        /// <summary>
        /// The arguments are used only when a new form is built; an existing undisposed form keeps
        /// the lists it was created with.
        /// </summary>
        public static SetDisplayChannels Instance(System.Collections.ArrayList selectedChannels, System.Collections.ArrayList candidateChannels)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new SetDisplayChannels(selectedChannels, candidateChannels);
            }
            return _instance;
        }

        private SetDisplayChannels()
        {
            InitializeComponent();
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Both lists must hold PortAddress items. The ArrayList references are kept rather than
        /// copied, so OK later clears and refills the caller's selected list in place. Add is
        /// enabled only while fewer names are selected than offered, and Delete is disabled when
        /// nothing is selected.
        /// </summary>
        private SetDisplayChannels(System.Collections.ArrayList selectedChannels, System.Collections.ArrayList candidateChannels)
            : this()
        {
            //Property values are restored here.
            for (int i = 0; i < selectedChannels.Count; i++)
            {
                PortAddress port = (PortAddress)selectedChannels[i];
                selectedListBox.Items.Add(port.Name);
            }
            for (int i = 0; i < candidateChannels.Count; i++)
            {
                PortAddress port = (PortAddress)candidateChannels[i];
                candidateListBox.Items.Add(port.Name);
            }
            selectedChannelList = selectedChannels;
            candidateChannelList = candidateChannels;

            if (selectedListBox.Items.Count < candidateListBox.Items.Count)
                addButton.Enabled = true;
            if(selectedListBox.Items.Count == 0)
                deleteButton.Enabled = false;
        }
        #endregion

        #region Disposer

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
        #endregion

        #region Designer generated code
	
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SetDisplayChannels));
            this.selectedListBox = new System.Windows.Forms.ListBox();
            this.addButton = new System.Windows.Forms.Button();
            this.buttonImages = new System.Windows.Forms.ImageList(this.components);
            this.deleteButton = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.candidateListBox = new System.Windows.Forms.ListBox();
            this.candidateLabel = new System.Windows.Forms.Label();
            this.displayLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // selectedListBox
            // 
            this.selectedListBox.Location = new System.Drawing.Point(240, 43);
            this.selectedListBox.Name = "selectedListBox";
            this.selectedListBox.Size = new System.Drawing.Size(120, 95);
            this.selectedListBox.TabIndex = 1;
            // 
            // addButton
            // 
            this.addButton.Enabled = false;
            this.addButton.ImageList = this.buttonImages;
            this.addButton.Location = new System.Drawing.Point(168, 57);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(40, 22);
            this.addButton.TabIndex = 2;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // buttonImages
            // 
            this.buttonImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.buttonImages.ImageSize = new System.Drawing.Size(16, 16);
            this.buttonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonImages.ImageStream")));
            this.buttonImages.TransparentColor = System.Drawing.Color.White;
            // 
            // deleteButton
            // 
            this.deleteButton.ImageList = this.buttonImages;
            this.deleteButton.Location = new System.Drawing.Point(168, 101);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(40, 21);
            this.deleteButton.TabIndex = 3;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(263, 156);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(47, 156);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // candidateListBox
            // 
            this.candidateListBox.Location = new System.Drawing.Point(24, 43);
            this.candidateListBox.Name = "candidateListBox";
            this.candidateListBox.Size = new System.Drawing.Size(120, 95);
            this.candidateListBox.TabIndex = 11;
            // 
            // candidateLabel
            // 
            this.candidateLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.candidateLabel.Location = new System.Drawing.Point(24, 17);
            this.candidateLabel.Name = "candidateLabel";
            this.candidateLabel.Size = new System.Drawing.Size(100, 25);
            this.candidateLabel.TabIndex = 12;
            this.candidateLabel.Text = "Candidate: ";
            // 
            // displayLabel
            // 
            this.displayLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.displayLabel.Location = new System.Drawing.Point(240, 17);
            this.displayLabel.Name = "displayLabel";
            this.displayLabel.Size = new System.Drawing.Size(100, 25);
            this.displayLabel.TabIndex = 13;
            this.displayLabel.Text = "Display: ";
            // 
            // SetDisplayChannels
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(384, 205);
            this.ControlBox = false;
            this.Controls.Add(this.displayLabel);
            this.Controls.Add(this.candidateLabel);
            this.Controls.Add(this.candidateListBox);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.selectedListBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SetDisplayChannels";
            this.ShowInTaskbar = false;
            this.Text = "Display Channels";
            this.Closed += new System.EventHandler(this.SetDisplayChannels_Closed);
            this.ResumeLayout(false);

        }
        #endregion

        #region Private event handler
        /// <summary>
        /// Closes without touching selectedChannelList, so the caller's list stays as it was.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            this.createSelectedChannelList();
            this.Close();
        }

        /// <summary>
        /// Matches by name, so the result follows candidateChannelList order, and a selected name
        /// that is not among the candidates is dropped.
        /// </summary>
        private void createSelectedChannelList()
        {
            this.selectedChannelList.Clear();
            
			for (int i = 0; i < this.candidateChannelList.Count; i++)
            {
                string portName = ((PortAddress)candidateChannelList[i]).Name;
                if (selectedListBox.Items.Contains(portName))
                    selectedChannelList.Add(candidateChannelList[i]);
            }
        }

        private void deleteButton_Click(object sender, System.EventArgs e)
        {
            if (selectedListBox.SelectedItem == null)
                return;

            selectedListBox.Items.RemoveAt(selectedListBox.SelectedIndex);
            refreshButtons();
        }

        /// <summary>
        /// Duplicates are skipped by comparing the displayed name strings.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
        {
            if (candidateListBox.SelectedItem == null)
                return;
            if (!selectedListBox.Items.Contains(candidateListBox.SelectedItem))
                selectedListBox.Items.Add(candidateListBox.SelectedItem);
            refreshButtons();
        }
        /// <summary>
        /// OK and Delete are enabled only while at least one channel is selected; Add is enabled
        /// only while fewer channels are selected than offered.
        /// </summary>
        private void refreshButtons()
        {
            if(selectedListBox.Items.Count >0)
            {
                deleteButton.Enabled = true;
                this.buttonOK.Enabled = true;
            }
            else
            {
                deleteButton.Enabled = false;
                this.buttonOK.Enabled = false;
            }
            if (selectedListBox.Items.Count < candidateListBox.Items.Count)
                addButton.Enabled = true;
            else
                addButton.Enabled = false;
        }

        /// <summary>
        /// Disposing on close makes IsDisposed true, so Instance creates a fresh form next time.
        /// </summary>
        private void SetDisplayChannels_Closed(object sender, System.EventArgs e)
        {
            this.Dispose();
        }
			
        #endregion


    }
}
