/*
 * Plays the fight-friends event through the UI and restores every island's damage afterwards, so
 * later tests find the same world. AttackSpin forces a spin onto the attack segment. CanBeAttacked
 * filters friends from the server's own data before the UI is searched for them. The first test
 * repeats spin, friends tab, attack and confirm until the server's count reaches the current
 * tier's target. It checks the progress text at each step and the first reward on the final
 * return. The second test presets the counts on the server and logs in again, so the client starts
 * from them, then restores them and logs in once more.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Meta
{
    // Fight friends by clicks: the event on the activity center's limited tab jumps to the wheel; an attack spin's target
    // panel shows the event's progress on its friends tab, an attack on a friend chosen there adds to it on the result, and once
    // the first reward's attacks are made, the way back to the wheel collects that reward.
    [Collection("game")]
    public class FightFriendTests
    {
        private readonly GameFixture _game;

        public FightFriendTests(GameFixture game)
        {
            _game = game;
        }

        // A fire spin: the server lands the wheel on its attack segment, and the target panel comes up.
        void AttackSpin(World world, Player me)
        {
            lock (world)
            {
                // Both values are set under the world's lock. Full energy lets the spin go ahead.
                me.NextSegment = 2;
                me.Energy = me.MaxEnergy;
            }
            // The client's energy is set as well, so its wheel button takes the click.
            Global.userData.Energy.realValue = me.MaxEnergy;
            Assert.True(_game.RunUntil(() => !global::Wheel.Instance.IsPlaying && GameStateMgr.Instance.WheelButonEnabled.Value, 30), "the wheel stays busy");
            _game.Click("Wheel/buttonContainer/WheelButton");
            // The spin has reached the server once it has used the preset segment and moved
            // NextSegment below zero.
            Assert.True(_game.RunUntil(() => me.NextSegment < 0, 30), "the spin button does not spin");
            Assert.True(_game.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackTargetPanel.Instance != null && AttackTargetPanel.Instance.Visible, 30), "no attack");
        }

        // A friend without mercy or a protector, with a standing building to shoot.
        static bool CanBeAttacked(World world, Player f) => !(f.MercyTimes > 0 && f.MercyUntil > World.Now) && !world.Players.Any(g => g.Protecting == f.Uid && g.ProtectUntil > World.Now) && f.Buildings.Where((l, i) => l > 0 && f.Hp[i] > 0).Any();

        [Fact]
        public void AttacksOnFriendsChosenOnTheFriendsTabCollectTheFightFriendsReward()
        {
            const string Panel = "AttackTargetPanel/Container/", Result = "AttackTargetUser/_attackFriendActivityTransform/AttackFriendActivityResult(Clone)/";
            World world = _game.Server.World;
            Player me = world.Me;
            AttackFriendActivityMgr fight = CSharpSingleton<AttackFriendActivityMgr>.Instance;
            // Hp is cloned because the restore below copies back into the same arrays that attacks
            // lower in place.
            var islands = world.Players.ToDictionary(p => p, p => ((float[])p.Hp.Clone(), p.Shields));
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            Activities.Open(_game, "Limit", "fightFriend");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play, 10), "the event does not lead to the wheel");
            _game.Click("UIActivityPanel(Clone)/_closeBtn");
            // The reward check at the end needs a fresh start, with no tier taken yet.
            Assert.Equal(0, me.FightTaken);
            Assert.Equal(me.FightCount, fight.CumuFitCount);
            // need is the total attack count of the current tier. Each pass adds one attack, so
            // from 0 with need 3 the loop runs three times. The check below stops a loop whose
            // count never rises.
            int need = fight.GetCurrentIndexNeedTotalFitCount();
            long prize = fight.GetCurrentAttackFriendItem().Reward.GetRewardByIndex(0).Num;
            try
            {
                for (int attacks = 0; me.FightCount < need; attacks++)
                {
                    Assert.True(attacks < need, "too many attacks");
                    AttackSpin(world, me);
                    // TabButton_1 is the friends tab, where the progress node shows as
                    // "count/need", for example "0/3".
                    _game.Click(Panel + "Head/Tab/TabGroup/TabButton_1");
                    string progress = Panel + "PanelMask/Panel/InnerBg/AttackFriendActivityNode/AttackFriendActivity(Clone)/_cumuSlidervalueText";
                    Assert.True(_game.RunUntil(() => _game.Find(progress)?.GetComponent<Text>().text == me.FightCount + "/" + need, 10), "the friends tab shows no progress");
                    Player target = null;
                    Transform row = null;
                    // For each friend the server allows to be attacked, this looks among the
                    // ScrollRect's direct children for an active row whose nick begins with that
                    // friend's name. target is set inside the lambda, and the outer FirstOrDefault
                    // stops at the first row with an enabled attack button, so target ends as the
                    // friend of the returned row.
                    Assert.True(_game.RunUntil(() => (row = me.Friends.Select(world.Find).Where(f => CanBeAttacked(world, f))
                        .Select(f => _game.Find(Panel + "PanelMask/Panel/InnerBg/ScrollRect").transform.Cast<Transform>().FirstOrDefault(r => r.name == "Item(Clone)" && r.gameObject.activeSelf && r.Find("Nick").GetComponent<Text>().text.StartsWith((target = f).Name)))
                        .FirstOrDefault(r => r != null && r.Find("AttackButton").GetComponent<Button>().interactable)) != null, 10), "no friend to attack");
                    _game.Run(1);
                    _game.Click(row.Find("AttackButton").gameObject);
                    Assert.True(_game.RunUntil(() => AttackController.Instance.currentIslandData?.uid == target.Uid, 10));
                    // Picks the first building the server still shows standing, the same rule
                    // CanBeAttacked used.
                    int b = Enumerable.Range(0, target.Buildings.Length).First(i => target.Buildings[i] > 0 && target.Hp[i] > 0);
                    Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + b)?.GetComponent<Button>().interactable == true, 10));
                    int count = me.FightCount;
                    _game.Click("AttackSelect/Building" + b);
                    Assert.True(_game.RunUntil(() => _game.Find(Result + "_cumuSlidervalueText")?.GetComponent<Text>().text == (count + 1) + "/" + need, 30), "the result shows no progress");
                    Assert.Equal(count + 1, me.FightCount);
                    Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "no result");
                    // The coins are read before confirming, because the tier's reward is paid on
                    // the way back to the wheel.
                    long money = me.Money;
                    _game.Click("ConfirmPanel(Clone)/confirmButton");
                    Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !ConfirmPanel.Visible, 30), "not back on the wheel");
                    // Only the attack that reaches need collects. FightTaken 1 marks the first
                    // tier taken, and the HUD must catch up with the server's coins.
                    if (me.FightCount >= need)
                    {
                        _game.CloseReward();
                        Assert.Equal(1, me.FightTaken);
                        Assert.Equal(money + prize, me.Money);
                        Assert.True(_game.RunUntil(() => Global.userData.Money.Value == me.Money, 10));
                    }
                }
            }
            finally
            {
                // Runs even after a failed assertion, so the damaged islands and their shields are
                // put back.
                lock (world)
                    foreach (var island in islands)
                    {
                        island.Value.Item1.CopyTo(island.Key.Hp, 0);
                        island.Key.Shields = island.Value.Item2;
                    }
            }
        }

        // At a new login: the last tier's attacks were made in an earlier session, its reward not yet taken; the way back to the
        // wheel from the next attack collects its ten diamonds, in the HUD.
        [Fact]
        public void TheLastTierReachedBeforeALoginIsCollectedOnTheWayBack()
        {
            World world = _game.Server.World;
            Player me = world.Me;
            AttackFriendActivityMgr fight = CSharpSingleton<AttackFriendActivityMgr>.Instance;
            // Buildings are saved too, and the restore below copies every array back into place.
            var islands = world.Players.ToDictionary(p => p, p => ((int[])p.Buildings.Clone(), (float[])p.Hp.Clone(), p.Shields));
            int count = me.FightCount, taken = me.FightTaken;
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            try
            {
                // As after the earlier session: the three tiers' ten attacks made, the first two tiers taken.
                lock (world)
                {
                    me.FightCount = 10;
                    me.FightTaken = 3;
                }
                // The client reads the preset counts only at login, so it must log in again.
                Activities.Relogin(_game);
                _game.CloseStartPopupsAsTheyCome();
                _game.CloseWindows();
                Assert.True(_game.RunUntil(() => fight.CumuFitCount == 10, 30), "the event's data doesn't come");
                AttackSpin(world, me);
                Player target = me.Friends.Select(world.Find).First(f => CanBeAttacked(world, f));
                Tests.Island.IslandPlay.AimAt(_game, target, 1);
                int b = Enumerable.Range(0, target.Buildings.Length).First(i => target.Buildings[i] > 0 && target.Hp[i] > 0);
                Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + b)?.GetComponent<Button>().interactable == true, 10));
                _game.Click("AttackSelect/Building" + b);
                Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "no result");
                int diamonds = me.Diamonds;
                _game.Click("ConfirmPanel(Clone)/confirmButton");
                Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !ConfirmPanel.Visible, 30), "not back on the wheel");
                // Next to the preset 3 for the first two tiers, 7 adds the third tier.
                Assert.True(_game.RunUntil(() => me.FightTaken == 7, 10), "the last tier, reached before the login, is not collected");
                _game.CloseReward();
                Assert.Equal(diamonds + 10, me.Diamonds);
                Assert.True(_game.RunUntil(() => _game.Find("UI_Main/diamondDisplay").GetComponent<Text>().text == me.Diamonds.ToString(), 10), "the HUD's diamonds stay behind");
            }
            finally
            {
                // Puts back the counts and islands, then logs in again so the client drops the
                // preset state before the next test.
                lock (world)
                {
                    me.FightCount = count;
                    me.FightTaken = taken;
                    foreach (var island in islands)
                    {
                        island.Value.Item1.CopyTo(island.Key.Buildings, 0);
                        island.Value.Item2.CopyTo(island.Key.Hp, 0);
                        island.Key.Shields = island.Value.Item3;
                    }
                }
                Activities.Relogin(_game);
                _game.CloseStartPopupsAsTheyCome();
                _game.CloseWindows();
            }
        }
    }
}
