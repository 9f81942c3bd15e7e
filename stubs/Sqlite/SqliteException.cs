// Stand-in for the Unity SQLite wrapper's error: thrown when a database cannot be opened or a statement fails.
using System;

public class SqliteException : Exception
{
	public SqliteException(string message) : base(message)
	{
	}

	public SqliteException(string message, Exception inner) : base(message, inner)
	{
	}
}
