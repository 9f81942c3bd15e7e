/*
 * Takes a snapshot of one Photon player for the room UI. The constructor reads the Photon id, name
 * and master-client flag from the player, and the person info and two characters from its parsed
 * custom properties. Only IsReady can change afterwards.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Extensions;
using System.Collections.Generic;

public class MultiRoomPlayer
{
    private PhotonPlayer photonPlayer;
    private PhotonPlayerProperty property;

    public MultiRoomPlayer(PhotonPlayer player, bool isReady, string chatMessage = null)
    {
        photonPlayer = player;
        property = photonPlayer.CreatePlayerProperty();

        PhotonId = player.ID;
        PersonId = property.PersonInfo.Id;
        Name = player.name;
        Level = property.PersonInfo.Level;
        // A non-null chat message replaces the profile comment; callers turn empty chat text into
        // null, so the profile comment shows again.
        Comment = chatMessage ?? property.PersonInfo.Comment;
        IsRoomOwner = player.isMasterClient;
        Chara1 = property.Character1;
        Chara2 = property.Character2;
        IsReady = isReady;
    }

    /// <summary>
    /// プレイヤーのPhotonカスタムプロパティデータを取得
    /// </summary>
    public IEnumerator<MultiCharacter> GetCharacterEnumerator()
    {
        // Reads from the property object parsed at construction, so later property changes are not
        // seen here.
        return property.GetCharacterEnumerator();
    }

    #region Property

    public int PhotonId { get; private set; }

    public int PersonId { get; private set; }

    public string Name { get; private set; }

    public int Level { get; private set; }

    public string Comment { get; private set; }

    public bool IsRoomOwner { get; private set; }

    public MultiCharacter Chara1 { get; private set; }

    public MultiCharacter Chara2 { get; private set; }

    public bool IsReady { get; set; }

    #endregion
}
