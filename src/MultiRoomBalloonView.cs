/*
 * Displays a room's id and its offer comment in two labels; Initialize writes both values
 * directly.
 */
using Jalvezo.Common;
using SystemDebug = System.Diagnostics.Debug;
using UnityEngine;
using Jalvezo.Utils;
using Jalvezo.Extensions;

public class MultiRoomBalloonView : MonoBehaviour
{
    [SerializeField]
    UILabel roomId;

    [SerializeField]
    UILabel offerComment;

    public void Initialize(int roomId, string offerComment)
    {
        this.roomId.text = roomId.ToString();
        this.offerComment.text = offerComment;
    }

}
