using System.Data;

namespace MzansiStats.Models
{
    public static class Compare
    {
        /// <summary>
        /// True when table a holds new data: its column names, their order, its rows or any cell
        /// differ from table b.
        /// </summary>
        public static bool DataTables(DataTable a, DataTable b)
        {
            if (a.Columns.Count != b.Columns.Count || a.Rows.Count != b.Rows.Count)
            {
                return true;
            }

            for (int c = 0; c < a.Columns.Count; c++)
            {
                if (a.Columns[c].ColumnName != b.Columns[c].ColumnName)
                {
                    return true;
                }
            }

            for (int r = 0; r < a.Rows.Count; r++)
            {
                for (int c = 0; c < a.Columns.Count; c++)
                {
                    if (!Equals(a.Rows[r][c], b.Rows[r][c]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
