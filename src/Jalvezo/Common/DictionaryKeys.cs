/*
 * Holds the string keys for localized wording, grouped into public nested classes by screen or
 * feature area, so callers write a qualified name such as DictionaryKeys.Accessory.Sort instead of
 * a raw literal. Each value is an upper snake case key, usually the area's prefix followed by the
 * member name in the same style, though a number of values depart from their member's spelling.
 * There are no methods, and apart from the two dictionaries in QuestPrior every member is a
 * string. Those dictionaries turn a difficulty code or a quest mission code into a key. Most keys
 * are static readonly fields set during type initialization; three fields in Common are const and
 * are copied into calling code at compile time.
 */
using System;
using System.Collections.Generic;

using Peldaria;
using Fuse;

namespace Jalvezo.Common
{
    /// <summary>
    /// Lexicon sheetのKeyの集合を表したクラス
    /// </summary>
    public class DictionaryKeys
    {
        #region nested classes

        /// <summary>
        /// Keys for accessory screens: equipping, composition, selling, sorting, refining and
        /// removal. Each value is ACCESSORY_ followed by the member name in upper snake case, so a
        /// name that itself starts with Accessory gives a doubled word. For example,
        /// AccessoryCompoShop becomes ACCESSORY_ACCESSORY_COMPO_SHOP. New keys that follow the same
        /// rule can be found from either side, sheet or code.
        /// </summary>
        public class Accessory
        {
            /// <summary>
            /// The member name spells Accesory with one s, while the key spells ACCESSORY in full
            /// both times. Code uses the member spelling and the sheet uses the key spelling.
            /// </summary>
            public static readonly string AccesoryEquip = "ACCESSORY_ACCESSORY_EQUIP";
            public static readonly string PromptSelectAccessory = "ACCESSORY_PROMPT_SELECT_ACCESSORY";
            public static readonly string UnlockAccessory = "ACCESSORY_UNLOCK_ACCESSORY";
            public static readonly string FinishEquipAccessory = "ACCESSORY_FINISH_EQUIP_ACCESSORY";
            public static readonly string ConfirmEquipAccessory = "ACCESSORY_CONFIRM_EQUIP_ACCESSORY";
            public static readonly string ConfirmExchangeAccessory = "ACCESSORY_CONFIRM_EXCHANGE_ACCESSORY";
            public static readonly string AccessoryCompoShop = "ACCESSORY_ACCESSORY_COMPO_SHOP";
            public static readonly string AccessoryCompo = "ACCESSORY_ACCESSORY_COMPO";
            public static readonly string AccessoryList = "ACCESSORY_ACCESSORY_LIST";
            public static readonly string PromptSelectBase = "ACCESSORY_PROMPT_SELECT_BASE";
            public static readonly string PromptSelectMaterials = "ACCESSORY_PROMPT_SELECT_MATERIALS";
            /// <summary>
            /// The initializer wraps onto the next line only for width. It is still one string
            /// literal, so search the sheet for the whole value
            /// ACCESSORY_ERROR_EQUIP_ACCESSORY_MATERIALIZE.
            /// </summary>
            public static readonly string ErrorEquipAccessoryMaterialize =
                    "ACCESSORY_ERROR_EQUIP_ACCESSORY_MATERIALIZE";
            public static readonly string ErrorFullSlotSelectOverwriteSlot =
                    "ACCESSORY_ERROR_FULL_SLOT_SELECT_OVERWRITE_SLOT";
            public static readonly string Base = "ACCESSORY_BASE";
            public static readonly string Materials = "ACCESSORY_MATERIALS";
            public static readonly string Overwrite = "ACCESSORY_OVERWRITE";
            public static readonly string Arousal = "ACCESSORY_AROUSAL";
            public static readonly string Needs = "ACCESSORY_NEEDS";
            public static readonly string ConfirmStartCompo = "ACCESSORY_CONFIRM_START_COMPO";
            public static readonly string WarningStartCompo = "ACCESSORY_WARNING_START_COMPO";
            public static readonly string ConfirmOverwriteSlot = "ACCESSORY_CONFIRM_OVERWRITE_SLOT";
            public static readonly string ResultArousal = "ACCESSORY_RESULT_AROUSAL";
            public static readonly string PromptCompo = "ACCESSORY_PROMPT_COMPO";
            /// <summary>
            /// AccessorySell (ACCESSORY_ACCESSORY_SELL) and Sell (ACCESSORY_SELL) are different
            /// rows. Using one in place of the other shows different wording even though the names
            /// are close.
            /// </summary>
            public static readonly string AccessorySell = "ACCESSORY_ACCESSORY_SELL";
            public static readonly string Sell = "ACCESSORY_SELL";
            public static readonly string Have = "ACCESSORY_HAVE";
            /// <summary>
            /// UnlockSelection here and Item.UnlockSelect are separate keys under separate
            /// prefixes. Changing one row's text leaves the other area's wording as it is.
            /// </summary>
            public static readonly string UnlockSelection = "ACCESSORY_UNLOCK_SELECTION";
            public static readonly string ApplySell = "ACCESSORY_APPLY_SELL";
            public static readonly string ConfirmSellRareAccessory = "ACCESSORY_CONFIRM_SELL_RARE_ACCESSORY";
            public static readonly string FinishSellAccessory = "ACCESSORY_FINISH_SELL_ACCESSORY";
            /// <summary>
            /// Sort plus SortNew, SortRare and SortSlot gives one key per sort choice, all under
            /// the ACCESSORY_SORT stem. Item repeats the pattern without a slot option.
            /// </summary>
            public static readonly string Sort = "ACCESSORY_SORT";
            public static readonly string SortNew = "ACCESSORY_SORT_NEW";
            public static readonly string SortRare = "ACCESSORY_SORT_RARE";
            public static readonly string SortSlot = "ACCESSORY_SORT_SLOT";
            /// <summary>
            /// Refine is its own row, apart from the five filter rows RefineAll, RefineAtk,
            /// RefineHp, RefineDef and RefineOther. ACCESSORY_REFINE and ACCESSORY_REFINE_ALL are
            /// not the same key.
            /// </summary>
            public static readonly string Refine = "ACCESSORY_REFINE";
            public static readonly string RefineAll = "ACCESSORY_REFINE_ALL";
            public static readonly string RefineAtk = "ACCESSORY_REFINE_ATK";
            public static readonly string RefineHp = "ACCESSORY_REFINE_HP";
            public static readonly string RefineDef = "ACCESSORY_REFINE_DEF";
            public static readonly string RefineOther = "ACCESSORY_REFINE_OTHER";
            /// <summary>
            /// Removal has the three-step naming used across the file: a plain action key, a
            /// Confirm key and a Finish key. Each step is a separate row, so all three need sheet
            /// entries.
            /// </summary>
            public static readonly string RemoveEquipment = "ACCESSORY_REMOVE_EQUIPMENT";
            public static readonly string ConfirmRemoveEquipment = "ACCESSORY_CONFIRM_REMOVE_EQUIPMENT";
            public static readonly string FinishRemoveEquipment = "ACCESSORY_FINISH_REMOVE_EQUIPMENT";
            public static readonly string PromptSelectAccessorySell = "ACCESSORY_PROMPT_SELECT_ACCESSORY_SELL";
            /// <summary>
            /// The value repeats ACCESSORY because the member name begins with Accessories,
            /// following the doubling rule above.
            /// </summary>
            public static readonly string AccessoriesPossessionLimit = "ACCESSORY_ACCESSORIES_POSSESSION_LIMIT";
        }

        /// <summary>
        /// Keys for the bingo screens, all under BINGO_. A few values differ from their member
        /// names, so take the value from the field rather than rebuilding it from the name.
        /// </summary>
        public class Bingo
        {
            public static readonly string Challenge = "BINGO_CHALLENGE";
            public static readonly string ChallengeBingo = "BINGO_CHALLENGE_BINGO";
            public static readonly string ListBingoReward = "BINGO_LIST_BINGO_REWARD";
            public static readonly string ListChallenge = "BINGO_LIST_CHALLENGE";
            public static readonly string EnableChallengeCount = "BINGO_ENABLE_CHALLENGE_COUNT";
            public static readonly string NeedPoint = "BINGO_NEED_POINT";
            public static readonly string ErrorLackCp = "BINGO_ERROR_LACK_CP";
            public static readonly string WillReplaceNextBingo = "BINGO_WILL_REPLACE_NEXT_BINGO";
            public static readonly string MissionDetail = "BINGO_MISSION_DETAIL";
            public static readonly string HaveCp = "BINGO_HAVE_CP";
            /// <summary>
            /// Cp, HaveCp and LiteralCp are three different keys (BINGO_CP, BINGO_HAVE_CP,
            /// BINGO_LITERAL_CP). Friend.Cp is a fourth, under FRIEND_.
            /// </summary>
            public static readonly string LiteralCp = "BINGO_LITERAL_CP";
            public static readonly string Daily = "BINGO_DAILY";
            public static readonly string Normal = "BINGO_NORMAL";
            /// <summary>
            /// The member reads AlreadyAchive and the key reads BINGO_ALREADY_ACHIEVE, so a sheet
            /// search using the member's spelling finds nothing.
            /// </summary>
            public static readonly string AlreadyAchive = "BINGO_ALREADY_ACHIEVE";
            public static readonly string Progress = "BINGO_PROGRESS";
            public static readonly string Cp = "BINGO_CP";
            public static readonly string RewardList = "BINGO_REWARD_LIST";
            public static readonly string CardNo = "BINGO_CARD_NO";
            public static readonly string RewardComplete = "BINGO_REWARD_COMPLETE";
            public static readonly string RewardLine = "BINGO_REWARD_LINE";
            public static readonly string RewardNormal = "BINGO_REWARD_NORMAL";
            public static readonly string FinishClear = "BINGO_FINISH_CLEAR";
            public static readonly string RewardPanel = "BINGO_REWARD_PANEL";
            public static readonly string Reward = "BINGO_REWARD";
            /// <summary>
            /// The member name says Stone while the value says STORE (BINGO_PROMPT_STORE_POINT).
            /// Look the row up by the value.
            /// </summary>
            public static readonly string PromptStonePoint = "BINGO_PROMPT_STORE_POINT";
            /// <summary>
            /// C# does not allow a member to share its enclosing type's name, so the field carries
            /// a trailing underscore; the key BINGO_BINGO has none. Friend_, Menu_, Party_,
            /// Profile_, Setting_, Shop_ and the other area-named fields below follow the same
            /// pattern.
            /// </summary>
            public static readonly string Bingo_ = "BINGO_BINGO";
            public static readonly string ChallengeBingoTitle = "BINGO_CHALLENGE_BINGO_TITLE";
            public static readonly string OtherTotal = "BINGO_OTHER_TOTAL";
            public static readonly string ShowAchievement = "BINGO_SHOW_ACHIEVEMENT";
        }

        /// <summary>
        /// Keys for the chat screen, its connection notices and chat errors, all under CHAT_.
        /// ChatCustomize, further down, is a separate area with its own prefix.
        /// </summary>
        public class Chat
        {
            public static readonly string World = "CHAT_WORLD";
            public static readonly string Direct = "CHAT_DIRECT";
            public static readonly string PromptInputChannel = "CHAT_PROMPT_INPUT_CHANNEL";
            public static readonly string Clear = "CHAT_CLEAR";
            public static readonly string Search = "CHAT_SEARCH";
            public static readonly string PromptInputMessage = "CHAT_PROMPT_INPUT_MESSAGE";
            public static readonly string DescriptionMaxCharNum = "CHAT_DESCRIPTION_MAX_CHAR_NUM";
            public static readonly string Send = "CHAT_SEND";
            /// <summary>
            /// ChatDirect (CHAT_CHAT_DIRECT) and Direct (CHAT_DIRECT) are separate rows. The
            /// doubled CHAT comes from the member name starting with Chat.
            /// </summary>
            public static readonly string ChatDirect = "CHAT_CHAT_DIRECT";
            public static readonly string Reconnect = "CHAT_RECONNECT";
            public static readonly string Connecting = "CHAT_CONNECTING";
            /// <summary>
            /// UserJoin and JoinMessage, like UserLeave and LeaveMessage, are distinct keys.
            /// Nothing in this class links them, so rewording one row does not touch the other.
            /// </summary>
            public static readonly string UserJoin = "CHAT_USER_JOIN";
            public static readonly string UserLeave = "CHAT_USER_LEAVE";
            public static readonly string RoomNumber = "CHAT_ROOM_NUMBER";
            public static readonly string NoTalk = "CHAT_NO_TALK";
            public static readonly string NoTalkWithFriend = "CHAT_NO_TALK_WITH_FRIEND";
            public static readonly string MessageFromSupportTeam = "CHAT_MESSAGE_FROM_SUPPORT_TEAM";
            public static readonly string UserNameFormat = "CHAT_USER_NAME_FORMAT";
            public static readonly string UserNamePal = "CHAT_USER_NAME_PAL";
            public static readonly string EllipsisChar = "CHAT_ELLIPSIS_CHAR";
            public static readonly string JoinMessage = "CHAT_JOIN_MESSAGE";
            public static readonly string LeaveMessage = "CHAT_LEAVE_MESSAGE";
            /// <summary>
            /// Chat.ErrorCommon and DataLink.ErrorCommon share a member name but hold different
            /// keys under their own prefixes. The enclosing class decides which text is meant.
            /// </summary>
            public static readonly string ErrorMaintenance = "CHAT_ERROR_MAINTENANCE";
            public static readonly string ErrorCommon = "CHAT_ERROR_COMMON";
            public static readonly string ErrorBanUser = "CHAT_ERROR_BAN_USER";
            public static readonly string ErrorNoRoom = "CHAT_ERROR_NO_ROOM";
            public static readonly string ErrorChatSystem = "CHAT_ERROR_CHAT_SYSTEM";
            public static readonly string ErrorSameRoom = "CHAT_ERROR_SAME_ROOM";
        }

        /// <summary>
        /// Declares no members, so DictionaryKeys.CharaDetail compiles but offers nothing to read.
        /// Load, Map, Skill and Social below are empty in the same way.
        /// </summary>
        public class CharaDetail
        {
        }

        /// <summary>
        /// Keys used across screens: dialog buttons, error dialogs, elapsed and remaining time,
        /// currencies, account services and the back key. Unlike the other areas, it ends with
        /// three const fields that behave differently at compile time from the static readonly ones
        /// before them.
        /// </summary>
        public class Common
        {
            /// <summary>
            /// No other nested class defines Cancel, Ok, Yes, No, Close or Back. Button wording for
            /// every caller of these fields therefore comes from these six COMMON_ rows.
            /// </summary>
            public static readonly string Cancel = "COMMON_CANCEL";
            public static readonly string Ok = "COMMON_OK";
            public static readonly string Yes = "COMMON_YES";
            public static readonly string No = "COMMON_NO";
            public static readonly string Close = "COMMON_CLOSE";
            public static readonly string Back = "COMMON_BACK";
            public static readonly string On = "COMMON_ON";
            public static readonly string Off = "COMMON_OFF";
            public static readonly string SkillPanel = "COMMON_SKILL_PANEL";
            public static readonly string Max = "COMMON_MAX";
            public static readonly string Next = "COMMON_NEXT";
            public static readonly string NumberOwned = "COMMON_NUMBER_OWNED";
            /// <summary>
            /// SkillAuto and SkillAction also exist in Gacha with GACHA_ keys. The bare member name
            /// does not show which row is meant, so the area class has to be named with it.
            /// </summary>
            public static readonly string SkillAuto = "COMMON_SKILL_AUTO";
            public static readonly string SkillAction = "COMMON_SKILL_ACTION";
            public static readonly string GooglePlay = "COMMON_GOOGLE_PLAY";
            public static readonly string AppStore = "COMMON_APP_STORE";
            /// <summary>
            /// ErrorWillBackTitleAndCode is a separate row from ErrorWillBackTitle, with AND_CODE
            /// added to the key. The two texts can differ.
            /// </summary>
            public static readonly string ErrorWillBackTitle = "COMMON_ERROR_WILL_BACK_TITLE";
            public static readonly string ErrorWillBackTitleAndCode = "COMMON_ERROR_WILL_BACK_TITLE_AND_CODE";
            public static readonly string ErrorPromptUpdateVersion = "COMMON_ERROR_PROMPT_UPDATE_VERSION";
            public static readonly string ErrorConfirmRetryConnection = "COMMON_ERROR_CONFIRM_RETRY_CONNECTION";
            public static readonly string ErrorLackStone = "COMMON_ERROR_LACK_STONE";
            /// <summary>
            /// The member names split BackKey into two words, but the keys write BACKKEY as one.
            /// Search the sheet for COMMON_BACKKEY_.
            /// </summary>
            public static readonly string BackKeyTitleBackConfirm = "COMMON_BACKKEY_TITLE_BACK_CONFIRM";
            public static readonly string BackKeyApplicationCloseConfirm = "COMMON_BACKKEY_APPLICATION_CLOSE_CONFIRM";
            /// <summary>
            /// The value spells MASTERBONUS as one word twice, and the next key writes PARAMBONUS
            /// with no underscore. The member names split these words instead.
            /// </summary>
            public static readonly string MasterBonusFinishGetMasterBonus =
                    "COMMON_MASTERBONUS_FINISH_GET_MASTERBONUS";
            public static readonly string MasterBonusParamBonus = "COMMON_MASTERBONUS_PARAMBONUS";
            /// <summary>
            /// Elapsed time has keys for 1MIN, 1HOUR, 1DAY and NEVER, but remaining time here has
            /// only 1DAY and NEVER. In both names and values the digit comes before the unit, as in
            /// COMMON_ELAPSED_TIME_1HOUR.
            /// </summary>
            public static readonly string ElapsedTime1Min = "COMMON_ELAPSED_TIME_1MIN";
            public static readonly string ElapsedTime1Hour = "COMMON_ELAPSED_TIME_1HOUR";
            public static readonly string ElapsedTime1Day = "COMMON_ELAPSED_TIME_1DAY";
            public static readonly string ElapsedTimeNever = "COMMON_ELAPSED_TIME_NEVER";
            public static readonly string RemainingTime1Day = "COMMON_REMAINING_TIME_1DAY";
            public static readonly string RemainingTimeNever = "COMMON_REMAINING_TIME_NEVER";
            /// <summary>
            /// Inside Common, the simple name Chat resolves to this string field, not to the nested
            /// class DictionaryKeys.Chat. Code placed within Common must write DictionaryKeys.Chat
            /// to reach the class.
            /// </summary>
            public static readonly string Chat = "COMMON_CHAT";
            public static readonly string PlayerId = "COMMON_PLAYER_ID";
            public static readonly string Stone = "COMMON_STONE";
            public static readonly string Coin = "COMMON_COIN";
            public static readonly string LastLogin = "COMMON_LAST_LOGIN";
            public static readonly string Facebook = "COMMON_FACEBOOK";
            public static readonly string RennotoId = "COMMON_RENNOTO_ID";
            public static readonly string GameCenter = "COMMON_GAME_CENTER";
            public static readonly string Gpgs = "COMMON_GPGS";
            /// <summary>
            /// ErrorConnection and ErrorConfirmRetryConnection are two rows under COMMON_ERROR_,
            /// and ErrorDownloadFailed is a third. Each can word its own case.
            /// </summary>
            public static readonly string ErrorConnection = "COMMON_ERROR_CONNECTION";
            public static readonly string ErrorDownloadFailed = "COMMON_ERROR_DOWNLOAD_FAILED";
            /// <summary>
            /// The member name spells DataBase but the value abbreviates it to DB:
            /// COMMON_UPDATE_DB.
            /// </summary>
            public static readonly string UpdateDataBase = "COMMON_UPDATE_DB";
            /// <summary>
            /// These three are const, unlike the static readonly fields above. The compiler copies
            /// their values into each place that reads them, so they can appear in switch case
            /// labels and attribute arguments. A change here reaches another assembly only after
            /// that assembly is rebuilt.
            /// </summary>
            public const string NgWordErrorMessage = "COMMON_NGWORD_ERROR_MESSAGE";
            public const string DoReview = "COMMON_DO_REVIEW";
            public const string MeetingFriendLimit = "COMMON_MEETING_FRIEND_LIMIT";
        }

        /// <summary>
        /// Keys for friend lists, requests, search, invitations, cheering and social sign-in
        /// prompts. Most are under FRIEND_, with two FRI_ exceptions further down.
        /// </summary>
        public class Friend
        {
            /// <summary>
            /// Named Friend_ because a member cannot share the name of its enclosing class Friend.
            /// The key is FRIEND_FRIEND.
            /// </summary>
            public static readonly string Friend_ = "FRIEND_FRIEND";
            public static readonly string FriendList = "FRIEND_FRIEND_LIST";
            public static readonly string FacebookFriend = "FRIEND_FACEBOOK_FRIEND";
            public static readonly string RequestList = "FRIEND_REQUEST_LIST";
            public static readonly string FriendSearch = "FRIEND_FRIEND_SEARCH";
            public static readonly string FriendInvitation = "FRIEND_FRIEND_INVITATION";
            public static readonly string AnyMessage = "FRIEND_ANY_MESSAGE";
            /// <summary>
            /// FRIEND_CP is separate from Bingo.Cp (BINGO_CP), even though both members are just
            /// Cp.
            /// </summary>
            public static readonly string Cp = "FRIEND_CP";
            public static readonly string FinishPresentCp = "FRIEND_FINISH_PRESENT_CP";
            public static readonly string Offer = "FRIEND_OFFER";
            public static readonly string DeleteAll = "FRIEND_DELETE_ALL";
            public static readonly string WaitApproval = "FRIEND_WAIT_APPROVAL";
            public static readonly string ConfirmApproveOffer = "FRIEND_CONFIRM_APPROVE_OFFER";
            public static readonly string Reject = "FRIEND_REJECT";
            public static readonly string Approval = "FRIEND_APPROVAL";
            public static readonly string FinishApproveOffer = "FRIEND_FINISH_APPROVE_OFFER";
            public static readonly string RequestNotExist = "FRIEND_REQUEST_NOT_EXIST";
            public static readonly string PromptInputPlayerId = "FRIEND_PROMPT_INPUT_PLAYER_ID";
            public static readonly string PlayerId = "FRIEND_PLAYER_ID";
            public static readonly string PromptInputFriendId = "FRIEND_PROMPT_INPUT_FRIEND_ID";
            public static readonly string Copy = "FRIEND_COPY";
            public static readonly string Search = "FRIEND_SEARCH";
            /// <summary>
            /// Five search error keys follow: no such ID, empty ID, ID too long, non-numeric ID and
            /// the player's own ID. This class only names them; it holds no check on an ID and no
            /// rule for choosing among them.
            /// </summary>
            public static readonly string ErrorSearchFriendNotExistId = "FRIEND_ERROR_SEARCH_FRIEND_NOT_EXIST_ID";
            public static readonly string ErrorSearchFriendIdEmpty = "FRIEND_ERROR_SEARCH_FRIEND_ID_EMPTY";
            public static readonly string ErrorSearchFriendIdLong = "FRIEND_ERROR_SEARCH_FRIEND_ID_LONG";
            public static readonly string ErrorSearchFriendIdNonNumeric = "FRIEND_ERROR_SEARCH_FRIEND_ID_NON_NUMERIC";
            public static readonly string ErrorSearchFriendIdOwn = "FRIEND_ERROR_SEARCH_FRIEND_ID_OWN";
            public static readonly string ErrorNotFriend = "FRIEND_ERROR_NOT_FRIEND";
            public static readonly string FinishSearchFriend = "FRIEND_FINISH_SEARCH_FRIEND";
            public static readonly string FinishOffer = "FRIEND_FINISH_OFFER";
            public static readonly string ErrorOfferNetwork = "FRIEND_ERROR_OFFER_NETWORK";
            /// <summary>
            /// ErrorOfferFriendNumPlayer and ErrorOfferFriendNumCom differ only in the last word of
            /// the key, PLAYER against COM. ErrorRequestFriendNumPlayer is a third row under
            /// REQUEST.
            /// </summary>
            public static readonly string ErrorOfferFriendNumPlayer = "FRIEND_ERROR_OFFER_FRIEND_NUM_PLAYER";
            public static readonly string ErrorOfferFriendNumCom = "FRIEND_ERROR_OFFER_FRIEND_NUM_COM";
            public static readonly string ErrorRequestFriendNumPlayer = "FRIEND_ERROR_REQUEST_FRIEND_NUM_PLAYER";
            public static readonly string ErrorOfferAlreadyFriend = "FRIEND_ERROR_OFFER_ALREADY_FRIEND";
            public static readonly string ErrorOfferAlreadySend = "FRIEND_ERROR_OFFER_ALREADY_SEND";
            public static readonly string PromptInviteFriend = "FRIEND_PROMPT_INVITE_FRIEND";
            public static readonly string InviteTwitter = "FRIEND_INVITE_TWITTER";
            public static readonly string InviteLine = "FRIEND_INVITE_LINE";
            public static readonly string InviteEmail = "FRIEND_INVITE_EMAIL";
            public static readonly string CancelFriend = "FRIEND_CANCEL_FRIEND";
            public static readonly string OfferFriend = "FRIEND_OFFER_FRIEND";
            public static readonly string ConfirmOfferFriend = "FRIEND_CONFIRM_OFFER_FRIEND";
            public static readonly string ConfirmCancelFriend = "FRIEND_CONFIRM_CANCEL_FRIEND";
            public static readonly string FinishOfferFriend = "FRIEND_FINISH_OFFER_FRIEND";
            public static readonly string FinishCancelFriend = "FRIEND_FINISH_CANCEL_FRIEND";
            /// <summary>
            /// AlreadyOfferFriend has no ERROR_ word in its key, while ErrorOfferAlreadySend nearby
            /// does. Both exist as different rows.
            /// </summary>
            public static readonly string AlreadyOfferFriend = "FRIEND_ALREADY_OFFER_FRIEND";
            public static readonly string FinishRejectOfferFriend = "FRIEND_FINISH_REJECT_OFFER_FRIEND";
            public static readonly string FinishRejectOfferFriendAll = "FRIEND_FINISH_REJECT_OFFER_FRIEND_ALL";
            public static readonly string ConfirmRejectOfferFriendAll = "FRIEND_CONFIRM_REJECT_OFFER_FRIEND_ALL";
            public static readonly string DeleteOffer = "FRIEND_DELETE_OFFER";
            /// <summary>
            /// The three cheer error keys cover an invalid ID, an already sent cheer and a send
            /// over the limit. Each has its own FRIEND_ERROR_CHEER_ row.
            /// </summary>
            public static readonly string ErrorCheerInvalidId = "FRIEND_ERROR_CHEER_INVALID_ID";
            public static readonly string ErrorCheerAlreadySend = "FRIEND_ERROR_CHEER_ALREADY_SEND";
            public static readonly string ErrorCheerOverLimitSend = "FRIEND_ERROR_CHEER_OVER_LIMIT_SEND";
            public static readonly string Cheer = "FRIEND_CHEER";
            public static readonly string BatchCheer = "FRIEND_BATCH_CHEER";
            public static readonly string FinishBatchCheer = "FRIEND_FINISH_BATCH_CHEER";
            public static readonly string AlreadyCheer = "FRIEND_ALREADY_CHEER";
            public static readonly string FinishCheer = "FRIEND_FINISH_CHEER";
            public static readonly string ErrorFriendOfferCountFull = "FRIEND_ERROR_FRIEND_OFFER_COUNT_FULL";
            /// <summary>
            /// These two values start with FRI_ rather than FRIEND_, so a sheet search on FRIEND_
            /// misses them.
            /// </summary>
            public static readonly string SocialInviteMessage = "FRI_SOCIAL_INVITE_MESSAGE";
            public static readonly string SocialInviteTitle = "FRI_SOCIAL_INVITE_TITLE";
            /// <summary>
            /// The member name spells Facbook, while the key spells FACEBOOK in full.
            /// </summary>
            public static readonly string PromptFindFacbookFriend = "FRIEND_PROMPT_FIND_FACEBOOK_FRIEND";
            public static readonly string DataLinkFacebook = "FRIEND_DATA_LINK_FACEBOOK";
        }

        /// <summary>
        /// Keys for the gacha screens, summon and create confirmations, results, tickets and gacha
        /// errors. Nearly all sit under GACHA_.
        /// </summary>
        public class Gacha
        {
            /// <summary>
            /// The three gacha kinds each have a key with a doubled GACHA, because the member names
            /// start with Gacha.
            /// </summary>
            public static readonly string GachaAccessory = "GACHA_GACHA_ACCESSORY";
            public static readonly string GachaCharacter = "GACHA_GACHA_CHARACTER";
            public static readonly string GachaSpecial = "GACHA_GACHA_SPECIAL";
            public static readonly string BuyStone = "GACHA_BUY_STONE";
            public static readonly string Summon = "GACHA_SUMMON";
            public static readonly string SummonSet = "GACHA_SUMMON_SET";
            public static readonly string Create = "GACHA_CREATE";
            public static readonly string CreateSet = "GACHA_CREATE_SET";
            /// <summary>
            /// Single and multiple confirmations are separate rows: ConfirmSummon and
            /// ConfirmSummonMultiple, and ConfirmCreate beside ConfirmGachaMultiple. Note that the
            /// create multiple row is named Gacha, not Create.
            /// </summary>
            public static readonly string ConfirmSummon = "GACHA_CONFIRM_SUMMON";
            public static readonly string ConfirmCreate = "GACHA_CONFIRM_CREATE";
            public static readonly string Profile = "GACHA_PROFILE";
            public static readonly string ResultSummon = "GACHA_RESULT_SUMMON";
            public static readonly string ResultGacha = "GACHA_RESULT_GACHA";
            public static readonly string ResultGetJob = "GACHA_RESULT_GET_JOB";
            public static readonly string ResultGetChara = "GACHA_RESULT_GET_CHARA";
            public static readonly string Arousal = "GACHA_AROUSAL";
            public static readonly string SkillAction = "GACHA_SKILL_ACTION";
            public static readonly string SkillAuto = "GACHA_SKILL_AUTO";
            public static readonly string RankupLuckTitle = "GACHA_RANKUP_LUCK_TITLE";
            public static readonly string RankupLuckMedal = "GACHA_RANKUP_LUCK_MEDAL";
            public static readonly string RankupLuckAlreadyMax = "GACHA_RANKUP_LUCK_ALREADY_MAX";
            public static readonly string AccessoryMultiOnly = "GACHA_ACCESSORY_MULTI_ONLY";
            public static readonly string AccessoryEffect = "GACHA_ACCESSORY_EFFECT";
            public static readonly string GachaRate = "GACHA_GACHA_RATE";
            public static readonly string ConfirmSummonMultiple = "GACHA_CONFIRM_SUMMON_MULTIPLE";
            public static readonly string ConfirmGachaMultiple = "GACHA_CONFIRM_GACHA_MULTIPLE";
            public static readonly string CharacterGet = "GACHA_CHARACTER_GET";
            public static readonly string ErrorExpiredGacha = "GACHA_ERROR_EXPIRED_GACHA";
            public static readonly string ErrorInvalidGachaMultiple = "GACHA_ERROR_INVALID_GACHA_MULTIPLE";
            public static readonly string ErrorOverLimitGachaCount = "GACHA_ERROR_OVER_LIMIT_GACHA_COUNT";
            public static readonly string FinishUnlockJob = "GACHA_FINISH_UNLOCK_JOB";
            /// <summary>
            /// This value has no GACHA_ prefix and starts with ERROR_, the same way as the
            /// ExchangeShop error keys further down. Searching under GACHA_ will not find it.
            /// </summary>
            public static readonly string ErrorCreateGachaNotExist = "ERROR_CREATE_GACHA_NOT_EXIST";
            public static readonly string NumHaveStone = "GACHA_NUM_HAVE_STONE";
            /// <summary>
            /// GACHA_ERROR_LACK_STONE is a separate row from Common.ErrorLackStone. The class the
            /// caller names decides which wording shows.
            /// </summary>
            public static readonly string ErrorLackStone = "GACHA_ERROR_LACK_STONE";
            /// <summary>
            /// NotEnoughTicket maps to GACHA_ERROR_ITEM_NOT_ENOUGH and InvalidTicket to
            /// GACHA_ERROR_INVALID_GACHA_TICKET. Neither value repeats its member name, so search
            /// by value.
            /// </summary>
            public static readonly string NotEnoughTicket = "GACHA_ERROR_ITEM_NOT_ENOUGH";
            public static readonly string InvalidTicket = "GACHA_ERROR_INVALID_GACHA_TICKET";
            public static readonly string ConfirmUseTicket = "GACHA_CONFIRM_USE_TICKET";
            public static readonly string TicketGacha = "GACHA_TICKET_GACHA";
            public static readonly string NotHaveTicket = "GACHA_NOT_HAVE_TICKET";
        }

        /// <summary>
        /// Keys for the header bar and footer tabs, under HEADER_FOOTER_. The fields Gacha, Home,
        /// Party, Menu and Quest share names with sibling nested classes. Inside HeaderFooter those
        /// simple names resolve to these strings, so code here must write DictionaryKeys.Gacha and
        /// so on to reach the classes.
        /// </summary>
        public class HeaderFooter
        {
            public static readonly string Rank = "HEADER_FOOTER_RANK";
            public static readonly string Exp = "HEADER_FOOTER_EXP";
            public static readonly string ExpToNextRank = "HEADER_FOOTER_EXP_TO_NEXT_RANK";
            public static readonly string ConfirmRecoverStamina = "HEADER_FOOTER_CONFIRM_RECOVER_STAMINA";
            public static readonly string FinishRecoverStamina = "HEADER_FOOTER_FINISH_RECOVER_STAMINA";
            /// <summary>
            /// Wrapped for width only; the key is the single value
            /// HEADER_FOOTER_ERROR_RECOVER_STAMINA_NUM_STAMINA.
            /// </summary>
            public static readonly string ErrorRecoverStaminaNumStamina =
                    "HEADER_FOOTER_ERROR_RECOVER_STAMINA_NUM_STAMINA";
            public static readonly string Quest = "HEADER_FOOTER_QUEST";
            public static readonly string Home = "HEADER_FOOTER_HOME";
            public static readonly string Party = "HEADER_FOOTER_PARTY";
            public static readonly string Gacha = "HEADER_FOOTER_GACHA";
            public static readonly string Jobtree = "HEADER_FOOTER_JOBTREE";
            public static readonly string Menu = "HEADER_FOOTER_MENU";
        }

        /// <summary>
        /// Keys for selling, sorting and filtering items, under ITEM_. The list mirrors Accessory's
        /// sell and sort keys but has no slot sort.
        /// </summary>
        public class Item
        {
            public static readonly string ItemSell = "ITEM_ITEM_SELL";
            public static readonly string PromptSelectItemSell = "ITEM_PROMPT_SELECT_ITEM_SELL";
            public static readonly string Sell = "ITEM_SELL";
            public static readonly string Have = "ITEM_HAVE";
            /// <summary>
            /// NumHave here (ITEM_NUM_HAVE) is one of several same-named members. Job.NumHave and
            /// PowerUp.NumHave point at other rows, and Have (ITEM_HAVE) is a different row again.
            /// </summary>
            public static readonly string NumHave = "ITEM_NUM_HAVE";
            public static readonly string UnlockSelect = "ITEM_UNLOCK_SELECT";
            public static readonly string ApplySell = "ITEM_APPLY_SELL";
            public static readonly string ConfirmSellRareItem = "ITEM_CONFIRM_SELL_RARE_ITEM";
            public static readonly string Sort = "ITEM_SORT";
            public static readonly string SortNew = "ITEM_SORT_NEW";
            public static readonly string SortRare = "ITEM_SORT_RARE";
            /// <summary>
            /// The item filters are All, materials for power-up, materials for evolution, and
            /// Other. ITEM_REFINE itself is a separate row from ITEM_REFINE_ALL.
            /// </summary>
            public static readonly string Refine = "ITEM_REFINE";
            public static readonly string RefineAll = "ITEM_REFINE_ALL";
            public static readonly string RefineMaterialsPowerup = "ITEM_REFINE_MATERIALS_POWERUP";
            public static readonly string RefineMaterialsEvolve = "ITEM_REFINE_MATERIALS_EVOLVE";
            public static readonly string RefineOther = "ITEM_REFINE_OTHER";
            public static readonly string FinishSellItem = "ITEM_FINISH_SELL_ITEM";
        }

        /// <summary>
        /// Keys for job details, learning, master bonus and job change conditions, under JOB_.
        /// </summary>
        public class Job
        {
            public static readonly string Detail = "JOB_DETAIL";
            public static readonly string Powerup = "JOB_POWERUP";
            public static readonly string LearnJob = "JOB_LEARN_JOB";
            public static readonly string MasterBonusTotal = "JOB_MASTER_BONUS_TOTAL";
            public static readonly string EnableChangeJob = "JOB_ENABLE_CHANGE_JOB";
            /// <summary>
            /// Four DisableChangeJob keys name separate blocked reasons: lacking material, level
            /// not at max, lacking coin, and a prior job not learned. EnableChangeJob is the one
            /// positive case.
            /// </summary>
            public static readonly string DisableChangeJobLackMaterial = "JOB_DISABLE_CHANGE_JOB_LACK_MATERIAL";
            public static readonly string DisableChangeJobNoReachLevelMax = "JOB_DISABLE_CHANGE_JOB_NO_REACH_LEVEL_MAX";
            public static readonly string DisableChangeJobLackCoin = "JOB_DISABLE_CHANGE_JOB_LACK_COIN";
            public static readonly string DisableChangeJobNoLearnPreJob = "JOB_DISABLE_CHANGE_JOB_NO_LEARN_PRE_JOB";
            public static readonly string Needs = "JOB_NEEDS";
            public static readonly string NumHave = "JOB_NUM_HAVE";
            public static readonly string Change = "JOB_CHANGE";
        }

        /// <summary>
        /// Declares no members.
        /// </summary>
        public class Load
        {
        }

        /// <summary>
        /// The day number follows Day in the member name but comes before DAY in the value. Day1 is
        /// LOGIN_BONUS_1DAY and Day7 is LOGIN_BONUS_7DAY, so day n reads LOGIN_BONUS_, then n, then
        /// DAY. Only days one to seven are defined.
        /// </summary>
        public class LoginBonus
        {
            public static readonly string Day1 = "LOGIN_BONUS_1DAY";
            public static readonly string Day2 = "LOGIN_BONUS_2DAY";
            public static readonly string Day3 = "LOGIN_BONUS_3DAY";
            public static readonly string Day4 = "LOGIN_BONUS_4DAY";
            public static readonly string Day5 = "LOGIN_BONUS_5DAY";
            public static readonly string Day6 = "LOGIN_BONUS_6DAY";
            public static readonly string Day7 = "LOGIN_BONUS_7DAY";
            /// <summary>
            /// The event, daily and total login rows are independent of the seven day keys above.
            /// EventLoginGet and EventLoginNext are the only pair.
            /// </summary>
            public static readonly string EventLoginGet = "LOGIN_BONUS_EVENT_LOGIN_GET";
            public static readonly string EventLoginNext = "LOGIN_BONUS_EVENT_LOGIN_NEXT";
            public static readonly string DayLoginGet = "LOGIN_BONUS_DAY_LOGIN_GET";
            public static readonly string TotalLoginGet = "LOGIN_BONUS_TOTAL_LOGIN_GET";
        }

        /// <summary>
        /// Maintenance notice keys, under MAINTENANCE_.
        /// </summary>
        public class Maintenance
        {
            public static readonly string UnderMaintenance = "MAINTENANCE_UNDER_MAINTENANCE";
            public static readonly string Title = "MAINTENANCE_TITLE";
            public static readonly string OfficialSite = "MAINTENANCE_OFFICIAL_SITE";
            public static readonly string IncompleteMessage = "MAINTENANCE_INCOMPLETE_MESSAGE";
        }

        /// <summary>
        /// Declares no members.
        /// </summary>
        public class Map
        {
        }

        /// <summary>
        /// Keys for the menu screen and the contact form fields, under MENU_.
        /// </summary>
        public class Menu
        {
            /// <summary>
            /// Named Menu_ because a member cannot share the name of its class Menu. The key is
            /// MENU_MENU.
            /// </summary>
            public static readonly string Menu_ = "MENU_MENU";
            public static readonly string News = "MENU_NEWS";
            public static readonly string Profile = "MENU_PROFILE";
            public static readonly string Box = "MENU_BOX";
            public static readonly string ScenarioArchive = "MENU_SCENARIO_ARCHIVE";
            public static readonly string Site = "MENU_SITE";
            public static readonly string Billing = "MENU_BILLING";
            public static readonly string Agreement = "MENU_AGREEMENT";
            public static readonly string Privacy = "MENU_PRIVACY";
            public static readonly string Setting = "MENU_SETTING";
            public static readonly string ChatCustomize = "MENU_CHAT_CUSTOMIZE";
            public static readonly string Help = "MENU_HELP";
            public static readonly string Credit = "MENU_CREDIT";
            public static readonly string Copyright = "MENU_COPYRIGHT";
            public static readonly string Top = "MENU_TOP";
            /// <summary>
            /// The ContactUs members split the phrase into two words, but every key writes
            /// CONTACTUS as one, as in MENU_CONTACTUS_USER_ID.
            /// </summary>
            public static readonly string ContactUsUserId = "MENU_CONTACTUS_USER_ID";
            public static readonly string ContactUsUserName = "MENU_CONTACTUS_USER_NAME";
            public static readonly string ContactUsDeviceModel = "MENU_CONTACTUS_DEVICE_MODEL";
            public static readonly string ContactUsDeviceOs = "MENU_CONTACTUS_DEVICE_OS";
            /// <summary>
            /// TitleA/TitleB and BodyA/BodyB are four separate rows told apart by a final letter.
            /// No member here links an A title to an A body.
            /// </summary>
            public static readonly string ContactUsTitleA = "MENU_CONTACTUS_TITLE_A";
            public static readonly string ContactUsTitleB = "MENU_CONTACTUS_TITLE_B";
            public static readonly string ContactUsBodyA = "MENU_CONTACTUS_BODY_A";
            public static readonly string ContactUsBodyB = "MENU_CONTACTUS_BODY_B";
            public static readonly string ContactUsUserInput = "MENU_CONTACTUS_USER_INPUT";
        }

        /// <summary>
        /// Keys for party building, character and job changes, refining and sorting the character
        /// list, under PARTY_.
        /// </summary>
        public class Party
        {
            public static readonly string Party_ = "PARTY_PARTY";
            public static readonly string Leader = "PARTY_LEADER";
            public static readonly string Member = "PARTY_MEMBER";
            public static readonly string Status = "PARTY_STATUS";
            public static readonly string Skill = "PARTY_SKILL";
            /// <summary>
            /// PartyOrganize maps to PARTY_PARTY_ORGAMIZE. The value differs from the member name
            /// by one letter, so search by value.
            /// </summary>
            public static readonly string PartyOrganize = "PARTY_PARTY_ORGAMIZE";
            public static readonly string CharalistPowerup = "PARTY_CHARALIST_POWERUP";
            public static readonly string FinishSetChara = "PARTY_FINISH_SET_CHARA";
            public static readonly string Charachange = "PARTY_CHARACHANGE";
            public static readonly string Charapowerup = "PARTY_CHARAPOWERUP";
            public static readonly string Jobchange = "PARTY_JOBCHANGE";
            public static readonly string Equip = "PARTY_EQUIP";
            public static readonly string Refine = "PARTY_REFINE";
            public static readonly string RefineAll = "PARTY_REFINE_ALL";
            /// <summary>
            /// Refine by role has three rows (attacker, magician, shooter) plus RefineAll.
            /// PARTY_REFINE is a separate row again.
            /// </summary>
            public static readonly string RefineAttacker = "PARTY_REFINE_ATTACKER";
            public static readonly string RefineMagician = "PARTY_REFINE_MAGICIAN";
            public static readonly string RefineShooter = "PARTY_REFINE_SHOOTER";
            /// <summary>
            /// The four sort keys are created order, rarity, character and level. They are under
            /// PARTY_SORT_, separate from the ACCESSORY_ and ITEM_ sort rows.
            /// </summary>
            public static readonly string SortCreated = "PARTY_SORT_CREATED";
            public static readonly string SortRarity = "PARTY_SORT_RARITY";
            public static readonly string SortCharacter = "PARTY_SORT_CHARACTER";
            public static readonly string SortLevel = "PARTY_SORT_LEVEL";
            /// <summary>
            /// CharachangeCharachange, JobchangeJobchange and CharalistCharalist repeat a word in
            /// both name and value. Each shares its stem with the neighbouring keys for that
            /// sub-screen.
            /// </summary>
            public static readonly string CharachangeCharachange = "PARTY_CHARACHANGE_CHARACHANGE";
            public static readonly string CharachangePromptSetChara = "PARTY_CHARACHANGE_PROMPT_SET_CHARA";
            public static readonly string CharachangeJobchange = "PARTY_CHARACHANGE_JOBCHANGE";
            public static readonly string CharachangeConfirmSetChara = "PARTY_CHARACHANGE_CONFIRM_SET_CHARA";
            public static readonly string JobchangeJobchange = "PARTY_JOBCHANGE_JOBCHANGE";
            public static readonly string JobchangePromptSelectJob = "PARTY_JOBCHANGE_PROMPT_SELECT_JOB";
            public static readonly string CharalistCharalist = "PARTY_CHARALIST_CHARALIST";
        }

        /// <summary>
        /// Keys for character power-up, materials, instant level-up and stone consumption, under
        /// POWERUP_.
        /// </summary>
        public class PowerUp
        {
            public static readonly string PowerupChara = "POWERUP_POWERUP_CHARA";
            public static readonly string Reset = "POWERUP_RESET";
            public static readonly string SelectMaterial = "POWERUP_SELECT_MATERIAL";
            public static readonly string NumHave = "POWERUP_NUM_HAVE";
            public static readonly string Needs = "POWERUP_NEEDS";
            public static readonly string LevelupInstant = "POWERUP_LEVELUP_INSTANT";
            public static readonly string ConfirmUseNumMaterial = "POWERUP_CONFIRM_USE_NUM_MATERIAL";
            public static readonly string ConfirmCantUse = "POWERUP_CONFIRM_CANT_USE";
            /// <summary>
            /// The two DisableUseItem keys cover a level already at max and luck already at max.
            /// The three DisableLevelup keys that follow cover lacking stone, coin or material.
            /// </summary>
            public static readonly string DisableUseItemPowerupMaxLevel = "POWERUP_DISABLE_USE_ITEM_POWERUP_MAX_LEVEL";
            public static readonly string DisableUseItemLuckMaxLuck = "POWERUP_DISABLE_USE_ITEM_LUCK_MAX_LUCK";
            /// <summary>
            /// Wrapped for width only; the value is one key ending in CONFIRM_GO_SHOP.
            /// </summary>
            public static readonly string DisableLevelupLackStoneConfirmGoShop =
                    "POWERUP_DISABLE_LEVELUP_LACK_STONE_CONFIRM_GO_SHOP";
            public static readonly string DisableLevelupLackCoin = "POWERUP_DISABLE_LEVELUP_LACK_COIN";
            public static readonly string DisableLevelupLackMaterial = "POWERUP_DISABLE_LEVELUP_LACK_MATERIAL";
            public static readonly string ConfirmLevelupUseStone = "POWERUP_CONFIRM_LEVELUP_USE_STONE";
            public static readonly string NumHaveStone = "POWERUP_NUM_HAVE_STONE";
            /// <summary>
            /// The four StoneConsumePopup keys give header, message, level before and level after
            /// as separate rows, all sharing the POWERUP_STONE_CONSUME_POPUP_ stem.
            /// </summary>
            public static readonly string StoneConsumePopupHeader = "POWERUP_STONE_CONSUME_POPUP_HEADER";
            public static readonly string StoneConsumePopupMessage = "POWERUP_STONE_CONSUME_POPUP_MESSAGE";
            public static readonly string StoneConsumePopupBeforeLv = "POWERUP_STONE_CONSUME_POPUP_BEFORE_LV";
            public static readonly string StoneConsumePopupAfterLv = "POWERUP_STONE_CONSUME_POPUP_AFTER_LV";
        }

        /// <summary>
        /// Keys for the present box, under PRESENT_BOX_. QuestPrior.PresentBox is a different field
        /// with key QUEST_PRIOR_PRESENT_BOX.
        /// </summary>
        public class PresentBox
        {
            public static readonly string PresentBox_ = "PRESENT_BOX_PRESENT_BOX";
            public static readonly string GetPresentNormal = "PRESENT_BOX_GET_PRESENT_NORMAL";
            public static readonly string GetPresentAll = "PRESENT_BOX_GET_PRESENT_ALL";
            public static readonly string EmptyBox = "PRESENT_BOX_EMPTY_BOX";
            public static readonly string FinishGetPresentAll = "PRESENT_BOX_FINISH_GET_PRESENT_ALL";
            public static readonly string FinishGetPresentNormal = "PRESENT_BOX_FINISH_GET_PRESENT_NORMAL";
            public static readonly string DuplicateCharacter = "PRESENT_BOX_DUPLICATE_CHARACTER";
            /// <summary>
            /// The full box error is the only ERROR_ key in this class.
            /// </summary>
            public static readonly string ErrorGetPresentFullBox = "PRESENT_BOX_ERROR_GET_PRESENT_FULL_BOX";
        }

        /// <summary>
        /// Keys for the player profile, name and comment editing, play log and input limits, under
        /// PROFILE_. Gacha and Menu each also have a Profile field with their own keys.
        /// </summary>
        public class Profile
        {
            public static readonly string Profile_ = "PROFILE_PROFILE";
            public static readonly string Id = "PROFILE_ID";
            public static readonly string Level = "PROFILE_LEVEL";
            public static readonly string Rank = "PROFILE_RANK";
            public static readonly string UpdatePlayerName = "PROFILE_UPDATE_PLAYER_NAME";
            public static readonly string UpdateComment = "PROFILE_UPDATE_COMMENT";
            public static readonly string Hp = "PROFILE_HP";
            public static readonly string Attack = "PROFILE_ATTACK";
            public static readonly string PromptInputNewPlayerName = "PROFILE_PROMPT_INPUT_NEW_PLAYER_NAME";
            public static readonly string PromptInputNewComment = "PROFILE_PROMPT_INPUT_NEW_COMMENT";
            public static readonly string ConfirmUpdate = "PROFILE_CONFIRM_UPDATE";
            /// <summary>
            /// PlayLog maps to PROFILE_PLAYER_LOG. The Max members below drop Count in their
            /// values: MaxManaCount is PROFILE_MAX_MANA and MaxChainCount is PROFILE_MAX_CHAIN.
            /// </summary>
            public static readonly string PlayLog = "PROFILE_PLAYER_LOG";
            public static readonly string MaxManaCount = "PROFILE_MAX_MANA";
            public static readonly string MaxChainCount = "PROFILE_MAX_CHAIN";
            public static readonly string MaxPercent = "PROFILE_MAX_PERCENT";
            /// <summary>
            /// The input limit and the two char count error keys are separate rows for player name
            /// and comment.
            /// </summary>
            public static readonly string InputLimitCharCount = "PROFILE_INPUT_LIMIT_CHAR_COUNT";
            public static readonly string ErrorInputPlayerNameCharNum = "PROFILE_ERROR_INPUT_PLAYER_NAME_CHAR_NUM";
            public static readonly string ErrorInputCommentCharNum = "PROFILE_ERROR_INPUT_COMMENT_CHAR_NUM";
        }

        /// <summary>
        /// Error keys for multiplayer rooms. Although the class is named MultiRoom, every value
        /// begins with QUEST_MULTI_ROOM_, so on the sheet these rows sit among the quest keys.
        /// </summary>
        public class MultiRoom
        {
            public static readonly string SnsComment = "QUEST_MULTI_ROOM_SNS_COMMENT";
            public static readonly string CommentEmpty = "QUEST_MULTI_ROOM_COMMENT_EMPTY";
            public static readonly string ConnectError = "QUEST_MULTI_ROOM_CONNECT_ERROR";
            public static readonly string CreateError = "QUEST_MULTI_ROOM_CREATE_ERROR";
            public static readonly string NotFound = "QUEST_MULTI_ROOM_NOT_FOUND";
            public static readonly string Full = "QUEST_MULTI_ROOM_FULL";
            public static readonly string Started = "QUEST_MULTI_ROOM_STARTED";
            public static readonly string UnreleaseStage = "QUEST_MULTI_ROOM_UNRELEASE_STAGE";
            public static readonly string ClosedSpecialStage = "QUEST_MULTI_ROOM_CLOSED_SPECIAL_STAGE";
            public static readonly string CommonError = "QUEST_MULTI_ROOM_COMMON_ERROR";
        }

        /// <summary>
        /// Keys for the steps before a quest starts: map and area choice, mode, party, reception
        /// and room codes, boost, rankings, missions and stamina checks. All are under QUEST_PRIOR_
        /// except the mission titles in AchievementTitleByType. It also holds two dictionaries. All
        /// its static fields are initialized together, in the order written, before the class is
        /// first used.
        /// </summary>
        public class QuestPrior
        {
            public static readonly string Clear = "QUEST_PRIOR_CLEAR";
            public static readonly string Search = "QUEST_PRIOR_SEARCH";
            public static readonly string ListBanner = "QUEST_PRIOR_LIST_BANNER";
            public static readonly string Research = "QUEST_PRIOR_RESEARCH";
            public static readonly string ListFriend = "QUEST_PRIOR_LIST_FRIEND";
            public static readonly string WorldMap = "QUEST_PRIOR_WORLD_MAP";
            public static readonly string SelectMode = "QUEST_PRIOR_SELECT_MODE";
            public static readonly string SelectLock = "QUEST_PRIOR_SELECT_LOCK";
            public static readonly string QuestSpecial = "QUEST_PRIOR_QUEST_SPECIAL";
            public static readonly string Single = "QUEST_PRIOR_SINGLE";
            public static readonly string Multi = "QUEST_PRIOR_MULTI";
            public static readonly string RewardComplete = "QUEST_PRIOR_REWARD_COMPLETE";
            public static readonly string Reward = "QUEST_PRIOR_REWARD";
            public static readonly string ListMission = "QUEST_PRIOR_LIST_MISSION";
            public static readonly string Score = "QUEST_PRIOR_SCORE";
            public static readonly string ScoreRanking = "QUEST_PRIOR_SCORE_RANKING";
            public static readonly string SelectHelp = "QUEST_PRIOR_SELECT_HELP";
            public static readonly string PartyBattle = "QUEST_PRIOR_PARTY_BATTLE";
            public static readonly string StartOffer = "QUEST_PRIOR_START_OFFER";
            public static readonly string PrivateMode = "QUEST_PRIOR_PRIVATE_MODE";
            public static readonly string PrivateEnableConfirmMessage = "QUEST_PRIOR_PRIVATE_ENABLE_CONFIRM_MESSAGE";
            public static readonly string PrivateDisableConfirmMessage = "QUEST_PRIOR_PRIVATE_DISABLE_CONFIRM_MESSAGE";
            public static readonly string RoomMemberReady = "QUEST_PRIOR_ROOM_MEMBER_READY";
            public static readonly string RoomMemberUnready = "QUEST_PRIOR_ROOM_MEMBER_UNREADY";
            public static readonly string PromptSendBattleCode = "QUEST_PRIOR_PROMPT_SEND_BATTLE_CODE";
            public static readonly string PromptSendBattleCodeWarning = "QUEST_PRIOR_PROMPT_SEND_BATTLE_CODE_WARNING";
            public static readonly string PromptSendBattleCodeRemainSec = "QUEST_PRIOR_PROMPT_SEND_BATTLE_CODE_REMAIN_SEC";
            public static readonly string BattleCodePlayer = "QUEST_PRIOR_BATTLE_CODE_PLAYER";
            public static readonly string SendBattleCodeWorld = "QUEST_PRIOR_SEND_BATTLE_CODE_WORLD";
            public static readonly string SendBattleCodeDirect = "QUEST_PRIOR_SEND_BATTLE_CODE_DIRECT";
            public static readonly string SendBattleCodeLine = "QUEST_PRIOR_SEND_BATTLE_CODE_LINE";
            public static readonly string SendBattleCodeFacebook = "QUEST_PRIOR_SEND_BATTLE_CODE_FACEBOOK";
            public static readonly string SendBattleCodeDirectTitle = "QUEST_PRIOR_SEND_BATTLE_CODE_DIRECT_TITLE";
            public static readonly string SendBattleCodeTextBox = "QUEST_PRIOR_SEND_BATTLE_CODE_TEXTBOX";
            public static readonly string ResearchListBanner = "QUEST_PRIOR_RESEARCH_LIST_BANNER";
            public static readonly string Ready = "QUEST_PRIOR_READY";
            public static readonly string Unready = "QUEST_PRIOR_UNREADY";
            public static readonly string WillStart = "QUEST_PRIOR_WILL_START";
            public static readonly string TimeLimitToBattle = "QUEST_PRIOR_TIME_LIMIT_TO_BATTLE";
            /// <summary>
            /// These three keys must stay declared above DifficultyNameByCode, which reads them
            /// during initialization.
            /// </summary>
            public static readonly string ModeNormal = "QUEST_PRIOR_MODE_NORMAL";
            public static readonly string ModeHard = "QUEST_PRIOR_MODE_HARD";
            public static readonly string ModeVeryHard = "QUEST_PRIOR_MODE_VERY_HARD";
            
            /// <summary>
            /// Maps a difficulty, taken as the int value of DifficultyType, to one of the three
            /// mode keys. Static initializers run top to bottom, so ModeNormal through ModeVeryHard
            /// are already set here; moved below, the table would store nulls. The indexer throws
            /// KeyNotFoundException for any other int, while TryGetValue returns false. If two
            /// listed members shared an int value, Add would throw and every use of QuestPrior
            /// would fail with TypeInitializationException.
            /// </summary>
            public static readonly Dictionary<int, string> DifficultyNameByCode = new Dictionary<int, string>()
            {
                { (int)DifficultyType.NORMAL, ModeNormal },
                { (int)DifficultyType.HARD, ModeHard },
                { (int)DifficultyType.VERYVARD, ModeVeryHard }
            };
            /// <summary>
            /// QUEST_PRIOR_PARTY is different from Quest.Party (QUEST_BATTLE_PARTY) and
            /// HeaderFooter.Party. Inside QuestPrior, the simple name Party means this string, not
            /// the Party class.
            /// </summary>
            public static readonly string Party = "QUEST_PRIOR_PARTY";
            public static readonly string PartySelectMessage = "QUEST_PRIOR_PARTY_SELECT_MESSAGE";
            public static readonly string Help = "QUEST_PRIOR_HELP";
            public static readonly string PersonalAdventure = "QUEST_PRIOR_PERSONAL_ADVENTURE";
            public static readonly string PersonalFriend = "QUEST_PRIOR_PERSONAL_FRIEND";
            public static readonly string PersonalSupporter = "QUEST_PRIOR_PERSONAL_SUPPORTER";
            public static readonly string ReceptionMember = "QUEST_PRIOR_RECEPTION_MEMBER";
            public static readonly string ReceptionMemberComment = "QUEST_PRIOR_RECEPTION_MEMBER_COMMENT";
            public static readonly string ReceptionRoomIdTitle = "QUEST_PRIOR_RECEPTION_ROOM_ID_TITLE";
            public static readonly string ReceptionConfirmDissolution = "QUEST_PRIOR_RECEPTION_CONFIRM_DISSOLUTION";
            public static readonly string ReceptionDefaultOfferMessage = "QUEST_PRIOR_RECEPTION_DEFAULT_OFFER_MESSAGE";
            /// <summary>
            /// Wrapped for width only. The boost variant is its own row beside
            /// ReceptionDefaultOfferMessage.
            /// </summary>
            public static readonly string ReceptionBoostDefaultOfferMessage =
                    "QUEST_PRIOR_RECEPTION_BOOST_DEFAULT_OFFER_MESSAGE";
            /// <summary>
            /// The special reception offer messages have a plain and a boost variant, like the
            /// normal ones above. That gives four default offer message rows in all.
            /// </summary>
            public static readonly string SpecialReceptionDefaultOfferMessage =
                    "QUEST_PRIOR_SPECIAL_RECEPTION_DEFAULT_OFFER_MESSAGE";
            public static readonly string SpecialReceptionBoostDefaultOfferMessage =
                    "QUEST_PRIOR_SPECIAL_RECEPTION_BOOST_DEFAULT_OFFER_MESSAGE";
            public static readonly string ReceptionChatSentMessage = "QUEST_PRIOR_RECEPTION_CHAT_SENT_MESSAGE";
            public static readonly string ReceptionAnyRoom = "QUEST_PRIOR_RECEPTION_ANY_ROOM";
            public static readonly string OfferAreaTitle = "QUEST_PRIOR_OFFER_AREA_TITLE";
            /// <summary>
            /// The member name reads Defualt while the key reads DEFAULT:
            /// QUEST_PRIOR_DEFAULT_OFFER_COMMENT.
            /// </summary>
            public static readonly string DefualtOfferComment = "QUEST_PRIOR_DEFAULT_OFFER_COMMENT";
            public static readonly string Preparation = "QUEST_PRIOR_PREPARATION";
            public static readonly string Boost = "QUEST_PRIOR_BOOST";
            public static readonly string BoostLv = "QUEST_PRIOR_BOOST_LEVEL";
            public static readonly string BoostListTitle = "QUEST_PRIOR_BOOST_LIST_TITLE";
            public static readonly string BoostLabel = "QUEST_PRIOR_BOOST_LABEL";
            /// <summary>
            /// ConfirmMessage and BoostConfirmMessage below hold the same key,
            /// QUEST_PRIOR_BOOST_CONFIRM_MESSAGE, so both show the same text. Rewording that row
            /// changes both, even though this member's name has no Boost in it.
            /// </summary>
            public static readonly string ConfirmTitle = "QUEST_PRIOR_BOOST_CONFIRM_TITLE";
            public static readonly string ConfirmMessage = "QUEST_PRIOR_BOOST_CONFIRM_MESSAGE";
            public static readonly string BoostConfirmMessage = "QUEST_PRIOR_BOOST_CONFIRM_MESSAGE";
            public static readonly string BoostStoneNotenoughMessage = "QUEST_PRIOR_BOOST_STONE_NOTENOUGH_MESSAGE";
            public static readonly string BattleCodeInput = "QUEST_PRIOR_BATTLE_CODE_INPUT";
            public static readonly string PartyReception = "QUEST_PRIOR_PARTY_RECEPTION";
            public static readonly string Reception = "QUEST_PRIOR_RECEPTION";
            public static readonly string PartyJoin = "QUEST_PRIOR_PARTY_JOIN";
            public static readonly string SoloPlay = "QUEST_PRIOR_SOLO_PLAY";
            public static readonly string RankingLoading = "QUEST_PRIOR_RANKING_LOADING";
            /// <summary>
            /// MutiOnlyMessage maps to QUEST_PRIOR_MULTI_ONLY_MESSAGE. SingleOnlyMessage is its
            /// counterpart row.
            /// </summary>
            public static readonly string MutiOnlyMessage = "QUEST_PRIOR_MULTI_ONLY_MESSAGE";
            public static readonly string SingleOnlyMessage = "QUEST_PRIOR_SINGLE_ONLY_MESSAGE";
            public static readonly string Novel = "QUEST_PRIOR_NOVEL";
            public static readonly string Mission = "QUEST_PRIOR_MISSION";
            public static readonly string NovelNotRead = "QUEST_PRIOR_NOVEL_NOT_READ";
            /// <summary>
            /// Both stamina members differ from their values. StaminNotEnough is
            /// QUEST_PRIOR_STAMINA_NOT_ENOUGH, and StaminaRecovery is QUEST_PRIOR_STAMINA_ROCOVERY.
            /// </summary>
            public static readonly string StaminNotEnough = "QUEST_PRIOR_STAMINA_NOT_ENOUGH";
            public static readonly string StaminaRecovery = "QUEST_PRIOR_STAMINA_ROCOVERY";
            public static readonly string StoneNotEnough = "QUEST_PRIOR_STONE_NOT_ENOUGH";
            /// <summary>
            /// NormalMapMode and SpecialMapMode are two rows for the two map modes. They are
            /// separate from the difficulty keys ModeNormal, ModeHard and ModeVeryHard.
            /// </summary>
            public static readonly string NormalMapMode = "QUEST_PRIOR_NORMAL_MAP_MODE";
            public static readonly string SpecialMapMode = "QUEST_PRIOR_SPECIAL_MAP_MODE";
            public static readonly string ChallengeCount = "QUEST_PRIOR_CHALLENGE_COUNT";
            /// <summary>
            /// OpenDate, OpenRemain and OpenRemainTime are three separate rows for an opening
            /// schedule.
            /// </summary>
            public static readonly string OpenDate = "QUEST_PRIOR_OPEN_DATE";
            public static readonly string OpenRemain = "QUEST_PRIOR_OPEN_REMAIN";
            public static readonly string OpenRemainTime = "QUEST_PRIOR_OPEN_REMAIN_TIME";
            public static readonly string GainCoin = "QUEST_PRIOR_GAIN_COIN";
            public static readonly string GainExp = "QUEST_PRIOR_GAIN_EXP";
            /// <summary>
            /// GainDetail maps to QUEST_PRIOR_EVENT_DETAIL. Its value does not contain GAIN.
            /// </summary>
            public static readonly string GainDetail = "QUEST_PRIOR_EVENT_DETAIL";
            public static readonly string NoChallenge = "QUEST_PRIOR_NO_CHALLENGE";
            public static readonly string NotChallengeCount = "QUEST_PRIOR_NOT_CHALLENGE_COUNT";
            public static readonly string TimeUp = "QUEST_PRIOR_TIME_UP";
            /// <summary>
            /// The ticket key writes NOTENOUGH as one word, while StoneNotEnough above writes
            /// STONE_NOT_ENOUGH with underscores. Take each value from its field.
            /// </summary>
            public static readonly string TicketNotEnough = "QUEST_PRIOR_TICKET_NOTENOUGH";
            public static readonly string AreaNo = "QUEST_PRIOR_AREA_NO";
            public static readonly string AreaLock = "QUEST_PRIOR_AREA_LOCK";
            public static readonly string SecretArea = "QUEST_PRIOR_SECRET_AREA";
            /// <summary>
            /// The member reads AreaRrelease, while the key is QUEST_PRIOR_AREA_RELEASE.
            /// </summary>
            public static readonly string AreaRrelease = "QUEST_PRIOR_AREA_RELEASE";
            public static readonly string AreaClear = "QUEST_PRIOR_AREA_CLEAR";
            public static readonly string DifficultyRelease = "QUEST_PRIOR_DIFFICULTY_RELEASE";
            public static readonly string MultiRelease = "QUEST_PRIOR_MULTI_RELEASE";
            public static readonly string MissionAchievement = "QUEST_PRIOR_MISSION_ACHIEVEMENT";
            public static readonly string Ranking = "QUEST_PRIOR_RANKING";
            public static readonly string SearchId = "QUEST_PRIOR_SEARCH_ID";
            public static readonly string NotQuestClearFriend = "QUEST_PRIOR_NOT_QUEST_CLEAR_FRIEND";
            /// <summary>
            /// RecommentTypeTitle maps to QUEST_PRIOR_RECOMMEND_TYPE_TITLE.
            /// </summary>
            public static readonly string RecommentTypeTitle = "QUEST_PRIOR_RECOMMEND_TYPE_TITLE";
            /// <summary>
            /// Both Confrim members map to keys ending in CONFIRM.
            /// </summary>
            public static readonly string ScenarioOnlyStageConfrim = "QUEST_PRIOR_SCENARIO_ONLY_STAGE_CONFIRM";
            public static readonly string TicketQuestStageConfrim = "QUEST_PRIOR_TICKET_QUEST_STAGE_CONFIRM";
            public static readonly string Announce = "QUEST_PRIOR_ANNOUNCE";
            public static readonly string PresentBox = "QUEST_PRIOR_PRESENT_BOX";
            public static readonly string WorldMapButton = "QUEST_PRIOR_WORLD_MAP_BUTTON";
            /// <summary>
            /// Maps each of twelve QuestMissionCode values to a key. These values are lower snake
            /// case starting with quest_mission_, not QUEST_PRIOR_, so they form their own group of
            /// rows. The indexer throws KeyNotFoundException for a code with no entry; use
            /// TryGetValue when a code may be absent. readonly only stops the field being
            /// reassigned: Add or Remove by any caller changes the table for every reader.
            /// </summary>
            public static readonly Dictionary<QuestMissionCode, string> AchievementTitleByType
                = new Dictionary<QuestMissionCode, string>()
                {
                    { QuestMissionCode.total_score, "quest_mission_total_score" },
                    { QuestMissionCode.total_turn, "quest_mission_total_turn" },
                    { QuestMissionCode.boss_turn, "quest_mission_boss_turn" },
                    { QuestMissionCode.max_damage, "quest_mission_max_damage" },
                    { QuestMissionCode.final_hp_persent, "quest_mission_final_hp_persent" },
                    { QuestMissionCode.not_damaged, "quest_mission_not_damaged" },
                    { QuestMissionCode.not_continued, "quest_mission_not_continued" },
                    { QuestMissionCode.max_panels, "quest_mission_max_panels" },
                    { QuestMissionCode.max_chains, "quest_mission_max_chains" },
                    { QuestMissionCode.use_skills, "quest_mission_use_skills" },
                    { QuestMissionCode.fever_count, "quest_mission_fever_count" },
                    { QuestMissionCode.not_effected, "quest_mission_not_effected" }
                };

            /// <summary>
            /// These three keys come after the dictionary and do not depend on it, so their
            /// position does not matter for initialization.
            /// </summary>
            public static readonly string GotoTutorialGacha = "QUEST_PRIOR_GOTO_TUTORIAL_GACHA";
            public static readonly string BorderGetMessage = "QUEST_PRIOR_BORDER_GET_MESSAGE";
            public static readonly string BorderLvMaxMessage = "QUEST_PRIOR_BORDER_LVMAX_MESSAGE";
        }

        /// <summary>
        /// Keys shown during a quest battle and its results. Most use QUEST_BATTLE_, but the
        /// multiplayer notices from MultiNotificateDisconnect to MultiAccessoryBonus use
        /// QUEST_MULTI_, and the four ranking and clear keys at the end use only QUEST_.
        /// </summary>
        public class Quest
        {
            /// <summary>
            /// Loading is QUEST_BATTLE_LOADING. It is separate from QuestPrior.RankingLoading.
            /// </summary>
            public static readonly string Loading = "QUEST_BATTLE_LOADING";
            public static readonly string ConfirmResume = "QUEST_BATTLE_CONFIRM_RESUME";
            public static readonly string ConfirmResumeFailedLoad = "QUEST_BATTLE_CONFIRM_RESUME_FAILED_LOAD";
            public static readonly string InvokeAutoSkill = "QUEST_BATTLE_INVOKE_AUTO_SKILL";
            public static readonly string Party = "QUEST_BATTLE_PARTY";
            public static readonly string Friend = "QUEST_BATTLE_FRIEND";
            public static readonly string NotInvokeAutoSkill = "QUEST_BATTLE_NOT_INVOKE_AUTO_SKILL";
            public static readonly string MultiParty = "QUEST_BATTLE_MULTI_PARTY";
            public static readonly string Mission = "QUEST_BATTLE_MISSION";
            public static readonly string Reward = "QUEST_BATTLE_REWARD";
            public static readonly string Option = "QUEST_BATTLE_OPTION";
            public static readonly string Setting = "QUEST_BATTLE_SETTING";
            public static readonly string Retire = "QUEST_BATTLE_RETIRE";
            public static readonly string CompleteReward = "QUEST_BATTLE_COMPLETE_REWARD";
            public static readonly string MissionList = "QUEST_BATTLE_MISSION_LIST";
            public static readonly string ConfirmUseSkill = "QUEST_BATTLE_CONFIRM_USE_SKILL";
            /// <summary>
            /// There are four continue rows: with stone, failed with a shop prompt, a warning, and
            /// a plain confirmation. Each is its own key.
            /// </summary>
            public static readonly string ConfirmContinueUseStone = "QUEST_BATTLE_CONFIRM_CONTINUE_USE_STONE";
            public static readonly string ContinueFailGoShop = "QUEST_BATTLE_CONTINUE_FAIL_GO_SHOP";
            public static readonly string ContinueWarning = "QUEST_BATTLE_CONTINUE_WARNING";
            public static readonly string GetReward = "QUEST_BATTLE_GET_REWARD";
            public static readonly string ConfirmContinue = "QUEST_BATTLE_CONFIRM_CONTINUE";
            public static readonly string GetItem = "QUEST_BATTLE_GET_ITEM";
            public static readonly string GetCoin = "QUEST_BATTLE_GET_COIN";
            public static readonly string NumHaveStone = "QUEST_BATTLE_NUM_HAVE_STONE";
            public static readonly string CanNotBack = "QUEST_BATTLE_CAN_NOT_BACK";
            public static readonly string PlayerNumber = "QUEST_BATTLE_PLAYER_NUMBER";
            public static readonly string ScenarioSeen = "QUEST_BATTLE_SCENARIO_SEEN";
            /// <summary>
            /// The score breakdown has one row per component: turn, panel, chain, damage and
            /// continue, plus ranking. The keys all use QUEST_BATTLE_SCORE_.
            /// </summary>
            public static readonly string ScoreTurn = "QUEST_BATTLE_SCORE_TURN";
            public static readonly string ScorePanel = "QUEST_BATTLE_SCORE_PANEL";
            public static readonly string ScoreChain = "QUEST_BATTLE_SCORE_CHAIN";
            public static readonly string ScoreDamage = "QUEST_BATTLE_SCORE_DAMAGE";
            public static readonly string ScoreContinue = "QUEST_BATTLE_SCORE_CONTINUE";
            public static readonly string ScoreRanking = "QUEST_BATTLE_SCORE_RANKING";
            public static readonly string FriendInvitation = "QUEST_BATTLE_FRIEND_INVITATION";
            public static readonly string FriendList = "QUEST_BATTLE_FRIEND_LIST";
            public static readonly string PromptFriendInvitation = "QUEST_BATTLE_PROMPT_FRIEND_INVITATION";
            public static readonly string Submit = "QUEST_BATTLE_SUBMIT";
            public static readonly string FriendBonus = "QUEST_BATTLE_FRIEND_BONUS";
            public static readonly string FinishInviteFriend = "QUEST_BATTLE_FINISH_INVITE_FRIEND";
            /// <summary>
            /// Rankup has a main row and three detail rows for stamina, friend and mana.
            /// </summary>
            public static readonly string Rankup = "QUEST_BATTLE_RANKUP";
            public static readonly string RankupStamina = "QUEST_BATTLE_RANKUP_STAMINA";
            public static readonly string RankupFriend = "QUEST_BATTLE_RANKUP_FRIEND";
            public static readonly string RankupMana = "QUEST_BATTLE_RANKUP_MANA";
            public static readonly string GetMasterBonus = "QUEST_BATTLE_GET_MASTER_BONUS";
            public static readonly string GetExp = "QUEST_BATTLE_GET_EXP";
            public static readonly string NextLevel = "QUEST_BATTLE_NEXT_LEVEL";
            public static readonly string MyScore = "QUEST_BATTLE_MY_SCORE";
            public static readonly string BestScore = "QUEST_BATTLE_BEST_SCORE";
            /// <summary>
            /// The counter and status keys hold battle status wording. Each state has its own row
            /// under QUEST_BATTLE_.
            /// </summary>
            public static readonly string CounterPoison = "QUEST_BATTLE_COUNTER_POISON";
            public static readonly string CounterStun = "QUEST_BATTLE_COUNTER_STUN";
            public static readonly string CounterAttack = "QUEST_BATTLE_COUNTER_ATTACK";
            public static readonly string HealAbnormalStatus = "QUEST_BATTLE_HEAL_ABNORMAL_STATUS";
            public static readonly string HpDrain = "QUEST_BATTLE_HP_DRAIN";
            public static readonly string StatusNormal = "QUEST_BATTLE_STATUS_NORMAL";
            public static readonly string StatusWeak = "QUEST_BATTLE_STATUS_WEAK";
            public static readonly string StatusHigher = "QUEST_BATTLE_STATUS_HIGHER";
            public static readonly string StatusProtected = "QUEST_BATTLE_STATUS_PROTECTED";
            public static readonly string RewardItem = "QUEST_BATTLE_REWARD_ITEM";
            public static readonly string Exp = "QUEST_BATTLE_EXP";
            /// <summary>
            /// The four error keys end in ERROR rather than starting with it, which is the reverse
            /// of the ERROR_ placement in most other classes.
            /// </summary>
            public static readonly string StaminaNotEnoughError = "QUEST_BATTLE_STAMINA_NOT_ENOUGH_ERROR";
            public static readonly string MultiplayOnlyError = "QUEST_BATTLE_MULTIPLAY_ONLY_ERROR";
            public static readonly string SpecialEventNotOpenedError = "QUEST_BATTLE_SPECIAL_EVENT_NOT_OPENED_ERROR";
            public static readonly string AccessoryIsFullError = "QUEST_BATTLE_ACCESSORY_IS_FULL_ERROR";
            public static readonly string MultiCanNotUseSkill = "QUEST_BATTLE_MULTI_CAN_NOT_USE_SKILL";
            public static readonly string MultiYourTurn = "QUEST_BATTLE_MULTI_YOUR_TURN";
            /// <summary>
            /// MultiOtherPlayerTurn maps to QUEST_BATTLE_MULTI_OTHRE_PLAYER_TURN. Search by value.
            /// </summary>
            public static readonly string MultiOtherPlayerTurn = "QUEST_BATTLE_MULTI_OTHRE_PLAYER_TURN";
            public static readonly string MultiTimerRest = "QUEST_BATTLE_MULTI_TIMER_REST";
            public static readonly string MultiTimerUnit = "QUEST_BATTLE_MULTI_TIMER_UNIT";
            /// <summary>
            /// From here to MultiAccessoryBonus the values drop BATTLE and read QUEST_MULTI_. The
            /// two keys after them go back to QUEST_BATTLE_MULTI_.
            /// </summary>
            public static readonly string MultiNotificateDisconnect = "QUEST_MULTI_NOTIFICATE_DISCONNECT";
            public static readonly string MultiWaitLeaderContinue = "QUEST_MULTI_WAIT_LEADER_CONTINUE";
            public static readonly string MultiFailedConnection = "QUEST_MULTI_FAILED_CONNECTION";
            public static readonly string MultiDissolveRoom = "QUEST_MULTI_DISSOLVE_ROOM";
            public static readonly string MultiAccessoryBonus = "QUEST_MULTI_ACCESSORY_BONUS";
            public static readonly string MultiNotUseAutoAttack = "QUEST_BATTLE_MULTI_NOT_USE_AUTO_ATTACK";
            public static readonly string MultiAutoUI = "QUEST_BATTLE_MULTI_AUTO_UI";
            /// <summary>
            /// These four values use only QUEST_. They sit apart from both the QUEST_BATTLE_ and
            /// QUEST_MULTI_ rows on the sheet.
            /// </summary>
            public static readonly string WorldRanking = "QUEST_WORLD_RANKING";
            public static readonly string TopRanking = "QUEST_TOP_RANKING";
            public static readonly string QuestStagePlayerRanking = "QUEST_QUEST_STAGE_PLAYER_RANKING";
            public static readonly string NotYetClearQuestStage = "QUEST_NOT_YET_CLEAR_QUEST_STAGE";
        }

        /// <summary>
        /// Keys naming reasons a quest run was lost, under QUEST_DEAD_REASON_. The class also holds
        /// one partial value, CommonPrefix.
        /// </summary>
        public class QuestDeadReason
        {
            /// <summary>
            /// The reasons pair a stat (attack, HP, defence, heal) with a source (accessory, auto
            /// skill, action skill). Each pairing present is its own row; for example, there is no
            /// HP up action skill key.
            /// </summary>
            public static readonly string AttackUpAccessory = "QUEST_DEAD_REASON_ATTACK_UP_ACCESSORY";
            public static readonly string AttackUpAutoSkill = "QUEST_DEAD_REASON_ATTACK_UP_AUTO_SKILL";
            public static readonly string AttackUpActionSkill = "QUEST_DEAD_REASON_ATTACK_UP_ACTION_SKILL";
            public static readonly string NotMatchRecommendJob = "QUEST_DEAD_REASON_NOT_MATCH_RECOMMEND_JOB";
            public static readonly string HpUpAccessory = "QUEST_DEAD_REASON_HP_UP_ACCESSORY";
            public static readonly string DefUpAccessory = "QUEST_DEAD_REASON_DEF_UP_ACCESSORY";
            public static readonly string HpUpAutoSkill = "QUEST_DEAD_REASON_HP_UP_AUTO_SKILL";
            public static readonly string DefUpAutoSkill = "QUEST_DEAD_REASON_DEF_UP_AUTO_SKILL";
            public static readonly string DefUpActionSkill = "QUEST_DEAD_REASON_DEF_UP_ACTION_SKILL";
            public static readonly string HealActionSkill = "QUEST_DEAD_REASON_HEAL_ACTION_SKILL";
            public static readonly string AbnormalStatus = "QUEST_DEAD_REASON_ABNORMAL_STATUS";
            public static readonly string AbnormalPanel = "QUEST_DEAD_REASON_ABNORMAL_PANEL";
            /// <summary>
            /// PlayerSkillLow maps to QUEST_DEAD_REASON_PLYAER_SKILL_LOW.
            /// </summary>
            public static readonly string PlayerSkillLow = "QUEST_DEAD_REASON_PLYAER_SKILL_LOW";
            public static readonly string NotUseBurst = "QUEST_DEAD_REASON_NOT_USE_BURST";
            public static readonly string LevelLow = "QUEST_DEAD_REASON_LEVEL_LOW";
            public static readonly string RarityLow = "QUEST_DEAD_REASON_RARITY_LOW";
            public static readonly string SinglePlay = "QUEST_DEAD_REASON_SINGLE_PLAY";
            /// <summary>
            /// Unlike every other value in this class, this one ends with an underscore. It reads
            /// as the start of a key rather than a whole one.
            /// </summary>
            public static readonly string CommonPrefix = "QUEST_DEAD_REASON_COMMON_";
        }

        /// <summary>
        /// Keys for the scenario archive tabs and its empty list notice, under SCENARIO_ARCHIVE_.
        /// </summary>
        public class ScenarioArchive
        {
            public static readonly string Title = "SCENARIO_ARCHIVE_TITLE";
            public static readonly string MainScenario = "SCENARIO_ARCHIVE_MAIN_SCENARIO";
            public static readonly string SubScenario = "SCENARIO_ARCHIVE_SUB_SCENARIO";
            public static readonly string EventScenario = "SCENARIO_ARCHIVE_EVENT_SCENARIO";
            public static readonly string NoneList = "SCENARIO_ARCHIVE_NONE_LIST";
        }

        /// <summary>
        /// Keys for the settings screen: data linking, sound, push notifications, assist and
        /// graphics options, and bulk download, under SETTING_.
        /// </summary>
        public class Setting
        {
            public static readonly string Setting_ = "SETTING_SETTING";
            public static readonly string LinkData = "SETTING_LINK_DATA";
            public static readonly string PromptLinkData = "SETTING_PROMPT_LINK_DATA";
            public static readonly string LoginFacebook = "SETTING_LOGIN_FACEBOOK";
            public static readonly string LoginKlabid = "SETTING_LOGIN_KLABID";
            /// <summary>
            /// Wrapped for width only; the value is one key ending in DELAY_REFLECTION_FRIEND.
            /// </summary>
            public static readonly string WarningPossibilityDelayReflectionFriend =
                    "SETTING_WARNING_POSSIBILITY_DELAY_REFLECTION_FRIEND";
            public static readonly string AlreadyLink = "SETTING_ALREADY_LINK";
            public static readonly string SettingSound = "SETTING_SETTING_SOUND";
            public static readonly string Bgm = "SETTING_BGM";
            public static readonly string Se = "SETTING_SE";
            public static readonly string Voice = "SETTING_VOICE";
            public static readonly string SettingNotificationPush = "SETTING_SETTING_NOTIFICATION_PUSH";
            public static readonly string NotificationPush = "SETTING_NOTIFICATION_PUSH";
            public static readonly string NewsOperation = "SETTING_NEWS_OPERATION";
            public static readonly string NotificationRecoveryStamina = "SETTING_NOTIFICATION_RECOVERY_STAMINA";
            public static readonly string NotificationFromFriend = "SETTING_NOTIFICATION_FROM_FRIEND";
            public static readonly string SettingCorePart = "SETTING_SETTING_CORE_PART";
            /// <summary>
            /// The routing assist, almighty assist and low graphic options also appear in Title as
            /// RoutingAssistConfirm, AlmightyAssistConfirm and LowGraphicConfirm. Those are
            /// separate TITLE_ rows, not these.
            /// </summary>
            public static readonly string AssistRouting = "SETTING_ASSIST_ROUTING";
            public static readonly string AssistAlmighty = "SETTING_ASSIST_ALMIGHTY";
            public static readonly string GraphicLow = "SETTING_GRAPHIC_LOW";
            /// <summary>
            /// Bulk download has four rows: the option, its confirmation, a warning, and the all
            /// downloaded notice.
            /// </summary>
            public static readonly string DownloadDataAll = "SETTING_DOWNLOAD_DATA_ALL";
            public static readonly string ConfirmDownloadDataAll = "SETTING_CONFIRM_DOWNLOAD_DATA_ALL";
            public static readonly string WarningDownloadData = "SETTING_WARNING_DOWNLOAD_DATA";
            public static readonly string AllDownloaded = "SETTING_ALL_DOWNLOADED";
        }

        /// <summary>
        /// Keys for the coin and medal shop, purchase flow and stock or time notices, under SHOP_.
        /// </summary>
        public class Shop
        {
            public static readonly string Shop_ = "SHOP_SHOP";
            public static readonly string PromptSelectBuy = "SHOP_PROMPT_SELECT_BUY";
            public static readonly string BuyMedal = "SHOP_BUY_MEDAL";
            public static readonly string BuyCoin = "SHOP_BUY_COIN";
            public static readonly string SaleItem = "SHOP_SALE_ITEM";
            public static readonly string ShopCoin = "SHOP_SHOP_COIN";
            public static readonly string ShopMedal = "SHOP_SHOP_MEDAL";
            public static readonly string Buy = "SHOP_BUY";
            public static readonly string BuyDecision = "SHOP_BUY_DECISION";
            public static readonly string NumExchange = "SHOP_NUM_EXCHANGE";
            public static readonly string Price = "SHOP_PRICE";
            public static readonly string ConfirmBuy = "SHOP_CONFIRM_BUY";
            public static readonly string FinishBuy = "SHOP_FINISH_BUY";
            public static readonly string Rest = "SHOP_REST";
            public static readonly string TimeOver = "SHOP_TIME_OVER";
            public static readonly string Coin = "SHOP_COIN";
            public static readonly string Medal = "SHOP_MEDAL";
        }

        /// <summary>
        /// Keys for the exchange shop. The screen keys use EXCHANGE_SHOP_, and ExchangeShop_
        /// carries an underscore because a member cannot share its class's name.
        /// </summary>
        public class ExchangeShop
        {
            public static readonly string ExchangeShop_ = "EXCHANGE_SHOP_SHOP";
            public static readonly string ExchangeList = "EXCHANGE_SHOP_LIST";
            public static readonly string Exchange = "EXCHANGE_SHOP_EXCHANGE";
            public static readonly string Greeting = "EXCHANGE_SHOP_GREETING";
            public static readonly string ExchangeConfirm = "EXCHANGE_SHOP_EXCHANGE_CONFIRM";
            public static readonly string ItemExchanged = "EXCHANGE_SHOP_ITEM_EXCHANGED";
            public static readonly string ExchangeCount = "EXCHANGE_SHOP_EXCHANGE_COUNT";
            public static readonly string NeedItemCount = "EXCHANGE_SHOP_NEED_ITEM_COUNT";
            public static readonly string ExchangeItemStock = "EXCHANGE_SHOP_EXCHANGE_ITEM_STOCK";
            public static readonly string ExchangePeriod = "EXCHANGE_SHOP_EXCHANGE_PERIOD";
            public static readonly string ExchangeLimit = "EXCHANGE_SHOP_EXCHANGE_LIMIT";
            /// <summary>
            /// The five error values start with ERROR_ and do not include EXCHANGE_SHOP_, so they
            /// sit outside this class's main prefix on the sheet.
            /// </summary>
            public static readonly string ErrorShopNotOpened = "ERROR_EXCHANGE_SHOP_NOT_OPENED";
            public static readonly string ErrorShopClose = "ERROR_EXCHANGE_SHOP_IS_CLOSED";
            public static readonly string ErrorInvalidTarget = "ERROR_INVALID_EXCHANGE_TARGET";
            public static readonly string ErrorExchangeLimit = "ERROR_EXCHANGE_LIMIT_REACHED";
            public static readonly string ErrorOtherExchange = "ERROR_OTHER_EXCHANGE_REQUIRED";
        }

        /// <summary>
        /// Keys for the home screen buttons, under HOME_. The fields Shop, Friend and Menu shadow
        /// the sibling classes of those names inside Home.
        /// </summary>
        public class Home
        {
            public static readonly string Home_ = "HOME_HOME";
            public static readonly string Challenge = "HOME_CHALLENGE";
            public static readonly string Shop = "HOME_SHOP";
            public static readonly string Friend = "HOME_FRIEND";
            public static readonly string AccessoryComposition = "HOME_ACCESSORY_COMPOSITION";
            public static readonly string Menu = "HOME_MENU";
        }

        /// <summary>
        /// Declares no members.
        /// </summary>
        public class Skill
        {
        }

        /// <summary>
        /// Declares no members.
        /// </summary>
        public class Social
        {
        }

        /// <summary>
        /// Tutorial step keys, grouped by blank lines into waves and topics. Member names end with
        /// an underscore and a step number, and the key keeps that number after an underscore. For
        /// example, Wave2Rotation6_3 is TUTORIAL_WAVE2_ROTATION6_3.
        /// </summary>
        public class Tutorial
        {
            /// <summary>
            /// The turn number sits inside the name here. Wave1CharacterTurn1Before is
            /// TUTORIAL_WAVE1_CHARACTER_TURN1_BEFORE, with no underscore between TURN and 1.
            /// </summary>
            public static readonly string Wave1CharacterTurn1Before = "TUTORIAL_WAVE1_CHARACTER_TURN1_BEFORE";
            public static readonly string Wave1Timer_1 = "TUTORIAL_WAVE1_TIMER_1";
            public static readonly string Wave1Timer_2 = "TUTORIAL_WAVE1_TIMER_2";
            public static readonly string Wave1Timer_3 = "TUTORIAL_WAVE1_TIMER_3";
            public static readonly string Wave1Timer_4 = "TUTORIAL_WAVE1_TIMER_4";
            public static readonly string Wave1CharacterTurnAfter_1 =
                    "TUTORIAL_WAVE1_CHARACTER_TURN_AFTER_1";
            public static readonly string Wave1CharacterTurnAfter_2 =
                    "TUTORIAL_WAVE1_CHARACTER_TURN_AFTER_2";
            public static readonly string Wave1EnemyTurnAfter = "TUTORIAL_WAVE1_ENEMY_TURN_AFTER";
            public static readonly string Wave1CharacterTurn2Before = "TUTORIAL_WAVE1_CHARACTER_TURN2_BEFORE";
            public static readonly string Wave1Chain1_1 = "TUTORIAL_WAVE1_CHAIN1_1";
            public static readonly string Wave1Chain1_2 = "TUTORIAL_WAVE1_CHAIN1_2";
            public static readonly string Wave1Chain2_1 = "TUTORIAL_WAVE1_CHAIN2_1";
            public static readonly string Wave1Chain2_2 = "TUTORIAL_WAVE1_CHAIN2_2";
            public static readonly string Wave1Chain2_3 = "TUTORIAL_WAVE1_CHAIN2_3";
            public static readonly string Wave1Chain2_4 = "TUTORIAL_WAVE1_CHAIN2_4";
            public static readonly string Wave1Chain2_5 = "TUTORIAL_WAVE1_CHAIN2_5";
            public static readonly string Wave1Chain3_1 = "TUTORIAL_WAVE1_CHAIN3_1";
            public static readonly string Wave1Chain3_2 = "TUTORIAL_WAVE1_CHAIN3_2";

            /// <summary>
            /// Rotation steps 1, 3 and 6 are split into sub-steps, while 2, 4 and 5 are single
            /// rows. A key for a step needs the sub-step suffix only where it exists.
            /// </summary>
            public static readonly string Wave2Rotation1_1 = "TUTORIAL_WAVE2_ROTATION1_1";
            public static readonly string Wave2Rotation1_2 = "TUTORIAL_WAVE2_ROTATION1_2";
            public static readonly string Wave2Rotation2 = "TUTORIAL_WAVE2_ROTATION2";
            public static readonly string Wave2Rotation3_1 = "TUTORIAL_WAVE2_ROTATION3_1";
            public static readonly string Wave2Rotation3_2 = "TUTORIAL_WAVE2_ROTATION3_2";
            public static readonly string Wave2Rotation4 = "TUTORIAL_WAVE2_ROTATION4";
            public static readonly string Wave2Rotation5 = "TUTORIAL_WAVE2_ROTATION5";
            public static readonly string Wave2Rotation6_1 = "TUTORIAL_WAVE2_ROTATION6_1";
            public static readonly string Wave2Rotation6_2 = "TUTORIAL_WAVE2_ROTATION6_2";
            public static readonly string Wave2Rotation6_3 = "TUTORIAL_WAVE2_ROTATION6_3";
            public static readonly string Wave2Rotation6_4 = "TUTORIAL_WAVE2_ROTATION6_4";
            public static readonly string Wave2Rotation6_5 = "TUTORIAL_WAVE2_ROTATION6_5";

            /// <summary>
            /// The action skill steps run 1 to 4 under TUTORIAL_WAVE2_ACTION_SKILL_.
            /// </summary>
            public static readonly string Wave2ActionSkill_1 = "TUTORIAL_WAVE2_ACTION_SKILL_1";
            public static readonly string Wave2ActionSkill_2 = "TUTORIAL_WAVE2_ACTION_SKILL_2";
            public static readonly string Wave2ActionSkill_3 = "TUTORIAL_WAVE2_ACTION_SKILL_3";
            public static readonly string Wave2ActionSkill_4 = "TUTORIAL_WAVE2_ACTION_SKILL_4";

            /// <summary>
            /// Wave 3 has one character turn row and four enemy turn rows, numbered 1 to 4.
            /// </summary>
            public static readonly string Wave3CharacterTurnBefore = "TUTORIAL_WAVE3_CHARACTER_TURN_BEFORE";
            public static readonly string Wave3EnemyTurnAfter_1 = "TUTORIAL_WAVE3_ENEMY_TURN_AFTER_1";
            public static readonly string Wave3EnemyTurnAfter_2 = "TUTORIAL_WAVE3_ENEMY_TURN_AFTER_2";
            public static readonly string Wave3EnemyTurnAfter_3 = "TUTORIAL_WAVE3_ENEMY_TURN_AFTER_3";
            public static readonly string Wave3EnemyTurnAfter_4 = "TUTORIAL_WAVE3_ENEMY_TURN_AFTER_4";

            /// <summary>
            /// The mana burst step is a single row with no sub-steps.
            /// </summary>
            public static readonly string Wave3Manaburst = "TUTORIAL_WAVE3_MANABURST";

            /// <summary>
            /// The colour topics write TWOCOLORS, THREECOLORS and AUTOBUTTON as single words in
            /// their keys.
            /// </summary>
            public static readonly string TwoColorsDescription = "TUTORIAL_TWOCOLORS_DESCRIPTION";
            public static readonly string TwoColorsAutoButton = "TUTORIAL_TWOCOLORS_AUTOBUTTON";

            public static readonly string ThreeColorsDescription = "TUTORIAL_THREECOLORS_DESCRIPTION";
            public static readonly string ThreeColorsChain = "TUTORIAL_THREECOLORS_CHAIN";
            
            /// <summary>
            /// DialogNext is a standalone row, not tied to any one wave.
            /// </summary>
            public static readonly string DialogNext = "TUTORIAL_DIALOG_NEXT";
            
            /// <summary>
            /// The four name input keys cover no input, a length error, an unchanged name, and the
            /// set name row. Each has its own TUTORIAL_NAME_INPUT_ row.
            /// </summary>
            public static readonly string NameInputNoneInput = "TUTORIAL_NAME_INPUT_NONE_INPUT";
            public static readonly string NameInputLengthError = "TUTORIAL_NAME_INPUT_LENGTH_ERROR";
            public static readonly string NameInputNoneUpdateError = "TUTORIAL_NAME_INPUT_NONE_UPDATE_ERROR";
            public static readonly string NameInputSetName = "TUTORIAL_NAME_INPUT_SET_NAME";
        }

        /// <summary>
        /// Download progress keys, under DOWNLOAD_.
        /// </summary>
        public class Download
        {
            public static readonly string Downloading = "DOWNLOAD_DOWNLOADING";
            public static readonly string Notes = "DOWNLOAD_NOTES";
        }

        /// <summary>
        /// Keys for the title screen: player ID, data linkage, cache clearing, policy consent,
        /// device checks and first-run settings, under TITLE_.
        /// </summary>
        public class Title
        {
            public static readonly string PlayerID = "TITLE_PLAYER_ID";
            public static readonly string Datalinkage = "TITLE_DATA_LINKAGE";
            public static readonly string CacheClear = "TITLE_CACHE_CLEAR";
            public static readonly string ContactUs = "TITLE_CONTACT_US";
            public static readonly string Version = "TITLE_VERSION";
            /// <summary>
            /// There are two cache clear confirmations, and the second key ends in _2. CacheCleared
            /// is the completion row.
            /// </summary>
            public static readonly string CacheClearConfirm = "TITLE_CACHE_CLEAR_CONFIRM";
            public static readonly string CacheClearConfirm2 = "TITLE_CACHE_CLEAR_CONFIRM_2";
            public static readonly string CacheCleared = "TITLE_CACHE_CLEARED";
            /// <summary>
            /// Policy consent has a confirm row and a row for when play cannot start.
            /// </summary>
            public static readonly string PolicyConsentConfirm = "TITLE_POLICY_CONSENT_CONFIRM";
            public static readonly string PolicyCantStart = "TITLE_POLICY_CANT_START";
            /// <summary>
            /// Device checks have one row each for an unsupported device, memory, OS version and
            /// device model.
            /// </summary>
            public static readonly string DeviceCheckUnsupportedDevice = "TITLE_DEVICE_CHECK_UNSUPPORTED_DEVICE";
            public static readonly string DeviceCheckMemory = "TITLE_DEVICE_CHECK_MEMORY";
            public static readonly string DeviceCheckOsVersion = "TITLE_DEVICE_CHECK_OS_VERSION";
            public static readonly string DeviceCheckDeviceModel = "TITLE_DEVICE_CHECK_DEVICE_MODEL";
            public static readonly string SettingUpdateConfirm = "TITLE_SETTING_UPDATE_CONFIRM";
            public static readonly string RoutingAssistConfirm = "TITLE_ROUTING_ASSIST_CONFIRM";
            public static readonly string AlmightyAssistConfirm = "TITLE_ALMIGHTY_ASSIST_CONFIRM";
            public static readonly string LowGraphicConfirm = "TITLE_LOW_GRAPHIC_CONFIRM";
            public static readonly string SettingComplete = "TITLE_SETTING_COMPLETE";
        }

        /// <summary>
        /// Keys for the purchase history screen, under PURCHASE_HISTORY_.
        /// </summary>
        public class PurchaseHistory
        {
            public static readonly string PurchaseHistory_ = "PURCHASE_HISTORY_PURCHASE_HISTORY";
            public static readonly string Description = "PURCHASE_HISTORY_DESCRIPTION";
            public static readonly string Total = "PURCHASE_HISTORY_TOTAL";
            public static readonly string Purchased = "PURCHASE_HISTORY_PURCHASED";
            public static readonly string Free = "PURCHASE_HISTORY_FREE";
            public static readonly string ConsumptionOrder = "PURCHASE_HISTORY_CONSUMPTION_ORDER";
            public static readonly string DisplayPeriod = "PURCHASE_HISTORY_DISPLAY_PERIOD";
            /// <summary>
            /// StoneTypePurchased and StoneTypeFree are separate rows from Purchased and Free
            /// above, adding STONE_TYPE_ to the key.
            /// </summary>
            public static readonly string StoneTypePurchased = "PURCHASE_HISTORY_STONE_TYPE_PURCHASED";
            public static readonly string StoneTypeFree = "PURCHASE_HISTORY_STONE_TYPE_FREE";
        }

        /// <summary>
        /// Keys for linking and transferring account data, login and logout results, and data link
        /// errors, under DATA_LINK_.
        /// </summary>
        public class DataLink
        {
            public static readonly string DataLink_ = "DATA_LINK_DATA_LINK";
            public static readonly string ErrorLogin = "DATA_LINK_ERROR_LOGIN";
            public static readonly string FinishLogin = "DATA_LINK_FINISH_LOGIN";
            public static readonly string FinishLoginTransfer = "DATA_LINK_FINISH_LOGIN_TRANSFER";
            public static readonly string FinishLogout = "DATA_LINK_FINISH_LOGOUT";
            public static readonly string ConfirmPlatformLink = "DATA_LINK_CONFIRM_PLATFORM_LINK";
            public static readonly string PromptPlayFriends = "DATA_LINK_PROMPT_PLAY_FRIENDS";
            public static readonly string CautionUpdateFriends = "DATA_LINK_CAUTION_UPDATE_FRIENDS";
            public static readonly string Linked = "DATA_LINK_LINKED";
            public static readonly string Login = "DATA_LINK_LOGIN";
            public static readonly string Logout = "DATA_LINK_LOGOUT";
            public static readonly string ExistLinkedData = "DATA_LINK_EXIST_LINKED_DATA";
            public static readonly string ConfirmTransfer = "DATA_LINK_CONFIRM_TRANSFER";
            public static readonly string ConfirmTransferFinal = "DATA_LINK_CONFIRM_TRANSFER_FINAL";
            /// <summary>
            /// The transfer flow has three confirmation rows: ConfirmTransfer, ConfirmTransferFinal
            /// and ConfirmDeleteIsolatedStone.
            /// </summary>
            public static readonly string ConfirmDeleteIsolatedStone = "DATA_LINK_CONFIRM_DELETE_ISOLATED_STONE";
            public static readonly string ErrorLock = "DATA_LINK_ERROR_LOCK";
            public static readonly string ErrorLogout = "DATA_LINK_ERROR_LOGOUT";
            public static readonly string ErrorGameServiceLogin = "DATA_LINK_ERROR_GAME_SERVICE_LOGIN";
            public static readonly string ErrorCommon = "DATA_LINK_ERROR_COMMON";
            /// <summary>
            /// The member reads Serivce while the key reads SERVICE:
            /// DATA_LINK_ERROR_SERVICE_ID_MISMATCH.
            /// </summary>
            public static readonly string ErrorSerivceIdMismatch = "DATA_LINK_ERROR_SERVICE_ID_MISMATCH";
            public static readonly string ErrorRennotoIdMaintenance = "DATA_LINK_ERROR_RENNOTO_ID_MAINTENANCE";
            public static readonly string DeletePlayerData = "DATA_LINK_DELETE_PLAYER_DATA";
            public static readonly string UpdatePlayerData = "DATA_LINK_UPDATE_PLAYER_DATA";
            public static readonly string WarnDeletePlayerData = "DATA_LINK_WARN_DELETE_PLAYER_DATA";
            public static readonly string ErrorRennotoIdOtherAccountLinked = "DATA_LINK_ERROR_RENNOTO_ID_OTHER_ACCOUNT_LINKED";
        }

        /// <summary>
        /// Keys for the stone shop, purchase results, age confirmation and receipt refresh, under
        /// STONE_SHOP_. Blank lines group them by step.
        /// </summary>
        public class StoneShop
        {
            public static readonly string StoneShop_ = "STONE_SHOP_STONE_SHOP";
            public static readonly string Law = "STONE_SHOP_LAW";
            public static readonly string Purchase = "STONE_SHOP_PURCHASE";
            public static readonly string ConfirmPurchase = "STONE_SHOP_CONFIRM_PURCHASE";
            public static readonly string FinishPurchase = "STONE_SHOP_FINISH_PURCHASE";
            public static readonly string ErrorPurchase = "STONE_SHOP_ERROR_PURCHASE";

            public static readonly string ErrorLoadProducts = "STONE_SHOP_ERROR_LOAD_PRODUCTS";
            public static readonly string PeriodPurchase = "STONE_SHOP_PERIOD_PURCHASE";
            public static readonly string ExpiredPurchase = "STONE_SHOP_EXPIRED_PURCHASE";

            /// <summary>
            /// Age confirmation and minor permission are two rows shown for the age check step.
            /// </summary>
            public static readonly string ConfirmAge = "STONE_SHOP_CONFIRM_AGE";
            public static readonly string ConfirmPermitMinor = "STONE_SHOP_CONFIRM_PERMIT_MINOR";

            public static readonly string ErrorBillingNotSupported = "STONE_SHOP_ERROR_BILLING_NOT_SUPPORTED";

            /// <summary>
            /// Cancelled and still purchasing are distinct error rows. ErrorPurchase above is a
            /// third, more general row.
            /// </summary>
            public static readonly string ErrorPurchaseCancelled = "STONE_SHOP_ERROR_PURCHASE_CANCELLED";
            public static readonly string ErrorStillPurchasing = "STONE_SHOP_ERROR_STILL_PURCHASING";

            public static readonly string ConfirmReceiptRefresh = "STONE_SHOP_CONFIRM_RECEIPT_REFRESH";

            public static readonly string ErrorReceiptRefresh = "STONE_SHOP_ERROR_RECEIPT_REFRESH";
        }

        /// <summary>
        /// Keys for sharing with friends through each listed service, one row per service under
        /// SNS_SHARE_FRIEND_.
        /// </summary>
        public class Sns
        {
            public static readonly string ShareFriendFacebook = "SNS_SHARE_FRIEND_FACEBOOK";
            public static readonly string ShareFriendTwitter = "SNS_SHARE_FRIEND_TWITTER";
            public static readonly string ShareFriendLine = "SNS_SHARE_FRIEND_LINE";
            public static readonly string ShareFriendMail = "SNS_SHARE_FRIEND_MAIL";
        }

        /// <summary>
        /// Keys for the stone breakdown view, under STONE_BREAKDOWN_.
        /// </summary>
        public class StoneBreakdown
        {
            public static readonly string Title = "STONE_BREAKDOWN_TITLE";
            public static readonly string Residue = "STONE_BREAKDOWN_RESIDUE";
            /// <summary>
            /// The value reads STONE_BREAKDOWM_NO_RESIDUE, with M in place of N. Search by value.
            /// </summary>
            public static readonly string NoResidue = "STONE_BREAKDOWM_NO_RESIDUE";
            public static readonly string Breakdown = "STONE_BREAKDOWN_BREAKDOWN";
        }

        /// <summary>
        /// Keys for the chat message customization screen, under CHAT_CUSTOMIZE_, plus one
        /// unrelated stem at the end.
        /// </summary>
        public class ChatCustomize
        {
            public static readonly string Title = "CHAT_CUSTOMIZE_TITLE";
            public static readonly string CustomTab = "CHAT_CUSTOMIZE_CUSTOM_TAB";
            public static readonly string FavoriteTab = "CHAT_CUSTOMIZE_FAVORITE_TAB";
            public static readonly string CustomMessage = "CHAT_CUSTOMIZE_CUSTOM_MESSAGE";
            public static readonly string FavoriteMessage = "CHAT_CUSTOMIZE_FAVORITE_MESSAGE";
            public static readonly string Reset = "CHAT_CUSTOMIZE_RESET";
            public static readonly string NoneSetting = "CHAT_CUSTOMIZE_NONE_SETTING";

            /// <summary>
            /// This value starts with QUEST_BATTLE_MULTI_CHAT_, not CHAT_CUSTOMIZE_, and ends with
            /// an underscore. It reads as the start of a key rather than a whole one.
            /// </summary>
            public static readonly string ChatWordPrefix = "QUEST_BATTLE_MULTI_CHAT_";
        }

        /// <summary>
        /// Keys for the refund notice, residue display and refund offer, under REFUND_.
        /// </summary>
        public class Refund
        {
            public static readonly string AnnounceRefundWithServiceOut = "REFUND_ANNOUNCE_REFUND_WITH_SERVICE_OUT";

            /// <summary>
            /// REFUND_NO_RESIDUE is separate from StoneBreakdown.NoResidue.
            /// </summary>
            public static readonly string NoResidue = "REFUND_NO_RESIDUE";
            public static readonly string Purchased = "REFUND_PURCHASED";
            public static readonly string Free = "REFUND_FREE";
            public static readonly string DescriptionResidueWithPlayerNameId = "REFUND_DESCRIPTION_RESIDUE_WITH_PLAYER_NAME_ID";

            public static readonly string OfferRefund = "REFUND_OFFER_REFUND";
            public static readonly string ErrorOfferRefundNoResidue = "REFUND_ERROR_OFFER_REFUND_NO_RESIDUE";

            /// <summary>
            /// Despite its name, this value is a whole key with no trailing underscore. That
            /// differs from QuestDeadReason.CommonPrefix and ChatCustomize.ChatWordPrefix.
            /// </summary>
            public static readonly string ProductNamePrefix = "REFUND_PRODUCT_NAME_PREFIX";
            /// <summary>
            /// The member names pad the count to three digits, but the keys do not. ProductName012
            /// maps to REFUND_PRODUCT_NAME_12, while ProductName116 maps to
            /// REFUND_PRODUCT_NAME_116.
            /// </summary>
            public static readonly string ProductName012 = "REFUND_PRODUCT_NAME_12";    // 【PF】お徳用！ジェム12個
            public static readonly string ProductName054 = "REFUND_PRODUCT_NAME_54";    // 【PF】スタンダードジェムパック　54個
            public static readonly string ProductName116 = "REFUND_PRODUCT_NAME_116";    // 【PF】お買い得！ジェム116個
            public static readonly string ProductName250 = "REFUND_PRODUCT_NAME_250";    // 【PF】スペシャルジェムパック　250個
            public static readonly string ProductName550 = "REFUND_PRODUCT_NAME_550";    // 【PF】★お得★ジェム550個
            public static readonly string ProductName800 = "REFUND_PRODUCT_NAME_800";    // 【PF】バリューパック　ジェム800個
        }

        #endregion
    }
}
