/*
 * Shows a fixed-layout About box on the shared Moose form base. The constructor lays out the
 * controls, then puts the caller's version text in the middle label, and OK closes it with an OK
 * result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Moose
{
    ///<summary>
    ///The About box: the program's name, its version and build date
    ///</summary>
    public class AboutDialog : MooseBaseForm
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelName;
        private Label labelVersion;
        private Label labelDescription;
        private Button buttonOK;

        ///<summary>
        ///Constructor for the About box
        ///</summary>
        ///<param name="sVersion">version text to show, may hold several lines</param>
        public AboutDialog(string sVersion)
        {
            InitializeComponent();

            // Set only after InitializeComponent, because that call creates the label and the
            // field is null before it.
            labelVersion.Text = sVersion;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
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

        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
            this.SuspendLayout();
            //
            // title buttons
            //
            this.buttonMoose.Visible = true;
            this.buttonNewClose.Location = new System.Drawing.Point(286, 5);
            this.buttonNewMax.Visible = false;
            this.buttonNewMin.Visible = false;
            this.buttonNewRestore.Visible = false;
            this.buttonNewTray.Visible = false;
            this.buttonNewDock.Visible = false;
            this.buttonNewMiniClose.Visible = false;
            this.buttonNewUndock.Visible = false;
            //
            // labelName
            //
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.labelName.Location = new System.Drawing.Point(16, 40);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(288, 32);
            this.labelName.Text = "Moose";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // labelVersion
            //
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.Location = new System.Drawing.Point(16, 76);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(288, 36);
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // labelDescription
            //
            this.labelDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.Location = new System.Drawing.Point(16, 116);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(288, 36);
            this.labelDescription.Text = "Remote control and library browser for the Squeezebox music server";
            this.labelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // buttonOK
            //
            this.buttonOK.Location = new System.Drawing.Point(122, 162);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // AboutDialog
            //
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(320, 200);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.buttonOK);
            this.CustomTitleBar = true;
            this.DrawCustomTitleBar = true;
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About Moose";
            this.Title = "About Moose";
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
