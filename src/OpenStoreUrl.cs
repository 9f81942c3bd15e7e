/*
 * Opens the Google Play page of a fixed app id, putting the enum member's name into the referrer
 * as utm_source.
 */
using UnityEngine;

public class OpenStoreUrl
{
    public enum InduePoint
    {
        appmeetingfriend,
        apparealimit,
    }

    private static string baseStoreURL = "https://play.google.com/store/apps/details?id=com.rennoto.puzlan&referrer=utm_source%3D{0}";

    public static void Open(InduePoint point)
    {
        // The enum is formatted by name, so apparealimit gives
        // "...referrer=utm_source%3Dapparealimit".
        Application.OpenURL(string.Format(baseStoreURL, point));
    }
}
