// Stand-in for the Unity SQLite wrapper's result table: the rows of one query.
using System.Collections.Generic;

public class DataTable
{
	public List<DataRow> Rows { get; private set; }

	public DataTable()
	{
		Rows = new List<DataRow>();
	}
}
