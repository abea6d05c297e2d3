/*
 * Keeps the letter filter's state entirely in the buttons' Checked flags. The selection string is
 * rebuilt from them on every change rather than stored, and the All button's check is derived from
 * it. Letter buttons are told apart from the mode and All buttons by having a Tag, which holds the
 * letters they stand for.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// An A-Z bar for filtering covers by the first letter of the artist or album name.
    /// A click picks one letter (a second click on it, or "All", clears); Ctrl+click adds or removes letters.
    /// The first button switches between Artist and Album. Each change raises SelectionAltered with
    /// the picked letters ("" for all) and the mode.
    /// </summary>
    public class AlphaStrip : ToolStrip
    {
        /// <summary>
        /// Tag of the '#' button, so picking '#' adds all ten digits to the selection string at
        /// once.
        /// </summary>
        private const string Digits = "0123456789";

        private ToolStripButton m_buttonMode;
        private ToolStripButton m_buttonAll;
        private EnumAlphaStripMode m_eMode = EnumAlphaStripMode.Artist;

        public event AlphaSelectionAlteredEventHandler SelectionAltered;

        public AlphaStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            CanOverflow = false;

            m_buttonMode = new ToolStripButton("Artist");
            m_buttonMode.ToolTipText = "Filter on the artist or the album name";
            m_buttonMode.Click += new EventHandler(buttonMode_Click);
            Items.Add(m_buttonMode);
            Items.Add(new ToolStripSeparator());

            m_buttonAll = new ToolStripButton("All");
            m_buttonAll.Checked = true;
            m_buttonAll.Click += new EventHandler(buttonAll_Click);
            Items.Add(m_buttonAll);

            AddLetter("#", Digits);
            for (char c = 'A'; c <= 'Z'; c++)
            {
                AddLetter(c.ToString(), c.ToString());
            }
        }

        /// <summary>
        /// Each letter button is a fixed 22 pixels wide. Its Tag is what marks it as a letter for
        /// Selection and SetAllLetters.
        /// </summary>
        private void AddLetter(string sText, string sLetters)
        {
            ToolStripButton button = new ToolStripButton(sText);
            button.Tag = sLetters;
            button.AutoSize = false;
            button.Width = 22;
            button.Click += new EventHandler(buttonLetter_Click);
            Items.Add(button);
        }

        /// <summary>
        /// The letters picked, "" when all are shown.
        /// </summary>
        private string Selection
        {
            get
            {
                // Joins the Tags of the checked letter buttons in strip order. For example, with
                // '#' and 'B' checked the result is "0123456789B".
                StringBuilder sb = new StringBuilder();
                foreach (ToolStripItem item in Items)
                {
                    ToolStripButton button = item as ToolStripButton;
                    if (button != null && button.Tag != null && button.Checked)
                    {
                        sb.Append((string)button.Tag);
                    }
                }
                return sb.ToString();
            }
        }

        private void buttonMode_Click(object sender, EventArgs e)
        {
            // The button text is the enum name, so the enum names are the labels the user sees.
            m_eMode = m_eMode == EnumAlphaStripMode.Artist ? EnumAlphaStripMode.Album : EnumAlphaStripMode.Artist;
            m_buttonMode.Text = m_eMode.ToString();
            FireSelectionAltered();
        }

        private void buttonAll_Click(object sender, EventArgs e)
        {
            SetAllLetters(false);
            FireSelectionAltered();
        }

        private void buttonLetter_Click(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            // Read before the other letters are cleared, because clearing also unchecks this
            // button. Without Ctrl, a click on the only picked letter therefore clears the
            // selection, and a click on another letter picks just that one.
            bool bChecked = !button.Checked;
            if ((Control.ModifierKeys & Keys.Control) == 0)
            {
                SetAllLetters(false);
            }
            button.Checked = bChecked;
            FireSelectionAltered();
        }

        private void SetAllLetters(bool bChecked)
        {
            foreach (ToolStripItem item in Items)
            {
                ToolStripButton button = item as ToolStripButton;
                if (button != null && button.Tag != null)
                {
                    button.Checked = bChecked;
                }
            }
        }

        private void FireSelectionAltered()
        {
            string sAlpha = Selection;
            // All is checked exactly when no letter is checked. Unticking the last Ctrl-picked
            // letter therefore checks All again.
            m_buttonAll.Checked = sAlpha.Length == 0;
            if (SelectionAltered != null)
            {
                SelectionAltered(sAlpha, m_eMode);
            }
        }
    }
}
