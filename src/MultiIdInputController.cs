using System;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// The popup where a room id is typed to join a multiplayer room: OK passes the typed digits to the
/// caller's submit action (which closes the popup with Close); an empty input is not passed on;
/// cancel runs the cancel action and closes.
/// </summary>
public class MultiIdInputController : MonoBehaviour
{
    private static readonly string PrefabPath = "Default/Prefabs/UI/Multi/MultiIdInputPopup";

    [SerializeField]
    private PwUIInput input;

    private Action<string> onSubmit;

    private Action onCancel;

    public static void Open(Action<string> onSubmit, Action onCancel)
    {
        CustomPopup.Open(PrefabPath, obj =>
        {
            var popup = obj.GetComponent<MultiIdInputController>();
            popup.onSubmit = onSubmit;
            popup.onCancel = onCancel;
        });
    }

    public static void Close()
    {
        CustomPopup.Close();
    }

    public void OnClickOk()
    {
        var roomCode = input.Value;
        if (string.IsNullOrEmpty(roomCode))
        {
            return;
        }
        foreach (var c in roomCode)
        {
            if (c < '0' || c > '9')
            {
                return;
            }
        }
        if (onSubmit != null)
        {
            onSubmit(roomCode);
        }
    }

    public void OnClickCancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }
        Close();
    }
}
