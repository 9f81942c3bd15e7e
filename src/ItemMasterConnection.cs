/*
 * Looks up item master rows by id. GetNameById reuses GetById and returns the Name of the row it
 * finds.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// アイテムマスターデータのコネクション
/// </summary>
public class ItemMasterConnection : MasterConnection<ItemMaster>
{
    public ItemMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true);
    }

    public string GetNameById(int id)
    {
        var item = this.GetById(id);
        return item.Name;
    }
}
