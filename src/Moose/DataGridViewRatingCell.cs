/*
 * Draws a text cell as a horizontal bar followed by a percentage label, with the bar's length
 * proportional to the value divided by the owning DataGridViewRatingColumn's MaxValue. Paint lets
 * the base cell draw the background and borders, then fills the bar in a translucent fore colour
 * and draws the label. The owning column must be a DataGridViewRatingColumn, or the cast in Paint
 * throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Moose
{
    public class DataGridViewRatingCell : DataGridViewTextBoxCell
    {
        protected override bool MouseEnterUnsharesRow(int rowIndex)
        {
            return base.MouseEnterUnsharesRow(rowIndex);
        }

        protected override bool MouseLeaveUnsharesRow(int rowIndex)
        {
            return base.MouseLeaveUnsharesRow(rowIndex);
        }

        protected override void Paint(Graphics graphics,
                                     Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                                     DataGridViewElementStates cellState, object value,
                                     object formattedValue, string errorText,
                                     DataGridViewCellStyle cellStyle,
                                     DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                     DataGridViewPaintParts paintParts)
        {
            // Passing "" as the formatted value makes the base cell paint background, border and
            // selection but no text, so only the label drawn below appears.
            base.Paint(
                graphics, clipBounds, cellBounds, rowIndex, cellState,
                value, "", errorText, cellStyle,
                advancedBorderStyle, paintParts);


            DataGridViewRatingColumn customCol = (DataGridViewRatingColumn)(this.OwningColumn);
            int nRating = 0;
            bool bValid = false;
            string sRating = formattedValue.ToString();
            // A null or empty value paints no bar and an empty label; otherwise the value is read
            // as an integer and "%" is appended to the formatted text.
            if ((value != null) && (string)value != "")
            {
                bValid = true;
                nRating = Convert.ToInt32(value);
                sRating += '%';
            }
            else
            {
                bValid = false;
                nRating = 0;
                sRating = "";
            }
            long maxVal = customCol.MaxValue;

            Font fnt = customCol.InheritedStyle.Font;
            if (fnt != null)
            {
                SizeF szRat = graphics.MeasureString("100%", fnt);
                float nNewWidth = cellBounds.Width - szRat.Width - 4 - 2;
                // Scales the rating into the width left after room for "100%" plus 6 pixels. In a
                // 100-pixel cell where "100%" measures 30, that width is 64, so a value of 50 with
                // MaxValue 100 gives a 32-pixel bar.
                nRating = Convert.ToInt32((Convert.ToDouble(nRating) / maxVal) * nNewWidth);
                RectangleF rectRatingBar = new RectangleF(
                    cellBounds.X + 1,
                    cellBounds.Y + 4,
                    nRating,
                    cellBounds.Height - 8);

                if (bValid)
                {
                    using (var brushBD = new SolidBrush(Color.FromArgb(100, customCol.InheritedStyle.ForeColor)))
                    {
                        graphics.FillRectangle(brushBD, rectRatingBar);
                    }
                }

                SizeF szStr = graphics.MeasureString(sRating, fnt);
                {
                    // The label starts 4 pixels after the bar's end and is centred vertically;
                    // with a 32-pixel bar it begins 37 pixels from the cell's left edge.
                    PointF pt = new PointF(1 + nRating + 4, (cellBounds.Height - szStr.Height) / 2);
                    Color textcolour = customCol.InheritedStyle.ForeColor;
                    // Selected rows use the column's selection fore colour for the text.
                    if ((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                    {
                        textcolour = customCol.InheritedStyle.SelectionForeColor;
                    }
                    using (var brushFF = new SolidBrush(textcolour))
                    {
                        graphics.DrawString(sRating, fnt, brushFF, (float)(cellBounds.X) + pt.X, (float)(cellBounds.Y) + pt.Y);
                    }
                }
            }
        }
    }
}
