using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;

public class SoundBankEventMasterConnection : MasterConnection<SoundBankEventMaster>
{
    public SoundBankEventMasterConnection() : base()
    {
    }

    public SoundBankEventMaster GetByEventName(string eventName)
    {
        // Takes the first row matching the event name, or null when none matches; the name is
        // concatenated into the condition as a quoted string.
        return this.Load("event_name = '" + eventName + "'").FirstOrDefault(master => true);
    }

    public string GetBankNameByEventName(string eventName)
    {
        SoundBankEventMaster target = this.GetByEventName(eventName);
        // No null check: an event name with no row throws here.
        return target.bank_path;
    }

    /// <summary>
    /// SEのイベント名-バンク名のDictionaryを生成
    /// </summary>
    /// <returns>The master dictionary.</returns>
    public System.Collections.Generic.Dictionary<string, SoundBankEventMaster> CreateSoundBankEventDict()
    {
        Dictionary<string, SoundBankEventMaster> dict = new Dictionary<string, SoundBankEventMaster>();

        var masterList = GetAll();
        foreach (var item in masterList)
        {
            // Dictionary.Add throws on a repeated name, so names must be unique across the table.
            dict.Add(item.name, item);
        }

        return dict;
    }
}
