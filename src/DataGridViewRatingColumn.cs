/*
 * Read-only grid column whose cells are built from a DataGridViewRatingCell template, with
 * MaxValue defaulting to 100.
 */
using System.Windows.Forms;

namespace Moose
{
	public class DataGridViewRatingColumn : DataGridViewColumn
	{
        public long MaxValue = 100;

		public DataGridViewRatingColumn()
        {
			this.CellTemplate = new DataGridViewRatingCell();
			this.ReadOnly = true;
		}
	}
}
