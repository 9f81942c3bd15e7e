/*
 * Fades a title label in and out in stages. FadeIn stores the text and fades in the background,
 * and Update shows and fades in the text only once the background is fully opaque. FadeOut fades
 * both together, and Update deactivates the text and this object once both reach zero alpha.
 * IsFadeExec stays true from either call until its stage finishes.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;
using Utage;

public class TitleLabelManager : MonoBehaviour
{
    #region Members
    /// <summary>
    /// 遷移演出中か否かを判別するフラグ
    /// </summary>
    public bool IsFadeExec { get; private set; }
    #endregion  Members

    #region Constant
    const float FadeInTimeBg = 0.7f;
    const float FadeInTimeText = 1.2f;
    const float FadeOutTime = 0.8f;
    #endregion Constant

    #region Unity Callbacks

    [SerializeField]
    Node2D bg;

    [SerializeField]
    TextArea2D text;

    /// <summary>
    /// Held until the background has finished fading in, when Update writes it to the text area.
    /// </summary>
    string textData;

    bool isFadeIn = true;

    #endregion  Unity Callbacks

    /// <summary>
    /// コンポーネントを表示する。
    /// </summary>
    /// <param name="text">子カテゴリーに設定するテキスト</param>
    public void FadeIn(string text)
    {
        isFadeIn = true;

        IsFadeExec = true;

        textData = text;

        bg.FadeIn(FadeInTimeBg);
    }


    /// <summary>
    /// コンポーネントを非表示にする。
    /// </summary>
    public void FadeOut()
    {
        isFadeIn = false;

        IsFadeExec = true;

        bg.FadeOut(FadeOutTime, false);

        text.FadeOut(FadeOutTime, false);
    }

    void Update()
    {
        if (!IsFadeExec)
        {
            return;
        }

        if (isFadeIn)
        {
            // The text area's active state marks the stage: inactive means the background is still
            // fading in. If the text is already active when FadeIn is called, only the text alpha
            // check runs.
            if(!text.gameObject.activeSelf)
            {
                if(bg.LocalAlpha>= 1f)
                {
                    text.gameObject.SetActive(true);

                    text.text = textData;

                    text.FadeIn(FadeInTimeText);
                }
            }
            else
            {
                if (text.LocalAlpha >= 1f)
                {
                    IsFadeExec = false;
                }
            }
        }
        else
        {
            if(text.LocalAlpha <= 0f
               && bg.LocalAlpha <= 0f)
            {
                text.gameObject.SetActive(false);

                gameObject.SetActive(false);

                IsFadeExec = false;
            }
        }
    }
}
