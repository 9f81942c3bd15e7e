/*
 * Opens a SqliteDatabase at the decrypted master file path or a given one, closes it on Dispose,
 * and reads rows through TMaster's LoadAll found by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class MasterConnection<TMaster> : IDisposable {
	protected SqliteDatabase db;
	private bool disposed = false;

	public MasterConnection() {
		db = new SqliteDatabase();
		var masterFilePath = Jalvezo.Common.ClientDbFileSystem.DecryptedFilePath;
		if (!db.IsConnectionOpen) {
			db.Open(masterFilePath);
		}
	}

	public MasterConnection(string masterFilePath) {
		db = new SqliteDatabase();
		if (!db.IsConnectionOpen) {
			db.Open(masterFilePath);
		}
	}

	public TMaster[] GetAll() {
		return Load().ToArray();
	}

	public void Dispose() {
		if (!disposed) {
			if (db != null) {
				db.Close();
				db = null;
			}
			disposed = true;
		}
	}

	protected IEnumerable<TMaster> Load(string whereClause = "") {
		var typedef = typeof(TMaster);
		MethodInfo method = typedef.GetMethod("LoadAll");
		// TMaster must declare a public static LoadAll taking the database and a string; without
		// it GetMethod returns null and Invoke throws.
		IEnumerable<TMaster> maser = (IEnumerable<TMaster>)method.Invoke(null, new object[] { db, whereClause });
		return maser;
	}
}
