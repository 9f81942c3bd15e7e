// Stand-in for the Unity SQLite wrapper the game calls (SqliteDatabase, DataTable, DataRow, SqliteException):
// hands every query on to the served Microsoft.Data.Sqlite (whose bundled e_sqlite3 it initialises itself).
using System;
using Microsoft.Data.Sqlite;

/// <summary>
/// One connection to one database file: Open, ExecuteQuery (rows read in full), Close.
/// </summary>
public class SqliteDatabase
{
	private SqliteConnection connection;

	public bool IsConnectionOpen
	{
		get { return connection != null && connection.State == System.Data.ConnectionState.Open; }
	}

	/// <summary>
	/// Opens an existing database file; a missing file or one that is not a database throws SqliteException.
	/// </summary>
	public void Open(string path)
	{
		Close();
		var builder = new SqliteConnectionStringBuilder();
		builder.DataSource = path;
		builder.Mode = SqliteOpenMode.ReadWrite;
		// Closing must release the file: the game replaces it when a new client database arrives.
		builder.Pooling = false;
		var conn = new SqliteConnection(builder.ToString());
		try
		{
			conn.Open();
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			conn.Dispose();
			throw new SqliteException("cannot open " + path + ": " + e.Message, e);
		}
		connection = conn;
	}

	public void Close()
	{
		if (connection != null)
		{
			connection.Dispose();
			connection = null;
		}
	}

	/// <summary>
	/// Runs the statement and reads every row it returns; values are as SQLite stores them
	/// (long, double, string, byte[], null).
	/// </summary>
	public DataTable ExecuteQuery(string query)
	{
		if (!IsConnectionOpen)
		{
			throw new SqliteException("database is not open");
		}
		var table = new DataTable();
		try
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = query;
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var row = new DataRow();
						for (int i = 0; i < reader.FieldCount; i++)
						{
							object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
							row[reader.GetName(i)] = value;
						}
						table.Rows.Add(row);
					}
				}
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			throw new SqliteException(e.Message, e);
		}
		return table;
	}
}
