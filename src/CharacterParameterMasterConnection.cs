/*
 * Looks up the parameter row for a character and job pair by filling a fixed condition template.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// キャラクターパラメータマスターデータのコネクション
/// </summary>
public class CharacterParameterMasterConnection:MasterConnection<CharacterParameterMaster>
{
    private const string Format = "character_m_id = {0} and job_m_id = {1}";

    public CharacterParameterMaster GetById(int charaMasterId, int jobId)
    {
        // GetById(4, 2) produces the condition character_m_id = 4 and job_m_id = 2.
        return Load(string.Format(Format, charaMasterId, jobId)).FirstOrDefault(master => true);
    }
}
