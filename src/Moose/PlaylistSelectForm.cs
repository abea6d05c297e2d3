/*
 * A dialog that lists playlists sorted by their Name and keeps a name text box and the list
 * selection in step. Choosing an item copies its name into the box, and typing anything else drops
 * the selection. After OK, m_SelectedPlaylist is set only while the box still holds that item's
 * exact name, and PlaylistName gives the trimmed text. OK, Enter, a double-click on a selected
 * item, Cancel and Escape all end it through DialogResult and Close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Moose
{
    ///<summary>
    ///Dialog to choose one of the server's saved playlists (to load) or to name one (to save)
    ///</summary>
    public class PlaylistSelectForm : MooseBaseForm
    {
        ///<summary>
        ///The playlist chosen from the list, null if none
        ///</summary>
        public Library.SSPlaylist m_SelectedPlaylist = null;

        private System.ComponentModel.IContainer components = null;
        private ListBox listPlaylists;
        private TextBox textName;
        private Button buttonOK;
        private Button buttonCancel;

        public PlaylistSelectForm()
        {
            InitializeComponent();
        }

        ///<summary>
        ///The caption, also drawn in the custom title bar
        ///</summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                Title = value;
            }
        }

        ///<summary>
        ///The playlists to choose from
        ///</summary>
        public IEnumerable<Library.SSPlaylist> Playlists
        {
            // Replaces the list's contents; null leaves it empty. Items are shown by their Name
            // and kept sorted by the list.
            set
            {
                listPlaylists.Items.Clear();
                if (value != null)
                {
                    foreach (Library.SSPlaylist playlist in value)
                    {
                        listPlaylists.Items.Add(playlist);
                    }
                }
            }
        }

        ///<summary>
        ///When true the name can only be chosen from the list, not typed
        ///</summary>
        public bool GreyTextBox
        {
            get
            {
                return textName.ReadOnly;
            }
            set
            {
                textName.ReadOnly = value;
                // ReadOnly only blocks typing, so choosing from the list still fills the box; the
                // Control background makes the read-only state visible.
                textName.BackColor = value ? SystemColors.Control : SystemColors.Window;
            }
        }

        ///<summary>
        ///The name chosen or typed, null if empty
        ///</summary>
        public string PlaylistName
        {
            get
            {
                // Whitespace around the name is dropped, and a blank entry gives null rather than
                // an empty string.
                string sName = textName.Text.Trim();
                if (sName.Length == 0)
                    return null;
                return sName;
            }
        }

        private void listPlaylists_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // No selection, or an item that is not an SSPlaylist, leaves this null.
            m_SelectedPlaylist = listPlaylists.SelectedItem as Library.SSPlaylist;
            if (m_SelectedPlaylist != null)
            {
                // Setting the text raises textName_TextChanged, which keeps the selection because
                // the names match.
                textName.Text = m_SelectedPlaylist.Name;
            }
        }

        private void listPlaylists_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click with nothing selected does not close the dialog.
            if (m_SelectedPlaylist != null)
            {
                buttonOK_Click(sender, e);
            }
        }

        private void textName_TextChanged(object sender, System.EventArgs e)
        {
            // a typed name no longer refers to the chosen playlist
            if (m_SelectedPlaylist != null && m_SelectedPlaylist.Name != textName.Text)
            {
                // The comparison is exact and untrimmed, so even an added trailing space drops the
                // selection.
                m_SelectedPlaylist = null;
                listPlaylists.ClearSelected();
            }
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // The caller reads the outcome from DialogResult, so it is set before Close.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This builds the list, box and buttons. Of the base form's title buttons only the close
        /// button stays visible, moved near the right edge of the 360-wide client area. Anchors let
        /// the list grow with the form while the box and buttons stay at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.listPlaylists = new System.Windows.Forms.ListBox();
            this.textName = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
            this.SuspendLayout();
            //
            // title buttons
            //
            this.buttonNewClose.Location = new System.Drawing.Point(326, 5);
            this.buttonNewMax.Visible = false;
            this.buttonNewMin.Visible = false;
            this.buttonNewRestore.Visible = false;
            this.buttonNewTray.Visible = false;
            this.buttonNewDock.Visible = false;
            this.buttonNewMiniClose.Visible = false;
            this.buttonNewUndock.Visible = false;
            //
            // listPlaylists
            //
            this.listPlaylists.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listPlaylists.DisplayMember = "Name";
            this.listPlaylists.IntegralHeight = false;
            this.listPlaylists.Location = new System.Drawing.Point(16, 40);
            this.listPlaylists.Name = "listPlaylists";
            this.listPlaylists.Size = new System.Drawing.Size(328, 200);
            this.listPlaylists.Sorted = true;
            this.listPlaylists.TabIndex = 0;
            this.listPlaylists.SelectedIndexChanged += new System.EventHandler(this.listPlaylists_SelectedIndexChanged);
            this.listPlaylists.DoubleClick += new System.EventHandler(this.listPlaylists_DoubleClick);
            //
            // textName
            //
            this.textName.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textName.Location = new System.Drawing.Point(16, 248);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(328, 20);
            this.textName.TabIndex = 1;
            this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
            //
            // buttonOK
            //
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.Location = new System.Drawing.Point(188, 278);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.Location = new System.Drawing.Point(269, 278);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // PlaylistSelectForm
            //
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(360, 314);
            this.Controls.Add(this.listPlaylists);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.CustomTitleBar = true;
            this.DrawCustomTitleBar = true;
            this.Name = "PlaylistSelectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
