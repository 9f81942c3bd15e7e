/*
 * Shared helpers for the Facebook friends screens: a single-OK message popup, the request
 * parameters listing every Facebook friend id, and matching of the server's persons with the local
 * Facebook friends. Both friend methods return null when FacebookManager has no friend list, and
 * FacebookListView treats a null list as not linked.
 */
using System.Collections.Generic;
using Peldaria;
using Jackpot;
using MiniJSON;
public static class FacebookListUtil
{
    public static void OpenPopupMessage(string key)
    {
        CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
            Localizer.Translate(key), 
            new PopupButton(Jalvezo.Common.DictionaryKeys.Common.Ok, () =>
            {
                CustomStackPopupManager.Instance.CloseAll();
            }));
    }

    /// <summary>
    /// フェイスブックIDを使用したユーザ情報取得リクエストを作成します。
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, object> CreateFacebookPersonsParam()
    {
        // Returns null instead of a parameter dictionary when no Facebook friends have been
        // loaded.
        if (FacebookManager.Instance.Friends == null)
        {
            return null;
        }

        var param = new System.Collections.Generic.Dictionary<string, object>();

        var friendIds = new List<string>();
        FacebookManager.Instance.Friends.ForEach((FacebookUser friend) =>{
            friendIds.Add(friend.Id);
        });

        // The ids are sent as a single JSON array string under facebook_ids, not as a list object;
        // for example, two friends give a string holding a two-element array.
        var strFacebookIdArray = Json.Serialize(friendIds);

        param.Add("facebook_ids", strFacebookIdArray);

        var logger = Logger.Get("FacebookListUtil");

        logger.Debug("<GetSimplePersons>");
        logger.Debug("requestJson: " + strFacebookIdArray);

        return param;
    }

    /// <summary>
    /// Builds the display list by pairing each returned person with the local Facebook friend whose
    /// Id equals the person's sns_id, keeping the Facebook name and picture URL along with the game
    /// person.
    /// </summary>
    public static List<FacebookUser> CreateLinkedFriends(FacebookPersonsResponse personsResponse)
    {
        if (FacebookManager.Instance.Friends == null)
        {
            return null;
        }

        var personList = personsResponse.persons;

        var linkedFriendList = new List<FacebookUser>();
        foreach (var person in personList)
        {
            // Keeps only the first entry for each person id; this is a linear search, so the loop
            // costs time quadratic in the number of persons.
            if (linkedFriendList.Find(x => x.Person.person_info.id == person.person_info.id) != null)
            {
                continue;// 配信されるデータに重複が存在するためスキップ
            }

            var friend = FacebookManager.Instance.Friends.Find(x => x.Id == person.sns_id);
            // Persons whose sns_id matches none of the local Facebook friends are left out.
            if (friend == null) continue;

            var facebookUser = new FacebookUser(friend.Id, friend.Name, friend.PictureUrl, person);
            linkedFriendList.Add(facebookUser);
        }

        return linkedFriendList;
    }

}
