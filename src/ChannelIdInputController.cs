/// <summary>
/// Shows a channel-ID entry popup from a prefab and keeps the popup's BaseIdInputController in a
/// static field while it is open. Open starts the field empty, enables the back button, and wires
/// the caller's submit handler plus a back handler that closes the popup and disables the button
/// again. The popup's close callback runs the optional onClose and clears the field, so Close does
/// nothing before the load callback has run or after the popup has closed.
/// </summary>
public class ChannelIdInputController : BaseIdInputController
{
    private static readonly string PrefabPath = "Default/Prefabs/UI/Chat/ChannelIdInput";

    private static BaseIdInputController idInput;

    /// <summary>画面を開く </summary>
    public static void Open(System.Action<string> onSubmit, System.Action onClose = null)
    {
        CustomPopup.Open(ChannelIdInputController.PrefabPath, null, (myPageInfo) =>
        {
            // 初期化
            ChannelIdInputController.idInput = myPageInfo.GetComponent<BaseIdInputController>();
            ChannelIdInputController.idInput.Initialize(string.Empty);
            ChannelIdInputController.idInput.EnableBackButton(true);
            // ボタンイベント登録
            ChannelIdInputController.idInput.SetOnSubmitEvent(onSubmit);
            ChannelIdInputController.idInput.SetOnBackEvent(() =>
            {
                CustomPopup.Close();
                ChannelIdInputController.idInput.EnableBackButton(false);
            });
        }, () =>
        {
            if (onClose != null)
            {
                onClose();
            }
            idInput = null;
        });
    }

    /// <summary>画面を閉じる </summary>
    public static void Close()
    {
        if (ChannelIdInputController.idInput != null)
        {
            CustomPopup.Close();
            ChannelIdInputController.idInput.EnableBackButton(false);
        }
    }
}
