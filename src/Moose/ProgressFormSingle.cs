/*
 * Shows one progress bar scaled 0 to 1000 with a label above it naming what is being scanned;
 * callers update it through either SetProgressTotalValue overload. Closing and Cancel only hide
 * the form rather than disposing it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Moose
{
    ///<summary>
    ///Form showing the progress of a database scan with a single bar.
    ///Hiding (closing or cancelling) the form tells the scan to stop.
    ///</summary>
    public class ProgressFormSingle : MooseBaseForm
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelProgress;
        private ProgressBar progressTotal;
        private Button buttonCancel;

        public ProgressFormSingle()
        {
            InitializeComponent();
        }

        ///<summary>
        ///Sets the progress of the scan
        ///</summary>
        ///<param name="fValue">0 to 1</param>
        public void SetProgressTotalValue(double fValue)
        {
            // 0.25 becomes 250; values below 0 or above 1 are clamped so ProgressBar.Value never
            // gets an out-of-range number, which would throw.
            progressTotal.Value = Math.Max(0, Math.Min(1000, (int)(fValue * 1000)));
        }

        ///<summary>
        ///Sets the progress of the scan, the title and the text describing what is being scanned
        ///</summary>
        public void SetProgressTotalValue(double fValue, string sTitle, string sText)
        {
            SetProgressTotalValue(fValue);

            // The title is assigned only when it differs, so repeated calls with the same title
            // skip the Title setter, while the label text is set on every call.
            if (Title != sTitle)
                Title = sTitle;
            labelProgress.Text = sText;
        }

        ///<summary>
        ///Closing the form only hides it - the scan sees that and stops
        ///</summary>
        protected override void DoExit()
        {
            this.Hide();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.Hide();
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
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressTotal = new System.Windows.Forms.ProgressBar();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
            this.SuspendLayout();
            //
            // title buttons
            //
            this.buttonNewClose.Location = new System.Drawing.Point(366, 5);
            this.buttonNewMax.Visible = false;
            this.buttonNewMin.Visible = false;
            this.buttonNewRestore.Visible = false;
            this.buttonNewTray.Visible = false;
            this.buttonNewDock.Visible = false;
            this.buttonNewMiniClose.Visible = false;
            this.buttonNewUndock.Visible = false;
            //
            // labelProgress
            //
            this.labelProgress.AutoEllipsis = true;
            this.labelProgress.BackColor = System.Drawing.Color.Transparent;
            this.labelProgress.Location = new System.Drawing.Point(16, 40);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(368, 20);
            this.labelProgress.Text = "";
            //
            // progressTotal
            //
            this.progressTotal.Location = new System.Drawing.Point(16, 64);
            this.progressTotal.Maximum = 1000;
            this.progressTotal.Name = "progressTotal";
            this.progressTotal.Size = new System.Drawing.Size(368, 20);
            //
            // buttonCancel
            //
            this.buttonCancel.Location = new System.Drawing.Point(309, 96);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // ProgressFormSingle
            //
            this.ClientSize = new System.Drawing.Size(400, 134);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.progressTotal);
            this.Controls.Add(this.buttonCancel);
            this.CustomTitleBar = true;
            this.DrawCustomTitleBar = true;
            this.Name = "ProgressFormSingle";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Scanning database";
            this.Title = "Scanning database";
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
