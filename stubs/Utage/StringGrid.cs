// Stand-in for the Utage scenario engine (StringGrid, StringGridRow, StringGridDictionaryKeyValue,
// AdvColumnName, AdvCommandParser): a scenario sheet as rows of string cells; the first row names the
// columns, the data rows follow.
using System;
using System.Collections.Generic;

namespace Utage
{
    /// <summary>The columns of a scenario sheet.</summary>
    public enum AdvColumnName
    {
        Command, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, WaitType, Text, PageCtrl, Voice, WindowType
    }

    /// <summary>One row of a sheet: its cells, read by column name.</summary>
    [Serializable]
    public class StringGridRow
    {
        public string[] Strings;
        [NonSerialized] StringGrid grid;
        int rowIndex;

        public StringGridRow(StringGrid grid, int rowIndex, string[] strings)
        {
            this.grid = grid;
            this.rowIndex = rowIndex;
            Strings = strings ?? new string[0];
        }

        public StringGrid Grid { get { return grid; } }
        public int RowIndex { get { return rowIndex; } }

        /// <summary>True when every cell is empty.</summary>
        public bool IsEmpty
        {
            get
            {
                foreach (var s in Strings) if (!string.IsNullOrEmpty(s)) return false;
                return true;
            }
        }

        internal void Link(StringGrid grid, int rowIndex)
        {
            this.grid = grid;
            this.rowIndex = rowIndex;
        }

        /// <summary>The cell of the column, or "" when the sheet has no such column or the row is short.</summary>
        public string GetCell(string columnName)
        {
            int index = grid != null ? grid.GetColumnIndex(columnName) : -1;
            return index >= 0 && index < Strings.Length ? (Strings[index] ?? "") : "";
        }

        public bool IsEmptyCell(Enum columnName)
        {
            return string.IsNullOrEmpty(GetCell(columnName.ToString()));
        }

        /// <summary>The cell converted to T; the default when the cell is empty or does not convert.</summary>
        public T ParseCellOptional<T>(string columnName, T defaultVal)
        {
            string cell = GetCell(columnName);
            if (string.IsNullOrEmpty(cell)) return defaultVal;
            try
            {
                if (typeof(T) == typeof(string)) return (T)(object)cell;
                if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), cell, true);
                return (T)Convert.ChangeType(cell, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }

        public T ParseCellOptional<T>(Enum columnName, T defaultVal)
        {
            return ParseCellOptional<T>(columnName.ToString(), defaultVal);
        }
    }

    /// <summary>A sheet: named rows of cells; row 0 holds the column names.</summary>
    [Serializable]
    public class StringGrid
    {
        public string Name;
        public List<StringGridRow> Rows = new List<StringGridRow>();
        public int DataTopRow = 1;

        [NonSerialized] Dictionary<string, int> columnIndex;

        public StringGrid(string name)
        {
            Name = name;
        }

        /// <summary>A sheet from rows of cells, the first row naming the columns.</summary>
        public StringGrid(string name, IEnumerable<string[]> rows) : this(name)
        {
            foreach (var r in rows) Rows.Add(new StringGridRow(this, Rows.Count, r));
            InitLink();
        }

        /// <summary>Links each row to the sheet and its index, and reads the column names from the header row.</summary>
        public void InitLink()
        {
            columnIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < Rows.Count; ++i) Rows[i].Link(this, i);
            if (Rows.Count > 0 && DataTopRow > 0)
            {
                string[] header = Rows[0].Strings;
                for (int i = 0; i < header.Length; ++i)
                    if (!string.IsNullOrEmpty(header[i]) && !columnIndex.ContainsKey(header[i])) columnIndex.Add(header[i], i);
            }
        }

        public int GetColumnIndex(string name)
        {
            if (columnIndex == null) InitLink();
            int index;
            return columnIndex.TryGetValue(name, out index) ? index : -1;
        }
    }

    /// <summary>A sheet stored under its name in exported scenario data.</summary>
    [Serializable]
    public class StringGridDictionaryKeyValue
    {
        public string Key;
        public StringGrid value;

        public StringGridDictionaryKeyValue(string key, StringGrid grid)
        {
            Key = key;
            value = grid;
        }

        public string Name { get { return Key; } }
        public StringGrid Grid { get { return value; } }
    }

    /// <summary>Reads the command of a scenario row.</summary>
    public static class AdvCommandParser
    {
        /// <summary>A row whose command starts with "//" is a comment.</summary>
        public static bool IsComment(StringGridRow row)
        {
            string command = row.ParseCellOptional<string>(AdvColumnName.Command, "");
            return command.StartsWith("//");
        }
    }
}
