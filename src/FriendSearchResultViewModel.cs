/*
 * Holds the search result as a bindable value that the scene controller binds to the view's update
 * handler.
 */
using Jackpot;

public class FriendSearchResultViewModel {
	public BindableObject<FriendSearchResultSceneController.FriendSearchResultSceneParam> PersonData;

	public FriendSearchResultViewModel(){
		PersonData = new BindableObject<FriendSearchResultSceneController.FriendSearchResultSceneParam>();
	}
}
