/*
 * Holds the gacha list, a gender lookup and two bindable values for the active gacha id and
 * featured character index; the active gacha is found by master id on every read.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jackpot;

public class GachaViewModel
{
    public GachaViewModel(List<GachaTopInfo> gachaTopInfoList, Dictionary<int, Gender> genderMap)
    {
        GachaTopInfoList = gachaTopInfoList;
        GenderMap = genderMap;
        ActiveGachaId = new BindableObject<int>(0);
        ActiveFeatureCharacterIndex = new BindableObject<int>(0);
    }

    public List<GachaTopInfo> GachaTopInfoList { get; private set; }

    public Dictionary<int, Gender> GenderMap { get; private set; }

    public BindableObject<int> ActiveGachaId { get; private set; }

    public BindableObject<int> ActiveFeatureCharacterIndex { get; private set; }

    public GachaTopInfo ActiveGachaTopInfo
    {
        // Returns null when no gacha has the active id, e.g. the initial id 0 when no master id is
        // 0.
        get { return GachaTopInfoList.FirstOrDefault(i => i.master.id == ActiveGachaId.Value); }
    }

    public List<GachaCharacter> ActiveFeatureCharacters
    {
        // Dereferences ActiveGachaTopInfo, so it needs ActiveGachaId to match a gacha in the list.
        get { return ActiveGachaTopInfo.master.feature.characters; }
    }
}
