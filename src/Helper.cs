/**
 * ヘルパーデータクラス
 */
using UnityEngine;
using Peldaria;

public class Helper {

    public enum RelationType : int
    {
        Friend = 0,
        Adventurer = 1,
        Supporter = 2
    }

    /// <summary>
    /// Wraps an existing person record; every read-only property below forwards to Person, so a
    /// null person makes them throw.
    /// </summary>
    public Helper(SimplePerson person, RelationType type)
    {
        Person = person;
        Type = type;
    }

    /// <summary>
    /// Builds a SimplePerson around the character, taking the level from its current job; the
    /// remaining arguments are the fixed values 1, empty strings and 0.
    /// </summary>
    public Helper(PersonCharacter person, RelationType type)
    {
        Person = new SimplePerson(
            1,
            string.Empty,
            person.CurrentJob.level,
            0,
            person,
            string.Empty);
        Type = type;
    }

	public int Id {
		get {
			return Person.id;
		}
	}

	public string Name {
		get {
			return Person.name;
		}
	}

	public int Level {
		get {
			return Person.level;
		}
	}

	public long LastLoginAt {
		get {
			return Person.last_login_at;
		}
	}

	public PersonCharacter Leader {
		get {
			return Person.leader;
		}
	}

	public string Comment { get {
			return Person.comment;
		}
	}

	/// <summary>
	/// Settable, so the wrapped person can be swapped later; every derived property reads it fresh.
	/// </summary>
	public SimplePerson Person { get; set; }
	public RelationType Type { get; private set; }
}
