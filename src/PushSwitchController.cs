/*
 * Drives a two-state on/off switch: SetStatus shows the ON or OFF sprite and brightens the label
 * of that side while dimming the other, and SetEnable turns input on or off. A click, or a mostly
 * horizontal drag measured from DragOver to DragEnd, calls Switch, which runs the OnChange
 * delegates and plays a sound. Switch does not change switchStatus itself, so the display flips
 * only when a listener calls SetStatus.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Common;

public class PushSwitchController : MonoBehaviour
{
    /// <summary>
    /// 入力用コンポーネント
    /// </summary>
    [SerializeField]
    [ObjectLabel("入力制御コンポーネント", typeof(ButtonAction))]
    ButtonAction button;
    /// <summary>
    /// ON状態での表示
    /// </summary>
    [SerializeField]
    [ObjectLabel("ON状態での表示", typeof(UISprite))]
    UISprite onImage;
    /// <summary>
    /// OFF状態での表示
    /// </summary>
    [SerializeField]
    [ObjectLabel("OFF状態での表示", typeof(UISprite))]
    UISprite offImage;

    /// <summary>
    /// ON状態での表示テキスト
    /// </summary>
    [SerializeField]
    [ObjectLabel("ONを示すラベル", typeof(UILabel))]
    UILabel onLabel;
    /// <summary>
    /// OFF状態での表示テキスト
    /// </summary>
    [SerializeField]
    [ObjectLabel("OFFを示すラベル", typeof(UILabel))]
    UILabel offLabel;

    /// <summary>
    /// On/Off時のイベント
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> OnChange;

    /// <summary>
    /// ドラッグ時のマウス位置保管用
    /// </summary>
    private Vector3 onDragOverPosition;

    /// <summary>
    /// スイッチのステータス保管用
    /// </summary>
    private bool switchStatus = true;

    /// <summary>
    /// 非選択側のラベル色
    /// </summary>
    private static readonly Color DisableColer = new Color(ButtonAction.DisableColorRate, ButtonAction.DisableColorRate, ButtonAction.DisableColorRate);

    /// <summary>
    /// ステータスを変更した時に表示を更新する
    /// </summary>
    /// <param name="status"></param>
    public void SetStatus(bool status)
    {
        // ステータス更新
        this.switchStatus = status;
        this.onImage.gameObject.SetActive(this.switchStatus);
        this.offImage.gameObject.SetActive(!this.switchStatus);
        // The label of the selected side is white and the other uses DisableColer, whose three
        // channels all equal ButtonAction.DisableColorRate.
        this.onLabel.color = switchStatus ? Color.white : DisableColer;
        this.offLabel.color = switchStatus ? DisableColer : Color.white;
    }
    /// <summary>
    /// 入力状態をセット
    /// </summary>
    public void SetEnable(bool isEnable)
    {
        this.button.Enabled = isEnable;
        // Label colors are refreshed only when input is enabled; disabling leaves them as they
        // were.
        if(isEnable)
        {
            this.onLabel.color = switchStatus ? Color.white : DisableColer;
            this.offLabel.color = switchStatus ? DisableColer : Color.white;
        }
    }

    /// <summary>
    /// ボタンクリック時
    /// </summary>
    public void Click()
    {
        Switch();
    }
    /// <summary>
    /// ドラッグ時に位置情報の保管
    /// </summary>
    public void DragOver()
    {
        onDragOverPosition = Input.mousePosition;
    }
    /// <summary>
    /// ドラッグ終了時の挙動
    /// </summary>
    public void DragEnd()
    {
        Vector3 MousePosition = Input.mousePosition;
        // distance is start minus end, so a positive x means the pointer moved left; for example
        // DragOver at (100, 50) and release at (40, 60) give (60, -10), and since 60 exceeds 10
        // the move counts as horizontal and switches only if the switch is ON.
        Vector3 distance = onDragOverPosition - MousePosition;
        if(Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            if (distance.x > 0 && this.switchStatus)
            {
                Switch();
            }
            else if (distance.x <= 0 && !this.switchStatus)
            {
                // A rightward move, or one with zero horizontal change, switches only when the
                // switch is OFF.
                Switch();
            }
        }

        // After this reset, a DragEnd with no DragOver before it measures the drag from the
        // origin.
        onDragOverPosition = Vector3.zero;
    }
    /// <summary>
    /// スイッチの切り替え
    /// </summary>
    private void Switch()
    {
        // The sound plays only when OnChange is non-null, together with the delegates.
        if(OnChange != null)
        {
            EventDelegate.Execute(OnChange);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
        }
    }
}
