/*
 * Renders a damage number with up to six digit sprites. SetDamage blanks every slot, picks the set
 * of slots that matches the number's digit count, and writes one digit sprite name into each slot.
 */
using System.Collections.Generic;

using UnityEngine;

public class QuestUIDamageEffect : MonoBehaviour
{
    [SerializeField]
    private UISprite Digit1;
    [SerializeField]
    private UISprite Digit2;
    [SerializeField]
    private UISprite Digit3;
    [SerializeField]
    private UISprite Digit4;
    [SerializeField]
    private UISprite Digit5;
    [SerializeField]
    private UISprite Digit6;

    /// <summary>
    /// Rebuilt on every SetDamage call; index n holds the slots used for a number with n + 1
    /// digits.
    /// </summary>
    private List<List<UISprite>> renderSpritePattern;

    /// <summary>
    /// ダメージ設定
    /// </summary>
    /// <param name="damage"></param>
    public void SetDamage(int damage)
    {
        // Blanking all six slots first ensures that slots a shorter number does not use stay
        // empty.
        InitRenderSpritesPattern();

        var digitCount = 0;
        var loopCount = 1;
        var dummyDamage = damage;
        // Counts decimal digits by dividing until the value reaches zero. The value 0 counts as
        // one digit, and 345 goes to 34, 3 and then 0, giving 3.
        while (digitCount == 0)
        {
            dummyDamage /= 10;
            if (dummyDamage == 0)
            {
                digitCount = loopCount;
            }
            loopCount++;
        }

        var renderSprites = renderSpritePattern[digitCount - 1];
        dummyDamage = damage;
        for(int i = 0; i < renderSprites.Count; i++)
        {
            // The first slot in the list receives the ones digit and later slots receive higher
            // digits, so 345 writes 5 to Digit2, 4 to Digit3 and 3 to Digit4.
            var nextDigitValue = dummyDamage % 10;
            dummyDamage /= 10;
            renderSprites[i].spriteName = NumToSpriteName(nextDigitValue);
        }
    }

    /// <summary>
    /// 数値画像を取得する
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    private string NumToSpriteName(int num)
    {
        string number;
        switch (num)
        {
            case 1:
                number = "que_txt_num_1";
                break;
            case 2:
                number = "que_txt_num_2";
                break;
            case 3:
                number = "que_txt_num_3";
                break;
            case 4:
                number = "que_txt_num_4";
                break;
            case 5:
                number = "que_txt_num_5";
                break;
            case 6:
                number = "que_txt_num_6";
                break;
            case 7:
                number = "que_txt_num_7";
                break;
            case 8:
                number = "que_txt_num_8";
                break;
            case 9:
                number = "que_txt_num_9";
                break;
            case 0:
                number = "que_txt_num_0";
                break;
            default:
                // A value outside 0–9 yields a null sprite name.
                number = null;
                break;
        }
        return number;
    }

    /// <summary>
    /// 描画パターンの初期化
    /// </summary>
    private void InitRenderSpritesPattern()
    {
        Digit1.spriteName = null;
        Digit2.spriteName = null;
        Digit3.spriteName = null;
        Digit4.spriteName = null;
        Digit5.spriteName = null;
        Digit6.spriteName = null;

        // A single digit uses only Digit3, lengths two to five grow rightward from Digit2, and
        // Digit1 is used only for six-digit numbers.
        renderSpritePattern = new List<List<UISprite>>
        {
            new List<UISprite>{Digit3},
            new List<UISprite>{Digit2, Digit3},
            new List<UISprite>{Digit2, Digit3, Digit4},
            new List<UISprite>{Digit2, Digit3, Digit4, Digit5},
            new List<UISprite>{Digit2, Digit3, Digit4, Digit5, Digit6},
            new List<UISprite>{Digit1, Digit2, Digit3, Digit4, Digit5, Digit6}
        };          
    }

    void Start() { }

    void Update() { }
}
