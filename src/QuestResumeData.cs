/*
 * Wraps a quest stage resume response by copying its start info, battle id, continue count and
 * session id, and by parsing the result JSON string into a QuestResultDetail. A null or empty
 * string gives a default QuestResultDetail.
 */
using Peldaria;

public class QuestResumeData
{
    public QuestResumeData(QuestStageResumeResponse response)
    {
        StageInfo = response.start_info;
        Wave = response.battle_id;
        ContinueCount = response.continue_count;
        ResultJsonString = response.result;
        SessionId = response.session_id;
        if (string.IsNullOrEmpty(ResultJsonString))
        {
            Result = new QuestResultDetail();
        }
        else
        {
            var deserialized = MiniJSON.Json.Deserialize(ResultJsonString);
            // If the JSON root is not an object, the `as` cast yields null, and that null is
            // passed to QuestResultDetail.
            var dic = deserialized as System.Collections.Generic.Dictionary<string, object>;
            Result = new QuestResultDetail(dic);
        }
    }

    public QuestStageStartInfo StageInfo { get; private set; }
    public int Wave { get; private set; }
    public int ContinueCount { get; private set; }
    public string ResultJsonString { get; private set; }
    public long SessionId { get; private set; }
    public QuestResultDetail Result { get; private set; }
}
