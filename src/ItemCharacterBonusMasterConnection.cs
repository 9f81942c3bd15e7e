/*
 * Collects every bonus row for one item master id, materializing Load's result into a List with
 * ToList.
 */
using System.Linq;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// アイテムキャラクターボーナスマスターデータのコネクション
/// </summary>
public class ItemCharacterBonusMasterConnection:MasterConnection<ItemCharacterBonusMaster>
{
    public List<ItemCharacterBonusMaster> GetByItemMasterId(int id)
    {
        return Load(string.Concat("item_m_id", " = ", id)).ToList();
    }
}
