/*
 * Shows scan progress as LEVELS per-level bars plus a total bar, each scaled 0 to 1000, which
 * callers update through SetProgressValue and SetProgressTotalValue. Setting one level resets
 * every deeper level to zero, so the bars read like nested counters. Closing and Cancel only hide
 * the form rather than disposing it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Moose
{
    ///<summary>
    ///Form showing the progress of a folder scan: one bar per folder level and one for the total.
    ///Hiding (closing or cancelling) the form tells the scan to stop.
    ///</summary>
    public class ProgressForm : MooseBaseForm
    {
        private const int LEVELS = 3;

        private System.ComponentModel.IContainer components = null;
        private Label[] labelLevel;
        private ProgressBar[] progressLevel;
        private Label labelTotal;
        private ProgressBar progressTotal;
        private Button buttonCancel;

        public ProgressForm()
        {
            InitializeComponent();
        }

        ///<summary>
        ///Sets the progress of one folder level (0 = the root folder)
        ///</summary>
        ///<param name="nLevel">the folder level, deeper levels share the last bar</param>
        ///<param name="nValuePerMille">progress at that level, 0 to 1000</param>
        public void SetProgressValue(int nLevel, int nValuePerMille)
        {
            // Out-of-range levels are clamped rather than rejected: nLevel 5 becomes 2 and -1
            // becomes 0, so calls for any depth past the third all move the last bar.
            if (nLevel < 0)
                nLevel = 0;
            if (nLevel >= LEVELS)
                nLevel = LEVELS - 1;

            progressLevel[nLevel].Value = Math.Max(0, Math.Min(1000, nValuePerMille));

            // a new folder at this level starts the levels below it afresh
            for (int i = nLevel + 1; i < LEVELS; i++)
                progressLevel[i].Value = 0;
        }

        ///<summary>
        ///Sets the total progress of the scan
        ///</summary>
        ///<param name="fValue">0 to 1</param>
        public void SetProgressTotalValue(double fValue)
        {
            // Scales the fraction to the bar's 0..1000 range and clamps it, since
            // ProgressBar.Value throws outside Minimum..Maximum: 0.4567 gives 456, 1.2 gives 1000.
            progressTotal.Value = Math.Max(0, Math.Min(1000, (int)(fValue * 1000)));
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

        /// <summary>
        /// Rows sit 30 pixels apart, and the total row, Cancel button and client height are all
        /// offset by LEVELS * 30, so changing LEVELS reflows the layout; sLevelNames needs one
        /// entry per level.
        /// </summary>
        private void InitializeComponent()
        {
            string[] sLevelNames = { "Folders", "Sub folders", "Albums" };
            this.labelLevel = new Label[LEVELS];
            this.progressLevel = new ProgressBar[LEVELS];
            this.labelTotal = new System.Windows.Forms.Label();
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
            // level bars
            //
            for (int i = 0; i < LEVELS; i++)
            {
                this.labelLevel[i] = new System.Windows.Forms.Label();
                this.labelLevel[i].BackColor = System.Drawing.Color.Transparent;
                this.labelLevel[i].Location = new System.Drawing.Point(16, 42 + i * 30);
                this.labelLevel[i].Name = "labelLevel" + i;
                this.labelLevel[i].Size = new System.Drawing.Size(90, 20);
                this.labelLevel[i].Text = sLevelNames[i];

                this.progressLevel[i] = new System.Windows.Forms.ProgressBar();
                this.progressLevel[i].Location = new System.Drawing.Point(110, 40 + i * 30);
                this.progressLevel[i].Maximum = 1000;
                this.progressLevel[i].Name = "progressLevel" + i;
                this.progressLevel[i].Size = new System.Drawing.Size(274, 20);

                this.Controls.Add(this.labelLevel[i]);
                this.Controls.Add(this.progressLevel[i]);
            }
            //
            // labelTotal
            //
            this.labelTotal.BackColor = System.Drawing.Color.Transparent;
            this.labelTotal.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelTotal.Location = new System.Drawing.Point(16, 42 + LEVELS * 30);
            this.labelTotal.Name = "labelTotal";
            this.labelTotal.Size = new System.Drawing.Size(90, 20);
            this.labelTotal.Text = "Total";
            //
            // progressTotal
            //
            this.progressTotal.Location = new System.Drawing.Point(110, 40 + LEVELS * 30);
            this.progressTotal.Maximum = 1000;
            this.progressTotal.Name = "progressTotal";
            this.progressTotal.Size = new System.Drawing.Size(274, 20);
            //
            // buttonCancel
            //
            this.buttonCancel.Location = new System.Drawing.Point(309, 72 + LEVELS * 30);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // ProgressForm
            //
            this.ClientSize = new System.Drawing.Size(400, 110 + LEVELS * 30);
            this.Controls.Add(this.labelTotal);
            this.Controls.Add(this.progressTotal);
            this.Controls.Add(this.buttonCancel);
            this.CustomTitleBar = true;
            this.DrawCustomTitleBar = true;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Scanning folders";
            this.Title = "Scanning folders";
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
