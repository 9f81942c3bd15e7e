extern alias gameserver;
extern alias player;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Peldaria;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules a quest stage rests on, through the game's own battle code: a chain's damage, a
    /// buff's turns, an abnormal state's end and an enemy's choice of action. The masters (the
    /// battle constants, the enemy models) come from the client database the server stand-in ships.
    /// </summary>
    [Collection("Engine")]
    public class QuestBattleTests
    {
        static readonly object dbLock = new object();

        /// <summary>Writes the server stand-in's client database where the masters read it.</summary>
        static void EnsureClientDb()
        {
            lock (dbLock)
            {
                var path = Jalvezo.Common.ClientDbFileSystem.DecryptedFilePath;
                if (File.Exists(path) && new FileInfo(path).Length > 0) return;
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "ClientDb"))) dir = dir.Parent;
                var sqlDir = Path.Combine(dir.FullName, "stubs", "GameServer", "ClientDb");
                using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    command.CommandText = File.ReadAllText(Path.Combine(sqlDir, "schema.sql")) + File.ReadAllText(Path.Combine(sqlDir, "data.sql"));
                    command.ExecuteNonQuery();
                }
            }
        }

        class AttackerData : QuestCharacterData
        {
            public AttackerData(JobKind kind)
            {
                Job = new Job { master = new JobMaster { kind = kind } };
                PassiveEffectManager = new UnitPassiveEffectManager();
            }
        }

        static QuestEnemyUnit Enemy(int hp, int defence, QuestEnemyAttributeEfficient efficientKnight, params QuestEnemyAction[] actions)
        {
            var master = new QuestEnemyMaster { hp = hp, defence = defence, turn = 1, efficient_knight = efficientKnight, actions = new List<QuestEnemyAction>(actions) };
            var enemy = new GameObject("enemy").AddComponent<QuestEnemyUnit>();
            enemy.Data = new QuestEnemyData(master);
            return enemy;
        }

        static QuestEnemyAction Action(QuestEnemyAttackTrigger trigger, int triggerValue = 0)
        {
            return new QuestEnemyAction { trigger = trigger, trigger_value = triggerValue };
        }

        /// <summary>Boots to the quest map with the new account's party of three, departs with
        /// the first helper into the first stage and waits for its first wave.</summary>
        static gameserver::GameServer.Account Depart(gameserver::GameServer.Server server, Func<bool> reached = null)
        {
            var account = BootTests.BootToTheMenuSet(server, pastFirstStage: true);
            GameRun.Until(() => !UnityEngine.Object.FindObjectOfType<QuestMapView>().UnlockEffect.IsPlayingEffect);   // the stage buttons act after the map's effect
            GameRun.Tap("stageButtons0.OnStageClick");
            GameRun.Until(() => UnityEngine.Object.FindObjectOfType<Jalvezo.Common.QuestStageBottomPopupView>() != null);
            UnityEngine.Object.FindObjectOfType<Jalvezo.Common.QuestStageBottomPopupView>().OnSoloBtn();
            GameRun.Until(() => Application.loadedLevelName == "QuestDepartureSoloScene" && !FadeManager.Instance.IsFade);
            UnityEngine.Object.FindObjectsOfType<QuestHelperRowView>()[0].OnTouchup();
            GameRun.Tap("partiesView.OnQuestStartBtn");
            QuestPuzzleCtrl puzzle = null;
            GameRun.Until(reached ?? (() => (puzzle = UnityEngine.Object.FindObjectOfType<QuestPuzzleCtrl>()) != null && puzzle.Wave == 1 && puzzle.UnitCtrl.CharacterUnits != null), 60);
            return account;
        }

        [Fact]
        public void TheAutoSkillDialogListsTheAutoSkillOfEachPartyPlace()
        {
            using (var server = GameRun.StartServer())
            {
                Depart(server, () => GameRun.Shows("label  friendHeaderLabel"));   // the dialog a stage opens with
                var rows = player::Player.Program.Screen().Split('\n').Where(l => l.StartsWith("label  skillNameLabel: "));
                var units = UnityEngine.Object.FindObjectOfType<QuestPuzzleCtrl>().UnitCtrl.CharacterUnits;   // the party's three and the helper
                Assert.Equal(units.Select(u => "label  skillNameLabel: " + u.Data.AutoSkill.Name), rows);
            }
        }

        static void TapUntil(Func<bool> done)
        {
            for (int i = 0; i < 20 && !done(); i++)
            {
                EngineHost.Run(60);
                if (!done()) GameRun.Tap("QuestResultScene.OnClickScreen");
            }
            Assert.True(done());
        }


        [Fact]
        public void AStageWonFromTheMapShowsTheServersRewardsOnItsResultAndGoesBackToTheMap()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Depart(server);
                var stage = server.State.Masters.Stage(1, 1, 1);
                int coin = account.Coin, exp = account.Exp, items;
                account.Items.TryGetValue(stage.DropItemId, out items);
                // Area 1's first stage opens its two colours tutorial: two pages, then the auto button is free.
                for (int i = 0; i < 2; i++) { GameRun.Until(() => QuestTutorialMaskController.IsVisibleMask); GameRun.Tap("TutorialMask(Clone).OnClickEntireMask"); }
                GameRun.Tap("autoButton.OnClickButton");
                GameRun.Until(() => Application.loadedLevelName == "QuestResultScene" && !FadeManager.Instance.IsFade, 300);

                // The server's stage end: the person's coin (the stage's and its no-continue mission's 100) and exp, the stage
                // cleared and the next one open.
                Assert.Equal(coin + stage.Coin + 100, account.Coin);
                Assert.Equal(exp + stage.PersonExp, account.Exp);
                Assert.Equal(items + 1, account.Items[stage.DropItemId]);
                Assert.Contains(account.Results, r => r.AreaId == 1 && r.StageId == stage.Id && r.Difficulty == stage.Difficulty);

                // Taps step through the rewards, the score and the missions to the helper: a friend request, then the map.
                var result = UnityEngine.Object.FindObjectOfType<QuestResultSceneController>();
                TapUntil(() => result.State == QuestResultSceneController.ResultState.RewordEnd);
                Assert.True(GameRun.Shows("label  getExpLabel: " + stage.PersonExp));
                Assert.True(GameRun.Shows("label  coinLabel: " + stage.Coin));
                TapUntil(() => result.State == QuestResultSceneController.ResultState.FriendRequest);
                Assert.True(GameRun.Shows("label  highScoreLabel: " + account.Results[0].Highscore));
                GameRun.Tap("listController0");   // the helper chosen for a friend request
                GameRun.Until(() => GameObject.Find("requestButton") != null);   // the OK shows once the helpers' icons are done
                GameRun.Tap("friendRequestController.OnClickButton");
                GameRun.Tap("CommonPopup(Clone).OnClickMiddle");
                GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade);
                Assert.Contains(server.State.Accounts.First(a => a.Name == "Alda").PersonId, account.Friends);   // a resident player accepts at once
                Assert.Equal(account.Coin.ToString(), BootTests.Label("coinLabel"));
                Assert.Equal(account.Stone.ToString(), BootTests.Label("stoneLabel"));
            }
        }

        [Fact]
        public void ADefeatedPartyRetiresAndTheServerIsToldTheStageFailed()
        {
            using (var server = GameRun.StartServer())
            {
                var account = Depart(server);
                var units = UnityEngine.Object.FindObjectOfType<QuestPuzzleCtrl>().UnitCtrl.CharacterUnits;
                units[0].Damage(QuestDamageManager.Instance.BattleInfo.TotalHP, null);   // a hit of the party's whole HP
                GameRun.Tap("StoneUseConfirmPopup(Clone).OnClickNo");   // no continue: the retire confirmation
                GameRun.Tap("ConfirmRetiredPopup(Clone).OnClickAccept");
                GameRun.Until(() => account.Progress == null);   // the server's stage failed
                GameRun.Until(() => BootTests.Label("message") == "Quest dead reason single play");   // the defeat's tip, then the map
                GameRun.Tap("Toast(Clone).OnClickScreen");
                GameRun.Until(() => Application.loadedLevelName == "QuestMapScene" && !FadeManager.Instance.IsFade);
                Assert.Empty(account.Results);
            }
        }

        [Fact]
        public void AChainRaisesTheRateAndTheDamageFollowsTheEnemysWeakness()
        {
            EnsureClientDb();
            var constants = QuestConstantManager.Instance;
            var chain = QuestChainManager.Instance;
            chain.Init();
            int panels = constants.BasePanelCountMin;

            // Two characters in a chain, each painting the base count of panels.
            chain.CurrentUnitCounter = panels;
            chain.Chain(null, false);
            chain.CurrentUnitCounter = panels;
            chain.EndOperation(null, false);

            // Each link adds the chain rate (rate factor 1 at the base count) and the mana of its panels.
            Assert.Equal(1f + 2 * constants.AttackChainRate, chain.TotalChainRate, 3);
            Assert.Equal(1f + 2 * panels * constants.AttackTotalManaRate, chain.TotalManaRate, 3);
            Assert.Equal(2, chain.ChainCounter);

            // A knight's hit on a knight-weak enemy: attack base times the weak rate, less its defence.
            var damage = QuestDamageManager.Instance;
            damage.Init();
            var knight = new GameObject("knight").AddComponent<QuestCharacterUnit>();
            knight.Data = new AttackerData(JobKind.attacker);
            var weak = Enemy(1000, 20, QuestEnemyAttributeEfficient.weak, Action(QuestEnemyAttackTrigger.always));
            var plain = Enemy(1000, 20, QuestEnemyAttributeEfficient.normal, Action(QuestEnemyAttackTrigger.always));

            Assert.Equal(QuestDamageType.Critical, QuestDamageManager.DamageType(knight, weak));
            Assert.Equal(Mathf.RoundToInt(400 * constants.EnemyWeakRate - 20), damage.DamageCharacterToEnemy(knight, weak, 400));
            Assert.Equal(Mathf.RoundToInt(400 * constants.EnemyNeutralRate - 20), damage.DamageCharacterToEnemy(knight, plain, 400));
            // However strong the defence, a hit deals at least 1.
            Assert.Equal(1, damage.DamageCharacterToEnemy(knight, Enemy(1000, 100000, QuestEnemyAttributeEfficient.normal, Action(QuestEnemyAttackTrigger.always)), 400));
        }

        [Fact]
        public void ABuffCountsItsTurnsDownAndStopsRaisingTheRate()
        {
            var data = new QuestUnitData();
            data.AttackBuffStatus = new QuestUnitStatus(0.5f, 2);
            data.DefenseBuffStatus = new QuestUnitStatus(-0.2f, 1);
            Assert.Equal(0.5f, data.AttackRate, 3);
            Assert.True(data.IsDebuff);

            data.DecrementTurnToAllStatus();
            Assert.Equal(0.5f, data.AttackRate, 3);
            Assert.Equal(0f, data.DefenseRate, 3);
            Assert.False(data.IsDebuff);

            data.DecrementTurnToAllStatus();
            Assert.Equal(0f, data.AttackRate, 3);
            Assert.Equal(0, data.AttackBuffStatus.turn);
        }

        [Fact]
        public void ADebuffHealedForAllItsTurnsStopsLoweringTheRate()
        {
            var data = new QuestUnitData();
            data.DefenseBuffStatus = new QuestUnitStatus(-0.2f, 2);
            data.HealDebuff(3);
            Assert.False(data.IsDebuff);
            Assert.Equal(0f, data.DefenseRate, 3);
        }

        [Fact]
        public void AnAbnormalStateEndsAfterItsTurnsAndSaysSoOnce()
        {
            var data = new QuestUnitData();
            var stunChanges = new List<bool>();
            data.ChangeStunStatusHandler = isStun => stunChanges.Add(isStun);

            data.SetAbnormalStatus(QuestProbabiliityType.Stun, 2);
            data.SetAbnormalStatus(QuestProbabiliityType.Seal, 1);
            Assert.True(data.IsStun);
            Assert.True(data.IsAbnormal);

            data.DecrementTurnToAbnormalStatus();
            Assert.True(data.IsStun);
            Assert.False(data.IsSeal);

            data.DecrementTurnToAbnormalStatus();
            data.DecrementTurnToAbnormalStatus();
            Assert.False(data.IsAbnormal);
            Assert.Equal(new[] { true, false }, stunChanges);
        }

        [Fact]
        public void AnEnemysStunHealedByAStatusHealEndsAndAStunTakesHoldAgain()
        {
            EnsureClientDb();
            var data = new QuestEnemyData(new QuestEnemyMaster { hp = 1000, turn = 1, actions = new List<QuestEnemyAction>() });
            data.SetAbnormalStatus(QuestProbabiliityType.Stun, 2);
            data.RefreshAbnormalStatus();   // what a status heal (an ally's heal_status_effection) does to each target
            Assert.False(data.IsStun);

            data.SetAbnormalStatus(QuestProbabiliityType.Stun, 3);
            Assert.True(data.IsStun);
            Assert.Equal(3, data.StunStatus.turn);
        }

        [Fact]
        public void AnEnemyChoosesItsActionByTriggerAndHp()
        {
            EnsureClientDb();
            var preemptive = Action(QuestEnemyAttackTrigger.preemptive);
            var atHalf = Action(QuestEnemyAttackTrigger.at_hp_low, 50);
            var belowThird = Action(QuestEnemyAttackTrigger.in_hp_low, 30);
            var always = Action(QuestEnemyAttackTrigger.always);

            // A preemptive action comes before anything else.
            Assert.Same(preemptive, Enemy(1000, 0, QuestEnemyAttributeEfficient.normal, always, atHalf, preemptive).GetExecuteAction());

            var enemy = Enemy(1000, 0, QuestEnemyAttributeEfficient.normal, always, atHalf, belowThird);
            Assert.Same(always, enemy.GetExecuteAction());
            enemy.Data.CurrentHP = 500;
            Assert.Same(atHalf, enemy.GetExecuteAction());
            enemy.Data.AtHpLowAction.Remove(atHalf);
            Assert.Same(always, enemy.GetExecuteAction());
            enemy.Data.CurrentHP = 300;
            Assert.Same(belowThird, enemy.GetExecuteAction());
        }
    }
}
