/*
 * Turns a requested gacha target into a scene name, fetches the gacha list, and loads that gacha
 * scene with the list as its parameter. CreateParam builds the SelectGachaParam that
 * SceneLoadEvent later reads, and the string overload picks the target by enum name. If the
 * special character scene is asked for but the response holds no gacha of type special_character,
 * the character gacha scene loads instead.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Peldaria;

public class GachaSelectSceneController : BaseSceneController
{
    public static void SceneLoadEvent(BaseParams args)
    {
        // args must be a SelectGachaParam, because param is read inside the response callback.
        var param = args as SelectGachaParam;
        ApiRequest.Call<GachaIndexResponse>(
            null,
            response =>
            {
                var res = new GachaIndexResponse(response);
                var gachaTopInfoListParam = CreateGachaTopInfoParam(res.gacha);

                // Only the special character target is checked against the response; e.g. a
                // Special target with no special_character gacha in the list falls back to
                // SceneName.CharacterGacha.
                if (param.targetGachaSceneName == SceneName.SpecialCharacterGacha)
                {
                    if (res.gacha.Exists(g => g.master.gacha_type == GachaType.special_character))
                    {
                        SceneManager.ForceLoadWithMenuSet(param.targetGachaSceneName, gachaTopInfoListParam);
                    }
                    else
                    {
                        SceneManager.ForceLoadWithMenuSet(SceneName.CharacterGacha, gachaTopInfoListParam);
                    }
                }
                else
                {
                    SceneManager.ForceLoadWithMenuSet(param.targetGachaSceneName, gachaTopInfoListParam);
                }
            },
            null,
            false);
    }

    public static SelectGachaParam CreateParam(Target target)
    {
        return new SelectGachaParam(target);
    }

    public static SelectGachaParam CreateParam(string target)
    {
        Target t;
        try
        {
            // Enum.Parse accepts an enum name or a numeric string; a null, empty or unknown name
            // throws and ends in the catch.
            t = (Target)Enum.Parse(typeof(Target), target);
        }
        catch (Exception)
        {
            var logger = Logger.Get<GachaSelectSceneController>();
            logger.Error("Target Gacha Scene Type Not Exist. Check WebView Link Parameter.");
            // Default maps to the special character scene in the SelectGachaParam constructor.
            return new SelectGachaParam(Target.Default);
        }

        return new SelectGachaParam(t);
    }

    public static GachaTopInfoParam CreateGachaTopInfoParam(List<GachaTopInfo> list)
    {
        return new GachaTopInfoParam(list);
    }

    public enum Target
    {
        Default,
        Character,
        Accessory,
        Special,
    }

    public class SelectGachaParam : BaseParams
    {
        public SelectGachaParam(Target target)
        {
            // Default and any undefined value share the special character scene with Special; e.g.
            // (Target)7, parsed from "7", also ends in the default branch.
            switch (target)
            {
                case Target.Character:
                    targetGachaSceneName = SceneName.CharacterGacha;
                    break;
                case Target.Accessory:
                    targetGachaSceneName = SceneName.AccessoryGacha;
                    break;
                case Target.Special:
                    targetGachaSceneName = SceneName.SpecialCharacterGacha;
                    break;
                default:
                    targetGachaSceneName = SceneName.SpecialCharacterGacha;
                    break;
            }
        }

        public string targetGachaSceneName { get; private set; }
    }

    public class GachaTopInfoParam : BaseParams
    {
        public GachaTopInfoParam(List<GachaTopInfo> gachaList)
        {
            GachaList = gachaList;
        }

        public List<GachaTopInfo> GachaList { get; private set; }
    }
}
