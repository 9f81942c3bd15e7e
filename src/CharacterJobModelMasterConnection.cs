/*
 * Finds the first character job model row whose character_m_id and job_m_id both equal the given
 * integers, or the default when none match.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// キャラクタージョブモデルマスターデータのコネクション
/// </summary>
public class CharacterJobModelMasterConnection:MasterConnection<CharacterJobModelMaster>
{
    public CharacterJobModelMaster GetByIds(int characterMasterId, int jobMasterId)
    {
        return Load("character_m_id" + " = " + characterMasterId + " and " + "job_m_id" + " = " + jobMasterId).FirstOrDefault(master => true);
    }
}
