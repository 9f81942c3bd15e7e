/*
 * Runs the reward part of the quest result screen as a state machine. An Init overload first loads
 * every sub-controller with the results: character experience, job-master bonus, player
 * experience, drops and coins. StartUpdate then enters Character, and each Update handler polls
 * its sub-controller until it is done before ChangeState moves on through a timed Wait. The order
 * is Character, MasterBonus when any bonus exists, Person, Item when any item was added, Coin, and
 * Scenario when a seen scenario id is set, then End. A tap (isTouch) skips the running animation,
 * and leaving Coin or Scenario marks the scene's reward phase as finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Jalvezo.Common;
using Peldaria;
using static Jalvezo.Common.SoundEvents;

public class ResultRewardController : QuestResultBaseController
{
    /// <summary>
    /// Wait is a holding state with no handlers, which ChangeState uses between steps; End also has
    /// no handlers.
    /// </summary>
    enum State
    {
        None,
        Character,
        MasterBonus,
        Person,
        Coin,
        Item,
        Scenario,
        Wait,
        End
    }

    /// <summary>
    /// Four display slots; Max is the slot count and sizes the character array and the loops over
    /// it.
    /// </summary>
    enum CharacterPosition
    {
        Left,
        LeftCenter,
        RightCenter,
        Right,
        Max
    }

    [ObjectLabel("キャラクターの経験値の制御クラス", typeof(ResultCharacterExpController))]
    [SerializeField]
    private ResultCharacterExpController[] characterExpController = new ResultCharacterExpController[(int)CharacterPosition.Max];

    [ObjectLabel("マスターボーナスの制御クラス", typeof(ResultMasterBonusController))]
    [SerializeField]
    private ResultMasterBonusController masterBonusController;

    [ObjectLabel("プレイヤーランクの制御クラス", typeof(ResultPersonExpController))]
    [SerializeField]
    private ResultPersonExpController personExpController;

    [ObjectLabel("取得アイテムの制御クラス", typeof(ResultRewardItemController))]
    [SerializeField]
    private ResultRewardItemController rewardItemController;

    [ObjectLabel("コインの制御クラス", typeof(ResultCoinController))]
    [SerializeField]
    private ResultCoinController coinController;


    private static readonly float StateChangeMarginTime = 0.5f;
    private static readonly float StageChangeTimeMasterBonus = 1f;
    private StateMachine<State> state;

    /// <summary>
    /// Zero means no scenario popup; only the multiplayer Init overload sets it.
    /// </summary>
    private int seenScenarioId;

    /// <summary>
    /// Solo or friend variant: only the first character is flagged as leader, and every slot gets
    /// an empty player label. A character's auto-skill coin bonus counts only when the user owns
    /// that character or isFriend is set.
    /// </summary>
    public void Init(List<QuestCharacterData> characters, int characterExp, List<Peldaria.JobMastered> masterBonus, int personExp, List<QuestEnemyDrop> drops,
        Dictionary<int, int> luckDropItems, int coin, IncentiveContent adventDropItem, QuestStageConstMaster stageConst, bool isFriend)
    {
        // The coin multiplier starts at 1 and each character adds its bonus fraction; for example,
        // two accessories with value 10 give 1 + 0.1 + 0.1 = 1.2.
        var coinRate = 1f;
        var isExistLeader = false;

        var index = 0;
        foreach (var character in characters)
        {
            // A character counts as owned when the user holds one with the same stack id; the
            // result is passed to the slot and gates the coin auto-skill bonus.
            var isGet = User.Instance.Characters.Where(c => c.stack_id == character.StackId).Count() > 0;
            var leader = false;
            if (!isExistLeader)
            {
                leader = isExistLeader = true;
            }

            characterExpController[index].Init(leader, character.Job, characterExp, GetExpRate(character), isGet, string.Empty);
            coinRate += GetCoinAddRate(character, isGet || isFriend);
            index++;
        }

        masterBonusController.Init(characters, masterBonus);
        personExpController.Init(personExp);

        // Drops with item id 0 are skipped, and each other drop is rare when the stage's rare list
        // contains it. The advent item also carries its amount, and luck drops are never marked
        // rare.
        foreach (var drop in drops)
        {
            if (drop.item_m_id != 0)
            {
                var isRare = stageConst.RareDrops.Contains(drop.item_m_id);
                rewardItemController.AddItem(drop.item_m_id, isRare);
            }
        }
        if (adventDropItem != null)
        {
            var isRare = stageConst.RareDrops.Contains(adventDropItem.ContentId);
            rewardItemController.AddItem(adventDropItem.ContentId, isRare, -1, true, adventDropItem.content_amount);
        }

        foreach (var luckItem in luckDropItems)
        {
            rewardItemController.AddItem(luckItem.Value, false, luckItem.Key);
        }

        coinController.Set(coin, coinRate);
    }

    /// <summary>
    /// Multiplayer variant: the leader flags and the 1P to 4P labels for each slot come from the
    /// starting player ids checked against the players still present in the result, and every
    /// character's coin auto-skill counts.
    /// </summary>
    public void Init(List<QuestCharacterData> characters, int characterExp, List<Peldaria.JobMastered> masterBonus, int personExp, List<QuestEnemyDrop> drops, 
        Dictionary<int, int> luckDropItems, int coin, IncentiveContent adventDropItem, List<int> startPlayerIds, List<SimplePerson> otherPlayers, 
        QuestStageConstMaster stageConst, int seenScenarioId)
    {
        var coinRate = 1f;

        var leaderFlags = CreateLeaderFlagList(startPlayerIds, otherPlayers);
        var playerNumbers = CreatePlayerNumberList(startPlayerIds, otherPlayers);

        var index = 0;
        foreach (var character in characters)
        {
            var isGet = User.Instance.Characters.Where(c => c.stack_id == character.StackId).Count() > 0;
            characterExpController[index].Init(leaderFlags[index], character.Job, characterExp, GetExpRate(character), isGet, playerNumbers[index]);
            coinRate += GetCoinAddRate(character, true);
            index++;
        }

        masterBonusController.Init(characters, masterBonus);
        personExpController.Init(personExp);

        foreach (var drop in drops)
        {
            if (drop.item_m_id != 0)
            {
                var isRare = stageConst.RareDrops.Contains(drop.item_m_id);
                rewardItemController.AddItem(drop.item_m_id, isRare);
            }
        }
        if (adventDropItem != null)
        {
            var isRare = stageConst.RareDrops.Contains(adventDropItem.ContentId);
            rewardItemController.AddItem(adventDropItem.ContentId, isRare, -1, true, adventDropItem.content_amount);
        }

        foreach (var luckItem in luckDropItems)
        {
            rewardItemController.AddItem(luckItem.Value, false, luckItem.Key);
        }

        coinController.Set(coin, coinRate);

        this.seenScenarioId = seenScenarioId;
    }

    /// <summary>
    /// Registers the handlers for each step; Wait and End have none, so the machine idles in them.
    /// This must run before StartUpdate sets the first state.
    /// </summary>
    protected override void OnAwake()
    {
        this.state = new StateMachine<State>();

        this.state.AddState(State.Character, EnterCharacter, UpdateCharacter, ExitCharacter);
        this.state.AddState(State.MasterBonus, EnterMasterBonus, UpdateMasterBonus, ExitMasterBonus);
        this.state.AddState(State.Person, EnterPerson, UpdatePerson, ExitPerson);
        this.state.AddState(State.Coin, EnterCoin, UpdateCoin, ExitCoin);
        this.state.AddState(State.Item, EnterItem, UpdateItem, ExitItem);
        this.state.AddState(State.Scenario, EnterScenario, UpdateScenario, ExitScenario);
        this.state.AddState(State.Wait);
        this.state.AddState(State.End);
    }

    protected override void OnUpdate()
    {
        this.state.Update();
    }

    protected override void StartUpdate()
    {
        this.state.SetState(State.Character);
    }

    protected override void SetEndStatus()
    {
    }

    /// <summary>
    /// Returns a multiplier built from percent values. It adds the accessory's first effect if that
    /// is exp_up, otherwise its second effect if that is exp_up, so at most one accessory bonus
    /// counts, and then the job auto-skill if that is exp_up. Example: an accessory value of 20 and
    /// an auto-skill value of 10 give 1 + 0.2 + 0.1 = 1.3.
    /// </summary>
    private float GetExpRate(QuestCharacterData character)
    {
        var expRate = 1f;

        if (character.Accessory != null)
        {
            if (character.Accessory.MasterData.EffectMaster.effect_type == PassiveCharacterEffect.exp_up)
            {
                expRate += character.Accessory.MasterData.effect1_value1 / 100f;
            }
            else
            {
                if (character.Accessory.MasterData.EffectMaster2 != null && character.Accessory.MasterData.EffectMaster2.effect_type == PassiveCharacterEffect.exp_up)
                {
                    expRate += character.Accessory.MasterData.effect2_value1 / 100f;
                }
            }
        }

        if (character.Job.character_parameter.AutoSkill.EffectMaster.effect_type == PassiveCharacterEffect.exp_up)
        {
            expRate += character.Job.character_parameter.AutoSkill.effect_value1 / 100f;
        }

        return expRate;
    }

    /// <summary>
    /// Uses the same lookup as GetExpRate but for coin_up, and returns only the added fraction
    /// starting from 0 so that Init can sum it over the characters. The auto-skill part counts only
    /// when isEnableAutoSkill is true.
    /// </summary>
    private float GetCoinAddRate(QuestCharacterData character, bool isEnableAutoSkill)
    {
        var expRate = 0f;

        if (character.Accessory != null)
        {
            if (character.Accessory.MasterData.EffectMaster.effect_type == PassiveCharacterEffect.coin_up)
            {
                expRate += character.Accessory.MasterData.effect1_value1 / 100f;
            }
            else
            {
                if (character.Accessory.MasterData.EffectMaster2 != null && character.Accessory.MasterData.EffectMaster2.effect_type == PassiveCharacterEffect.coin_up)
                {
                    expRate += character.Accessory.MasterData.effect2_value1 / 100f;
                }
            }
        }

        if (isEnableAutoSkill && character.Job.character_parameter.AutoSkill.EffectMaster.effect_type == PassiveCharacterEffect.coin_up)
        {
            expRate += character.Job.character_parameter.AutoSkill.effect_value1 / 100f;
        }

        return expRate;
    }

    /// <summary>
    /// Switching to Wait at once stops the current Update handler from firing the transition again
    /// on later frames. The target state is entered after 1 second before MasterBonus and after 0.5
    /// seconds otherwise.
    /// </summary>
    private void ChangeState(State nextState)
    {
        var changeTime = nextState == State.MasterBonus ? StageChangeTimeMasterBonus : StateChangeMarginTime;

        state.SetState(State.Wait);

        TimeManager.Instance.AddUnique(changeTime, () =>
        {
            state.SetState(nextState);
        });
    }

    private void EnterCharacter()
    {
        var isPlaySe = false;
        // Starts all four bars, and plays the experience sounds only if at least one bar is still
        // running after it starts.
        for (int i = 0; i < (int)CharacterPosition.Max; i++)
        {
            characterExpController[i].StartExpTransition();
            isPlaySe |= !characterExpController[i].IsEnd;
        }

        if (isPlaySe)
        {
            SoundManager.Instance.PostEvent(Se.Result.PlayExpPlus);
            SoundManager.Instance.PostEvent(Se.Result.PlayExpBar);
        }
    }

    private void EnterMasterBonus()
    {
        masterBonusController.ShowStart();
    }

    private void EnterPerson()
    {
        personExpController.StartExpTransition();
    }

    private void EnterItem()
    {
        rewardItemController.ShowStart();
    }

    private void EnterCoin()
    {
        coinController.StartUpdate();
    }

    private void EnterScenario()
    {
        using (var master = new ScenarioMasterConnection())
        {
            var scenario = master.GetById(seenScenarioId);

            // The scenario title goes into the message, and the last callback moves the machine to
            // End.
            CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Quest.ScenarioSeen, scenario.Title), CommonPopup.Instance.Close, () =>
            {
                // シナリオオープン後の処理はホーム画面でするのが理想だが、
                // 途中離脱されたら、シナリオを見られずに終了になるため、報酬終了扱いにしておく

                ChangeState(State.End);
            });
        }
    }

    private void UpdateCharacter()
    {
        var isEnd = true;

        // A tap skips every bar, and the step ends only once all four report IsEnd.
        if (isTouch)
        {
            for (int i = 0; i < (int)CharacterPosition.Max; i++)
            {
                characterExpController[i].SkipExpTransition();
            }
        }

        for (int i = 0; i < (int)CharacterPosition.Max; i++)
        {
            isEnd &= characterExpController[i].IsEnd;
        }

        if (isEnd)
        {
            ChangeState(masterBonusController.IsExistMasterBonus ? State.MasterBonus : State.Person);
        }
    }

    private void UpdateMasterBonus()
    {
        if (masterBonusController.IsEnd)
        {
            ChangeState(State.Person);
        }
    }

    private void UpdatePerson()
    {
        if (isTouch)
        {
            personExpController.SkipExpTransition();
        }

        // The item step is skipped when no reward item was added.
        if (personExpController.IsEnd)
        {
            ChangeState(rewardItemController.ItemCount > 0 ? State.Item : State.Coin);
        }
    }

    private void UpdateItem()
    {
        if (isTouch)
        {
            rewardItemController.Skip();
        }

        if (rewardItemController.IsEnd)
        {
            ChangeState(State.Coin);
        }
    }

    private void UpdateCoin()
    {
        // A tap calls SetAmount, and the step ends once the coin controller no longer reports
        // IsUpdate.
        if (isTouch)
        {
            coinController.SetAmount();
        }

        if (!coinController.IsUpdate)
        {
            // With no seen scenario the rewards end here; otherwise the scenario popup comes
            // first.
            if (seenScenarioId == 0)
            {
                ChangeState(State.End);
            }
            else
            {
                ChangeState(State.Scenario);
            }
        }
    }

    private void UpdateScenario()
    {
    }

    /// <summary>
    /// Stops the experience bar sound started in EnterCharacter, also when the bars were skipped.
    /// </summary>
    private void ExitCharacter()
    {
        SoundManager.Instance.PostEvent(Se.Result.StopExpBar);
    }

    private void ExitMasterBonus()
    {
    }

    private void ExitPerson()
    {
    }

    private void ExitItem()
    {
    }

    /// <summary>
    /// The reward end is set here only when no scenario follows; otherwise ExitScenario sets it, so
    /// it is set once either way.
    /// </summary>
    private void ExitCoin()
    {
        if (seenScenarioId == 0)
        {
            sceneController.State = QuestResultSceneController.ResultState.RewordEnd;
        }
    }

    private void ExitScenario()
    {
        sceneController.State = QuestResultSceneController.ResultState.RewordEnd;
    }

    /// <summary>
    /// Returns one flag per slot, and by default the first N slots are true, where N is the number
    /// of distinct starting players. When the result has fewer players than the start, a starting
    /// slot stays true only if its id is the user's or belongs to a player still in the result.
    /// Example: start ids 10, 20 and 30, with the user as 10 and only 20 remaining, give true,
    /// true, false, false.
    /// </summary>
    private List<bool> CreateLeaderFlagList(List<int> startPlayers, List<SimplePerson> resultOtherPlayers)
    {
        resultOtherPlayers = resultOtherPlayers ?? new List<SimplePerson>();
        var leaderFlags = new List<bool>();
        var playerCount = startPlayers.Distinct().Count();

        switch (playerCount)
        {
            case 1:
                leaderFlags = new List<bool>() { true, false, false, false };
                break;
            case 2:
                leaderFlags = new List<bool>() { true, true, false, false };
                break;
            case 3:
                leaderFlags = new List<bool>() { true, true, true, false };
                break;
            case 4:
                leaderFlags = new List<bool>() { true, true, true, true };
                break;
        }

        // The same player count at the start and in the result means nobody left, so the default
        // flags stand.
        if (playerCount == resultOtherPlayers.Count() + 1)
        {
            return leaderFlags;
        }

        // リザルト用マルチAPIで現在パーティ編成中のプレイヤー情報を取得
        // スタート時のID順とリザルト取得時のID順を照らし合わせる
        var resultPlayerIds = new List<int>() {User.Instance.PersonInfo.id};
        resultPlayerIds.AddRange(resultOtherPlayers.ConvertAll(sp => sp.id));


        for (int i = 0; i < playerCount; i++)
        {
            var exist = resultPlayerIds.Exists(id => id == startPlayers[i]);
            leaderFlags[i] = exist;
        }

        return leaderFlags;
    }

    /// <summary>
    /// Labels the slots with player numbers, wrapping when fewer than four players share the four
    /// slots; for example, two players give 1P, 2P, 1P, 2P. A starting player missing from the
    /// result gets an empty label, but only the first N slots are checked, so the wrapped slots
    /// keep their labels.
    /// </summary>
    private List<string> CreatePlayerNumberList(List<int> startPlayers, List<SimplePerson> resultOtherPlayers)
    {
        resultOtherPlayers = resultOtherPlayers ?? new List<SimplePerson>();
        var playerNumbers = new List<string>();
        var playerCount = startPlayers.Distinct().Count();
        switch (playerCount)
        {
            case 1:
                playerNumbers = new List<string>() { "1P", "1P", "1P", "1P" };
                break;
            case 2:
                playerNumbers = new List<string>() { "1P", "2P", "1P", "2P" };
                break;
            case 3:
                playerNumbers = new List<string>() { "1P", "2P", "3P", "1P" };
                break;
            case 4:
                playerNumbers = new List<string>() { "1P", "2P", "3P", "4P" };
                break;
        }

        if (playerCount == resultOtherPlayers.Count() + 1)
        {
            return playerNumbers;
        }

        // リザルト用マルチAPIで現在もパーティ編成しているプレイヤー情報を取得
        // スタート時のID順とリザルト取得時のID順を照らし合わせる
        var resultPlayerIds = new List<int>() {User.Instance.PersonInfo.id};
        resultPlayerIds.AddRange(resultOtherPlayers.ConvertAll(sp => sp.id));

        for (int i = 0; i < playerCount; i++)
        {
            var exist = resultPlayerIds.Exists(id => id == startPlayers[i]);
            if (!exist)
            {
                playerNumbers[i] = string.Empty;
            }
        }

        return playerNumbers;
    }
}
