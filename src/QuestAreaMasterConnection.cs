/*
 * Reads QuestAreaMaster rows by id or by special area kind.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class QuestAreaMasterConnection : MasterConnection<QuestAreaMaster> {
	/// <summary>
	/// IDでエリアテーブルデータ取得。
	/// </summary>
	public QuestAreaMaster GetByAreaId(int areaId)
	{
		// The id goes into the condition wrapped in double quotes; kind below is compared as the
		// enum's number.
		return Load("id = " + "\"" + areaId + "\"").FirstOrDefault(_ => true);
	}
	/// <summary>
	/// 種類でエリアデータ取得。
	/// </summary>
	public IEnumerable<QuestAreaMaster> GetByKind(SpecialAreaKind kind)
	{
		return Load("kind = "+(int)kind);
	}
}
