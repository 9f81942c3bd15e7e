/*
 * Maps each response type name to the relative path and URL scheme of its server endpoint, and
 * exposes two fixed strings beside that table. Get builds the table on its first call and stores
 * it in a static field. It then hands that same instance back on every later call, so all callers
 * share one table. Each entry is an ApiInfo that holds only a path and a scheme, so a caller must
 * add a host to form a full address.
 */
using System;
using System.Collections.Generic;

namespace Peldaria
{
	/// <summary>
	/// Holds only static members, so an instance gives access to nothing extra; callers use
	/// ApiDictionary.Get() and the two static fields directly.
	/// </summary>
	public class ApiDictionary
	{
		/// <summary>
		/// Null until the first Get call completes. After that it always refers to the same table,
		/// because nothing in this class assigns it again or clears it. Being static, one table
		/// serves the whole application domain.
		/// </summary>
		private static Dictionary<string, ApiInfo> dict;

		/// <summary>
		/// Assigned once when the type initializes and cannot be reassigned; nothing in this class
		/// reads it.
		/// </summary>
		public static readonly string Version = "v8";

		/// <summary>
		/// Like Version, a readonly static string fixed at type initialization that nothing in this
		/// class reads; Get does not depend on it.
		/// </summary>
		public static readonly string DbEncryptionKey = "<DB_ENCRYPTION_KEY>";

		/// <summary>
		/// Returns the shared lookup table; for example, Get()["Peldaria.ItemListResponse"] gives
		/// an ApiInfo with Path "/item/list" and Scheme "http". The indexer throws
		/// KeyNotFoundException for a type name with no entry, so callers that may pass an unlisted
		/// name should use TryGetValue. The returned object is the cached Dictionary itself, so any
		/// Add, Remove or overwrite by one caller changes what every later caller sees.
		/// </summary>
		public static Dictionary<string, ApiInfo> Get ()
		{
			// The collection initializer fills a temporary dictionary and assigns it to dict only
			// after every entry is added. If an Add throws, dict stays null and the next call
			// attempts the whole build again.
			if (dict != null) {
				// Fast path for every call after the first; no entries are rebuilt or checked.
				return dict;
			}

			// Keys are plain strings of the form "Peldaria.<Type>Response". Renaming a response class
			// breaks its lookup without any compiler error. A duplicate key here throws
			// ArgumentException on the first call. Data link and the Apple and Google purchase
			// routes use "https", while purchase/google_pre uses "http".
			dict = new Dictionary<string, ApiInfo> () {
	{"Peldaria.AccessoryCompositionResponse", new ApiInfo ("/accessory/composition", "http")}, 
	{"Peldaria.AccessoryListResponse", new ApiInfo ("/accessory/list", "http")}, 
	{"Peldaria.AccessorySellResponse", new ApiInfo ("/accessory/sell", "http")}, 
	{"Peldaria.AccountCreateResponse", new ApiInfo ("/account/create", "http")}, 
	{"Peldaria.AccountLoginResponse", new ApiInfo ("/account/login", "http")}, 
	{"Peldaria.AccountRefundResponse", new ApiInfo ("/account/refund", "http")}, 
	{"Peldaria.ValidateNameResponse", new ApiInfo ("/account/validate_name", "http")}, 
	{"Peldaria.CharacterAddExpByStoneResponse", new ApiInfo ("/character/add_exp_by_stone", "http")}, 
	{"Peldaria.CharacterDetailResponse", new ApiInfo ("/character/detail", "http")}, 
	{"Peldaria.CharacterEvolveResponse", new ApiInfo ("/character/evolve", "http")}, 
	{"Peldaria.CharacterJobTreeResponse", new ApiInfo ("/character/job_tree", "http")}, 
	{"Peldaria.CharacterListResponse", new ApiInfo ("/character/list", "http")}, 
	{"Peldaria.CharacterPowerupResponse", new ApiInfo ("/character/powerup", "http")}, 
	{"Peldaria.CharacterSetArousalSkillResponse", new ApiInfo ("/character/set_arousal_skill", "http")}, 
	{"Peldaria.ChatEnterResponse", new ApiInfo ("/chat/enter", "http")}, 
	{"Peldaria.ChatFixDirectChatResponse", new ApiInfo ("/chat/fix_direct_chat", "http")}, 
	{"Peldaria.ChatInitializeResponse", new ApiInfo ("/chat/initialize", "http")}, 
	{"Peldaria.CancelTransferResponse", new ApiInfo ("/data_link/cancel_transfer", "https")}, 
	{"Peldaria.LinkFacebookResponse", new ApiInfo ("/data_link/link_facebook", "https")}, 
	{"Peldaria.LinkGameCenterResponse", new ApiInfo ("/data_link/link_game_center", "https")}, 
	{"Peldaria.LinkGooglePlayResponse", new ApiInfo ("/data_link/link_google_play", "https")}, 
	{"Peldaria.LinkRennoToIDResponse", new ApiInfo ("/data_link/link_rennoto_id", "https")}, 
	{"Peldaria.DataLinkStatusResponse", new ApiInfo ("/data_link/link_status", "https")}, 
	{"Peldaria.AccountTransferResponse", new ApiInfo ("/data_link/transfer", "https")}, 
	{"Peldaria.UnlinkFacebookResponse", new ApiInfo ("/data_link/unlink_facebook", "https")}, 
	{"Peldaria.UnlinkGooglePlayResponse", new ApiInfo ("/data_link/unlink_google_play", "https")}, 
	{"Peldaria.UnlinkRennoToIDResponse", new ApiInfo ("/data_link/unlink_rennoto_id", "https")}, 
	{"Peldaria.AcceptFriendRequestResponse", new ApiInfo ("/friend/accept_friend_request", "http")}, 
	{"Peldaria.GetFriendListResponse", new ApiInfo ("/friend/get_friend_list", "http")}, 
	{"Peldaria.FriendRequestListFromMeResponse", new ApiInfo ("/friend/get_friend_request_list_from_me", "http")}, 
	{"Peldaria.FriendRequestListToMeResponse", new ApiInfo ("/friend/get_friend_request_list_to_me", "http")}, 
	{"Peldaria.RejectFriendRequestResponse", new ApiInfo ("/friend/reject_friend_request", "http")}, 
	{"Peldaria.RemoveFriendResponse", new ApiInfo ("/friend/remove_friend", "http")}, 
	{"Peldaria.SendCPAllFriendsResponse", new ApiInfo ("/friend/send_cp_all_friends", "http")}, 
	{"Peldaria.SendCPToFriendResponse", new ApiInfo ("/friend/send_cp_to_friend", "http")}, 
	{"Peldaria.SendFriendRequestResponse", new ApiInfo ("/friend/send_friend_request", "http")}, 
	{"Peldaria.WithdrawFriendRequestResponse", new ApiInfo ("/friend/withdraw_friend_request", "http")}, 
	{"Peldaria.GachaContentsResponse", new ApiInfo ("/gacha/contents", "http")}, 
	{"Peldaria.GachaViewHistoryResponse", new ApiInfo ("/gacha/history", "http")}, 
	{"Peldaria.GachaIndexResponse", new ApiInfo ("/gacha/index", "http")}, 
	{"Peldaria.GachaPlayAccessoryResponse", new ApiInfo ("/gacha/play_accessory", "http")}, 
	{"Peldaria.GachaPlayCharacterResponse", new ApiInfo ("/gacha/play_character", "http")}, 
	{"Peldaria.GachaPlayTicketCharacterResponse", new ApiInfo ("/gacha/play_ticket_character", "http")}, 
	{"Peldaria.TutorialGachaResponse", new ApiInfo ("/gacha/tutorial_gacha", "http")}, 
	{"Peldaria.InquirySendResponse", new ApiInfo ("/inquiry/send", "http")}, 
	{"Peldaria.InvitationCreateUrlResponse", new ApiInfo ("/invitation/create_url", "http")}, 
	{"Peldaria.InvitationUploadCodeResponse", new ApiInfo ("/invitation/upload_code", "http")}, 
	{"Peldaria.ItemExchangeResponse", new ApiInfo ("/item/exchange", "http")}, 
	{"Peldaria.ItemExchangeJobTreeResponse", new ApiInfo ("/item/exchange_job_tree", "http")}, 
	{"Peldaria.ItemExchangeListResponse", new ApiInfo ("/item/exchange_list", "http")}, 
	{"Peldaria.ItemListResponse", new ApiInfo ("/item/list", "http")}, 
	{"Peldaria.ItemSellResponse", new ApiInfo ("/item/sell", "http")}, 
	{"Peldaria.LoginBonusGetResponse", new ApiInfo ("/login_bonus/get", "http")}, 
	{"Peldaria.MailboxListResponse", new ApiInfo ("/mailbox/list", "http")}, 
	{"Peldaria.MailboxReadResponse", new ApiInfo ("/mailbox/read", "http")}, 
	{"Peldaria.MissionGetCardResponse", new ApiInfo ("/mission/get_card", "http")}, 
	{"Peldaria.MissionListResponse", new ApiInfo ("/mission/list", "http")}, 
	{"Peldaria.MissionOpenPanelResponse", new ApiInfo ("/mission/open_panel", "http")}, 
	{"Peldaria.MultiQuestOfferResponse", new ApiInfo ("/multiquest/offer", "http")}, 
	{"Peldaria.MultiQuestContinueResponse", new ApiInfo ("/multiquest/quest_continue", "http")}, 
	{"Peldaria.MultiQuestStageClearResponse", new ApiInfo ("/multiquest/stage_clear", "http")}, 
	{"Peldaria.MultiQuestStageFailedResponse", new ApiInfo ("/multiquest/stage_failed", "http")}, 
	{"Peldaria.MultiQuestStageStartResponse", new ApiInfo ("/multiquest/stage_start", "http")}, 
	{"Peldaria.MultiQuestUserInitResponse", new ApiInfo ("/multiquest/user_init", "http")}, 
	{"Peldaria.PartySetResponse", new ApiInfo ("/party/set", "http")}, 
	{"Peldaria.PartySetCurrentResponse", new ApiInfo ("/party/set_current", "http")}, 
	{"Peldaria.PartyUpdateCharacterResponse", new ApiInfo ("/party/update_character", "http")}, 
	{"Peldaria.PersonAnnounceResponse", new ApiInfo ("/person/announce", "http")}, 
	{"Peldaria.FacebookPersonsResponse", new ApiInfo ("/person/facebook_persons", "http")}, 
	{"Peldaria.PersonGetSettingResponse", new ApiInfo ("/person/get_setting", "http")}, 
	{"Peldaria.PersonMeResponse", new ApiInfo ("/person/me", "http")}, 
	{"Peldaria.PersonMyNotificationResponse", new ApiInfo ("/person/my_notification", "http")}, 
	{"Peldaria.PersonGetProfileResponse", new ApiInfo ("/person/profile", "http")}, 
	{"Peldaria.PersonRecoveryStaminaResponse", new ApiInfo ("/person/recovery_stamina", "http")}, 
	{"Peldaria.ReviewFootPrintResponse", new ApiInfo ("/person/review_footprint", "http")}, 
	{"Peldaria.PersonGetSimpleProfileResponse", new ApiInfo ("/person/simple_profile", "http")}, 
	{"Peldaria.PersonUpdateCommentResponse", new ApiInfo ("/person/update_comment", "http")}, 
	{"Peldaria.PersonUpdateProfileResponse", new ApiInfo ("/person/update_profile", "http")}, 
	{"Peldaria.PersonUpdateSettingResponse", new ApiInfo ("/person/update_setting", "http")}, 
	{"Peldaria.PresentListResponse", new ApiInfo ("/present/list", "http")}, 
	{"Peldaria.PresentOpenResponse", new ApiInfo ("/present/open", "http")}, 
	{"Peldaria.PurchaseAppleResponse", new ApiInfo ("/purchase/apple", "https")}, 
	{"Peldaria.PurchaseGoogleResponse", new ApiInfo ("/purchase/google", "https")}, 
	{"Peldaria.PurchaseGooglePreResponse", new ApiInfo ("/purchase/google_pre", "http")}, 
	{"Peldaria.PurchaseProductListResponse", new ApiInfo ("/purchase/product_list", "http")}, 
	{"Peldaria.PurchaseSetAdultResponse", new ApiInfo ("/purchase/set_adult", "http")}, 
	{"Peldaria.QuestAreaResponse", new ApiInfo ("/quest/area", "http")}, 
	{"Peldaria.QuestPartnerSearchResponse", new ApiInfo ("/quest/partner_search", "http")}, 
	{"Peldaria.QuestStageResumeResponse", new ApiInfo ("/quest/resume", "http")}, 
	{"Peldaria.QuestPostStorySeenResponse", new ApiInfo ("/quest/scenario_seen", "http")}, 
	{"Peldaria.QuestScenarioStageResponse", new ApiInfo ("/quest/scenario_stage", "http")}, 
	{"Peldaria.QuestSpecialAreaResponse", new ApiInfo ("/quest/special_area", "http")}, 
	{"Peldaria.QuestStageEndResponse", new ApiInfo ("/quest/stage_end", "http")}, 
	{"Peldaria.QuestStageFailedResponse", new ApiInfo ("/quest/stage_failed", "http")}, 
	{"Peldaria.QuestStageProgressResponse", new ApiInfo ("/quest/stage_progress", "http")}, 
	{"Peldaria.QuestStageRankingResponse", new ApiInfo ("/quest/stage_ranking", "http")}, 
	{"Peldaria.QuestStageStartResponse", new ApiInfo ("/quest/stage_start", "http")}, 
	{"Peldaria.QuestStageValidateResponse", new ApiInfo ("/quest/stage_validator", "http")}, 
	{"Peldaria.QuestStatusResponse", new ApiInfo ("/quest/status", "http")}, 
	{"Peldaria.QuestStageWorldRankingResponse", new ApiInfo ("/quest/world_ranking", "http")}, 
	{"Peldaria.ShopBuyResponse", new ApiInfo ("/shop/buy", "http")}, 
	{"Peldaria.ShopContentListResponse", new ApiInfo ("/shop/content_list", "http")}, 
	{"Peldaria.ShopHistoryResponse", new ApiInfo ("/shop/history", "http")}, 
	{"Peldaria.ShopStoneDetailResponse", new ApiInfo ("/shop/stone_detail", "http")}, 
	{"Peldaria.ShopStoneHistoryResponse", new ApiInfo ("/shop/stone_history", "http")}, 
	{"Peldaria.TestAddAccessoryResponse", new ApiInfo ("/test/add_accessory", "http")}, 
	{"Peldaria.TestAddCoinResponse", new ApiInfo ("/test/add_coin", "http")}, 
	{"Peldaria.TestAddItemResponse", new ApiInfo ("/test/add_item", "http")}, 
	{"Peldaria.TestAddStoneResponse", new ApiInfo ("/test/add_stone", "http")}, 
	{"Peldaria.TestGetPrivateLoginInfoResponse", new ApiInfo ("/test/get_private_login_info", "http")}, 
	{"Peldaria.TestSetVirtualTimerResponse", new ApiInfo ("/test/set_virtual_timer", "http")}, 
	{"Peldaria.TestUnlinkGameCenterResponse", new ApiInfo ("/test/unlink_game_center", "http")}, 
	{"Peldaria.GetMasterVersionResponse", new ApiInfo ("/tools/get_master_version", "http")}, 
	{"Peldaria.NgWordCheckerResponse", new ApiInfo ("/tools/ng_word_checker", "http")}, 
	{"Peldaria.StoreDebugConsoleResponse", new ApiInfo ("/tools/store_debug_console", "http")}, 
	{"Peldaria.ServerTimestampResponse", new ApiInfo ("/tools/timestamp", "http")}, 
	{"Peldaria.TutorialQuestResponse", new ApiInfo ("/tutorial/quest", "http")}
			};

			// Later calls return this same reference from the early exit above, so the first
			// caller and all later callers hold one object.
			return dict;
		}

		/// <summary>
		/// Immutable pair of an endpoint path and its scheme. The setters are private and only the
		/// constructor assigns them, so entries read from the shared table cannot be changed
		/// through these properties. Paths in the table start with "/" and carry no host or query,
		/// and schemes are bare words without "://". Outside code names this type
		/// ApiDictionary.ApiInfo.
		/// </summary>
		public class ApiInfo
		{
			/// <summary>
			/// Stores both arguments as given, with no check; null, empty or malformed values are
			/// accepted and surface only when a caller uses them.
			/// </summary>
			public ApiInfo (string path, string scheme)
			{
				Path = path;
				Scheme = scheme;
			}
			/// <summary>
			/// Relative endpoint path such as "/quest/stage_start". A path and its response name
			/// can differ: QuestStageValidateResponse maps to "/quest/stage_validator" and
			/// QuestPostStorySeenResponse to "/quest/scenario_seen". So the path cannot be derived
			/// from the type name.
			/// </summary>
			public string Path { get; private set; }
			/// <summary>
			/// Either "http" or "https" for every entry in the table. It is set per endpoint rather
			/// than per path prefix, so it must be read from the entry and not inferred from the
			/// path.
			/// </summary>
			public string Scheme { get; private set; }
		}
	}
}
