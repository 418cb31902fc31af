using System.Data;

namespace MzansiStats.Models
{
    public static class Compare
    {
        /// <summary>
        /// True when both tables hold the same column names in the same order and the same rows,
        /// cell for cell.
        /// </summary>
        public static bool DataTables(DataTable a, DataTable b)
        {
            if (a.Columns.Count != b.Columns.Count || a.Rows.Count != b.Rows.Count)
            {
                return false;
            }

            for (int c = 0; c < a.Columns.Count; c++)
            {
                if (a.Columns[c].ColumnName != b.Columns[c].ColumnName)
                {
                    return false;
                }
            }

            for (int r = 0; r < a.Rows.Count; r++)
            {
                for (int c = 0; c < a.Columns.Count; c++)
                {
                    if (!Equals(a.Rows[r][c], b.Rows[r][c]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
