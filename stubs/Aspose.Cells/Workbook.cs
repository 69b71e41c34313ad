// Stand-in for Aspose.Cells (commercial, needs a paid licence): a Workbook that reads .xls and .xlsx
// through ExcelDataReader, with only the members the designer uses. Cell values are exported as text.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using ExcelDataReader;

namespace Aspose.Cells
{
    public class Workbook
    {
        private readonly WorksheetCollection worksheets = new WorksheetCollection();

        public Workbook(string fileName)
        {
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i);
                        rows.Add(row);
                    }
                    worksheets.Add(new Worksheet(reader.Name, worksheets.Count, new Cells(rows)));
                } while (reader.NextResult());
            }
        }

        public WorksheetCollection Worksheets { get { return worksheets; } }
    }

    public class WorksheetCollection : List<Worksheet>
    {
        public Worksheet this[string sheetName]
        {
            get { return Find(w => string.Equals(w.Name, sheetName, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public class Worksheet
    {
        internal Worksheet(string name, int index, Cells cells)
        {
            Name = name;
            Index = index;
            Cells = cells;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public Cells Cells { get; private set; }
    }

    public class Cells
    {
        private readonly List<object[]> rows;

        internal Cells(List<object[]> rows)
        {
            this.rows = rows;
            MaxDataRow = MaxDataColumn = MaxColumn = -1;
            for (int r = 0; r < rows.Count; r++)
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (!Empty(rows[r][c]))
                    {
                        MaxDataRow = r;
                        MaxDataColumn = Math.Max(MaxDataColumn, c);
                    }
                    MaxColumn = Math.Max(MaxColumn, c);
                }
            if (MaxDataRow < 0)
                MaxColumn = -1;
        }

        private static bool Empty(object v)
        {
            return v == null || v == DBNull.Value || (v is string && (string)v == "");
        }

        /// <summary>0-based index of the last row with data; -1 on an empty sheet.</summary>
        public int MaxDataRow { get; private set; }
        /// <summary>0-based index of the last column with data; -1 on an empty sheet.</summary>
        public int MaxDataColumn { get; private set; }
        /// <summary>0-based index of the last column the sheet holds; -1 on an empty sheet.</summary>
        public int MaxColumn { get; private set; }

        /// <summary>
        /// A table of the given block. With exportColumnName the block's first row names the columns and the
        /// rest are data; without it the columns are Column1, Column2, ... and every row is data.
        /// </summary>
        public DataTable ExportDataTable(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            DataTable t = new DataTable();
            for (int c = 0; c < totalColumns; c++)
            {
                string name = exportColumnName ? Text(firstRow, firstColumn + c) : "";
                if (name == "")
                    name = "Column" + (c + 1);
                while (t.Columns.Contains(name))
                    name += "_";
                t.Columns.Add(name, typeof(string));
            }
            for (int r = exportColumnName ? 1 : 0; r < totalRows; r++)
            {
                DataRow row = t.NewRow();
                for (int c = 0; c < totalColumns; c++)
                    row[c] = Text(firstRow + r, firstColumn + c);
                t.Rows.Add(row);
            }
            return t;
        }

        private string Text(int r, int c)
        {
            if (r >= rows.Count || c >= rows[r].Length || rows[r][c] == null)
                return "";
            object v = rows[r][c];
            if (v is DateTime)
            {
                DateTime d = (DateTime)v;
                return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (v is double)
                return ((double)v).ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
