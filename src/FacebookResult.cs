/*
 * Read-only carriers for Facebook profile data. FacebookResult pairs the signed-in user with the
 * friend list handed to a link result. FacebookUser holds one account's id, name and picture URL,
 * and Person is its only property settable after construction.
 */
using System.Collections.Generic;
using Peldaria;
public class FacebookResult
{
	public FacebookUser Me { get; private set; }
	public List<FacebookUser> Friends { get; private set; }
	public FacebookResult( FacebookUser me, List<FacebookUser> friends )
	{
		Me = me;
		Friends = friends;
	}
}


public class FacebookUser
{
	public override string ToString()
	{
		return string.Format ("[FacebookUser: Id={0}, Name={1}, PictureUrl={2}, Person={3}]", Id, Name, PictureUrl, Person);
	}
	public FacebookUser( string id, string name, string pictureUrl, FacebookPerson person = null )
	{
		Id = id;
		Name = name;
		PictureUrl = pictureUrl;
		Person = person;
	}

	public string Id { get; private set; }
	public string Name { get; private set; }
	public string PictureUrl { get; private set; }
	public FacebookPerson Person { get; set; }
}
