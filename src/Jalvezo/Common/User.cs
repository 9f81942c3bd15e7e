using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peldaria;

namespace Jalvezo.Common
{
	/// <summary>
	/// The signed-in person's data, as the last API responses gave it: the login and "me"
	/// responses refresh all of it (Refresh), other responses set the parts they return.
	/// </summary>
	public class User
	{
		/// <summary>
		/// The install's UUID: made once, kept in PlayerPrefs from the first Save (after the account
		/// is created).
		/// </summary>
		public class InstallUuid
		{
			private const string PrefKey = "Jalvezo.Common.User.Uuid";

			public InstallUuid()
			{
				Value = PlayerPrefs.GetString(PrefKey, string.Empty);
				if (string.IsNullOrEmpty(Value))
				{
					Value = Guid.NewGuid().ToString();
				}
			}

			public string Value { get; private set; }

			public void Save()
			{
				PlayerPrefs.SetString(PrefKey, Value);
				PlayerPrefs.Save();
			}
		}

		private static User instance;

		public static User Instance
		{
			get { return instance ?? (instance = new User()); }
		}

		private InstallUuid uuid;

		private User()
		{
			Parties = new List<PersonBattleParty>();
			Items = new List<PersonItem>();
			Accessories = new List<PersonAccessory>();
			Characters = new List<PersonCharacter>();
			SeenScenarioIds = new List<int>();
			DataLinkStatuses = new List<DataLink>();
			QuestStatusService = new QuestStatusService(new List<PersonQuestAreaDifficulty>());
			QuestStageBorders = new List<QuestStageBorder>();
			personInfo = new PrivatePerson { language = LanguageCode.ja };
			// A returning device knows its person (the title's id, the contact mail) from its stored key before the login.
			PersonId = Jackpot.Accounts.CommonKey.Exists() ? Jackpot.Accounts.CommonKey.Resolve().UserId : 0;
		}

		public int PersonId { get; set; }

		/// <summary>
		/// Setting it also sets the language the game's texts are given in.
		/// </summary>
		public PrivatePerson PersonInfo
		{
			get { return personInfo; }
			set
			{
				personInfo = value;
				Localizer.Language = Language;
			}
		}

		private PrivatePerson personInfo;

		public List<PersonBattleParty> Parties { get; set; }

		public List<PersonItem> Items { get; set; }

		public List<PersonAccessory> Accessories { get; set; }

		public List<PersonCharacter> Characters { get; set; }

		public List<int> SeenScenarioIds { get; private set; }

		public List<DataLink> DataLinkStatuses { get; private set; }

		public QuestStatusService QuestStatusService { get; private set; }

		/// <summary>
		/// The tutorial character's quest-stage rewards (see UpdateBorder).
		/// </summary>
		public List<QuestStageBorder> QuestStageBorders { get; private set; }

		/// <summary>
		/// The quest left unfinished, from the login response; null when there is none.
		/// </summary>
		public PersonQuestProgress Progress { get; set; }

		public InstallUuid Uuid
		{
			get { return uuid ?? (uuid = new InstallUuid()); }
		}

		public DeviceId DeviceId
		{
			get { return global::DeviceId.Instance; }
		}

		/// <summary>
		/// The person's language; Japanese before any person data arrived.
		/// </summary>
		public LanguageCode Language
		{
			get { return PersonInfo != null ? PersonInfo.language : LanguageCode.ja; }
		}

		/// <summary>
		/// The master data version of the client database on this machine.
		/// </summary>
		public int MasterVersion
		{
			get
			{
				using (var connection = new MasterDataVersionConnection())
				{
					return connection.GetMasterVersion();
				}
			}
		}

		/// <summary>
		/// Takes everything a login or "me" response carries; parts the response lacks are kept.
		/// </summary>
		public void Refresh(IUserResponse response)
		{
			var person = response.GetPerson();
			if (person != null)
			{
				PersonInfo = person;
				PersonId = person.id;
			}
			if (response.GetParties() != null)
			{
				Parties = response.GetParties();
			}
			if (response.GetItems() != null)
			{
				Items = response.GetItems();
			}
			if (response.GetAccessories() != null)
			{
				Accessories = response.GetAccessories();
			}
			if (response.GetCharacters() != null)
			{
				Characters = response.GetCharacters();
			}
			if (response.GetSeenScenarioIds() != null)
			{
				SeenScenarioIds = response.GetSeenScenarioIds();
			}
			if (response.GetDataLinks() != null)
			{
				DataLinkStatuses = response.GetDataLinks();
			}
			if (response.GetQuestStatus() != null)
			{
				QuestStatusService = new QuestStatusService(response.GetQuestStatus());
			}
			UpdateBorder();
		}

		/// <summary>
		/// Rebuilds the quest-stage rewards of the tutorial character the person chose (none before
		/// the choice), against the current quest status.
		/// </summary>
		public void UpdateBorder()
		{
			var tutorialCharacter = PersonInfo != null ? PersonInfo.TutorialBorderIncentiveMaster : null;
			QuestStageBorders = tutorialCharacter != null
				? QuestStageBorder.CreateBorders(tutorialCharacter, QuestStatusService)
				: new List<QuestStageBorder>();
		}
	}
}
