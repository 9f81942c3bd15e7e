/*
 * Holds the gacha list and a gender map keyed by model id, plus two bindable values, the active
 * gacha id and the active featured-character index, both starting at 0. ActiveGachaTopInfo returns
 * the first entry whose master id equals the active id, or null, and ActiveFeatureCharacters reads
 * the featured characters from that entry.
 */
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Peldaria;

public class SpecialCharacterGachaViewModel
{
    public SpecialCharacterGachaViewModel(List<GachaTopInfo> gachaTopInfoList, Dictionary<int, Gender> genderMap)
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
        get { return GachaTopInfoList.FirstOrDefault(i => i.master.id == ActiveGachaId.Value); }
    }

    public List<GachaCharacter> ActiveFeatureCharacters
    {
        get { return ActiveGachaTopInfo.master.feature.characters; }
    }
}
