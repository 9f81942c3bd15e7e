/*
 * Forwards title-screen clicks to the TitleCommand given in Init, so Init must run before any
 * click handler.
 */
using UnityEngine;

public class TitleView : MonoBehaviour {

    TitleCommand command;

    public void Init(TitleCommand command) {
        this.command = command;
    }

    public void OnClickScreen() {

        command.GotoDownload();
    }

    public void OnClickDataLinkage() {
        command.OpenDataLinkagePopup();
    }

    public void OnClickContactUs() {
        command.OpenContactUs();
    }

    public void OnClickDebug() {
    }

    public void OnClickAccountJack() {
    }

}
