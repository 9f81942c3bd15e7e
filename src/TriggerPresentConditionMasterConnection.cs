/*
 * Looks up trigger present condition rows for one area and difficulty.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class TriggerPresentConditionMasterConnection : MasterConnection<TriggerPresentConditionMaster>
{
    private const string QueryFormatGeo = "area_id = {0} and difficulty = {1}";

    public TriggerPresentConditionMasterConnection() : base()
    {
    }

    /// <summary>
    /// エリアIDと難易度から該当レコード配列ゲット 
    /// </summary>
    /// <returns>配列</returns>
    /// <param name="areaId">エリアID</param>
    /// <param name="difficulty">難易度</param>
    public List<TriggerPresentConditionMaster> GetByAreaAndDifficulty(int areaId, DifficultyCode difficulty)
    {
        // Difficulty is written as its integer value, so area 12 with a difficulty of value 2
        // gives area_id = 12 and difficulty = 2. ToList reads all rows before returning.
        string query = string.Format(QueryFormatGeo, areaId, (int)difficulty);
        return Load(query).ToList();
    }
}
