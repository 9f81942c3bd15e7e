/*
 * Fills a grid with four room player rows, one per player slot, giving each its slot index, the
 * player's own id and the room view model, then lays out the grid once.
 */
using UnityEngine;

public class MultiPersonListView : MonoBehaviour
{
    [SerializeField]
    UIGrid grid;

    public void Initialize(int myselfPersonId, MultiRoomViewModel roomVM)
    {
        SpawnRows(myselfPersonId, roomVM);
    }

    void SpawnRows(int myselfPersonId, MultiRoomViewModel roomVM)
    {
        const int playerMaximum = 4;

        for (int i = 0; i < playerMaximum; i++) {
            var row = RoomPlayerRowView.Spawn();
            row.Initialize(i, myselfPersonId, roomVM);
            Jalvezo.Utils.Unity.AddChild(grid.gameObject, row.gameObject);
        }

        grid.Reposition();
    }
}
