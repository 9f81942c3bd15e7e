/*
 * Returns the json field of the first enemy model row whose id equals the given integer.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// 敵モデルマスターデータのコネクション
/// </summary>
public class EnemyModelManageMasterConnection:MasterConnection<EnemyModelManageMaster>
{
    public string GetJson(int id)
    {
        return Load("id" + " = " + id).FirstOrDefault(master => true).json;
    }
}
