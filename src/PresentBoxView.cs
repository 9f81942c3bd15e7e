/*
 * Forwards UI button and item events to the command given in Init; any call before Init reaches a
 * null command.
 */
using UnityEngine;
using Jackpot;
using MiniJSON;

public class PresentBoxView : MonoBehaviour
{
    private PresentBoxCommand command;

    public void Init(PresentBoxCommand command)
    {
        this.command = command;
    }

    public void OnOpenAll()
    {
        command.OpenAll();
    }

    public void OnOpen(PresentItemInfo info)
    {
        command.OpenSingle(info);
    }

    public void OnClickBack()
    {
        command.CloseScene();
    }

    private void Awake()
    {
        this.enabled = true;
    }
}
