/*
 * Opens the SQLite database at the configured stub request path on construction and looks up
 * stored rows by request path. Dispose closes it.
 */
using System;
using UnityEngine;

public class StubRequestDbConnection : IDisposable
{
	protected SqliteDatabase db;

	// Flag: Has Dispose already been called?
	private bool disposed = false;

	public StubRequestDbConnection() : base()
	{
		string dbpath = APIConfig.StubRequestDbPath;

		this.db = new SqliteDatabase();

		if (!this.db.IsConnectionOpen)
		{
			this.db.Open(dbpath);
			Debug.Log("db opened!! " + this.db.IsConnectionOpen);
		}
	}

	public void Dispose()
	{
		// A second Dispose does nothing, because the flag is set after the first close.
		if (!this.disposed)
		{
			if (this.db != null)
			{
				this.db.Close();
				this.db = null;
			}
			this.disposed = true;
		}
	}

	private static string EscapeQuotes(string value)
	{
		return value == null ? null : value.Replace("\"", "\"\"");
	}

	public DataTable Select(string path)
	{
		// Returns every column of the rows whose path equals the argument, after EscapeQuotes has
		// doubled any double quotes.
		return this.db.ExecuteQuery(
			string.Format(
				"SELECT * FROM store_test_json WHERE path = \"{0}\"",
				EscapeQuotes(path)));
	}
}
