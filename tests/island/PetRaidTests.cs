/*
 * Tests that drive the running game together with its in-process server world. Each fixture first
 * waits for the main screen. Helpers force a wheel segment and answer the confirm panel, while the
 * tests set pets, shields and protection on the server's players under the world's lock before
 * they act. The octopus and turtle tests play through the client's panels, and the last test posts
 * attacks straight to the server and reads each reply. Every check of pet energy compares it
 * before and after against Server.PetSp.
 */
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Tests.Island
{
    // In raids: the pets the player carries are sent with his steals and attacks from the skill selector.
    [Collection("game")]
    public class PetRaidTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }
        /// <summary>
        /// The pet button in the skill selector. It is both the guide finger's expected target and
        /// the click that sends the octopus.
        /// </summary>
        private const string Option = "UI_SkillSelector(Clone)/petSocket/UI_SkillPet(Clone)/btn";

        public PetRaidTests(GameFixture game)
        {
            _game = game;
            IslandPlay.Ready(game);
        }

        /// <summary>
        /// Forces the spin onto a segment: the server's next segment is set and the energy filled
        /// under the lock. The helper then waits for the wheel button at the Play camera and clicks
        /// it, taking NextSegment dropping below zero as the server having used the forced segment.
        /// </summary>
        private void Spin(int segment)
        {
            Player me = W.Me;
            lock (W)
            {
                me.NextSegment = segment;
                me.Energy = me.MaxEnergy;
            }
            // The device's energy is filled too, so the client and the server agree on a full bar.
            Global.userData.Energy.realValue = me.MaxEnergy;
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.WheelButonEnabled.Value, 30), IslandPlay.State());
            _game.Click("Wheel/buttonContainer/WheelButton");
            Assert.True(_game.RunUntil(() => me.NextSegment < 0, 30), "the spin button does not spin");
        }

        /// <summary>
        /// The shared ending of a steal or an attack. It waits for the confirm panel, taps it, and
        /// waits until the camera is back at Play with the panel gone.
        /// </summary>
        private void Confirm()
        {
            Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), IslandPlay.State());
            _game.Click("ConfirmPanel(Clone)/confirmButton");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !ConfirmPanel.Visible, 30), IslandPlay.State());
        }

        // The guide's finger points at the octopus at a steal; a steal taken without it ends the guide unmarked, the wheel spins
        // again and the finger comes at the next steal. The octopus swims to the cash king's island; a steal from him with it
        // spends its energy, takes a share more and marks the guide.
        [Fact]
        public void OctopusFindsTheCashKingAndStealsMore()
        {
            Player me = W.Me;
            Pet octopus = me.Pets[PetID.octopus];
            // The guide's bit in GuideMark sits one below its id: an id of 3 would give 1L << 2 =
            // 4.
            long mark = 1L << ((int)GuideID.Usectopus - 1);
            int mp = octopus.Mp;
            // Looks at inactive children as well, and holds only while the finger is shown and
            // aims at the pet option's transform.
            bool Pointed() => UIGuide.Instance?.GetComponentInChildren<GuideFinger>(true) is GuideFinger finger && !finger.hidden && finger.target?.transform == _game.Find(Option)?.transform;
            Spin(5);
            Assert.True(_game.RunUntil(() => _game.Find(Option) != null && _game.Find("StealSelect/Island0")?.GetComponent<Button>().interactable == true && Pointed(), 30), IslandPlay.State());
            _game.Click("StealSelect/Island0");
            Confirm();
            // A steal without the octopus leaves its energy untouched.
            Assert.Equal(mp, octopus.Mp);
            Spin(5);
            // The guide that was not followed leaves its mark unset.
            Assert.Equal(0, me.GuideMark & mark);
            Assert.True(_game.RunUntil(() => _game.Find(Option) != null && _game.Find("StealSelect/Island0")?.GetComponent<Button>().interactable == true && Pointed(), 30), IslandPlay.State());
            // The king is the richest other player, located by his slot in the player's steal
            // targets.
            int king = System.Array.IndexOf(me.StealTargets, W.Others(me).OrderByDescending(o => o.Money).First().Uid);
            _game.Click(Option);
            // Pet4 is the octopus's model, which must reach the king's island before the steal.
            Assert.True(_game.RunUntil(() => _game.Find("StealIslands/Island" + king + "/Pet4(Clone)") != null && GameStateMgr.Instance.InputEnabled.Value, 10), IslandPlay.State());
            Player target = W.Find(me.StealTargets[king]);
            // Both balances are taken first, so the stolen amount comes from the target's loss.
            long mine = me.Money, his = target.Money;
            _game.Click("StealSelect/Island" + king);
            Confirm();
            Assert.Equal(mp - Server.PetSp, octopus.Mp);
            Assert.Equal(octopus.Mp, PetMgr.Instance.GetData(PetID.octopus).mp);
            long stolen = his - target.Money;
            // The player gains exactly what the target lost.
            Assert.Equal(mine + stolen, me.Money);
            Assert.True(_game.RunUntil(() => (me.GuideMark & mark) != 0, 10), "the followed guide is not marked");
        }
        // A world player's carried turtle guards her island: the player's shot at Dita, who has no shield, chosen on the target
        // panel's friends tab, meets her turtle; the defend result shows, her building stands and the turtle spends its energy.
        [Fact]
        public void DitasCarriedTurtleStopsTheShot()
        {
            // Only the shield count is put back in the finally block; mini protection and mercy
            // stay cleared.
            Player dita = W.Find(10005);
            Pet turtle = dita.Pets[PetID.turtle];
            int shields = dita.Shields;
            lock (W)
            {
                dita.Shields = 0;
                dita.MiniProtected.Clear();
                dita.MercyTimes = 0;
            }
            try
            {
                Spin(2);
                Assert.True(_game.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackTargetPanel.Instance.Visible, 30), IslandPlay.State());
                // Tab 1 is the friends tab.
                IslandPlay.AimAt(_game, dita, 1);
                // Picks the first building that is built and standing. First throws if she has
                // none.
                int b = Enumerable.Range(0, dita.Buildings.Length).First(i => dita.Buildings[i] > 0 && dita.Hp[i] > 0);
                float hp = dita.Hp[b];
                int mp = turtle.Mp;
                Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + b)?.GetComponent<Button>().interactable == true, 10));
                _game.Click("AttackSelect/Building" + b);
                // Pet3 is the turtle's model on her island.
                Assert.True(_game.RunUntil(() => _game.Find("AttackIsland/Pet3(Clone)") != null, 10), "no turtle on her island");
                Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "the shell never met the turtle");
                // The result is marked as a turtle defence before the panel is confirmed.
                Assert.True(AttackController.Instance.attackResultData.IsTurtleDefend);
                Confirm();
                Assert.Equal(hp, dita.Hp[b]);
                Assert.Equal(mp - Server.PetSp, turtle.Mp);
            }
            finally
            {
                lock (W)
                    dita.Shields = shields;
            }
        }

        /// <summary>
        /// Sends an attack from a player without the client. The wheel status and fire target are
        /// set first, the way a fire spin would leave them. The building is sent one-based, and the
        /// news its push raises on the device is then closed.
        /// </summary>
        private JsonNode Attack(Player from, Player to, int building, int pet)
        {
            lock (W)
            {
                from.WheelStatus = "fire";
                from.FireTarget = to.Uid;
            }
            JsonNode reply = Tests.Raid.RaidJobTests.Post(_game, from, "userweapon/attack/", ("puid", to.Uid), ("id", building + 1), ("type", 0), ("pid", pet));
            IslandPlay.CloseNews(_game);
            return reply;
        }

        // Pets' skills in an attack: the eel's shot breaks the target's shield and damages the building; the target's turtle
        // stops a shot when he has no shield; his starfish mends the building a shot damaged. Each spends its energy.
        [Fact]
        public void AttackPetsSpendTheirEnergyOnTheirSkills()
        {
            Player me = W.Me, bruno = W.Find(10003);
            float[] hp = (float[])me.Hp.Clone();
            int level = me.Buildings[0], b = 0;
            int shields = me.Shields;
            // The eel belongs to Bruno, the turtle and starfish to the player. All three start at
            // level 1 with 4 energy and resting, so each skill's use shows as 4 going to 3.
            var pets = new[] { bruno.Pets[PetID.electricEel], me.Pets[PetID.turtle], me.Pets[PetID.starFish] };
            lock (W)
            {
                foreach (Pet pet in pets)
                {
                    pet.Level = 1;
                    pet.Mp = 4;
                    pet.Status = (int)PetStatus.rest;
                }
                // Only the eel is carried for the first shot.
                pets[0].Status = (int)PetStatus.carryFree;
                // One shield lets the eel's break show, and the building has a level of at least 1
                // and full hp.
                me.Shields = 1;
                me.Buildings[b] = System.Math.Max(1, level);
                me.Hp[b] = 1;
            }
            JsonNode reply = Attack(bruno, me, b, PetID.electricEel);
            Assert.Equal(0, (int)reply["shield"]);
            Assert.Equal(0, me.Shields);
            // The shot through the broken shield takes hp from 1 to 0.5.
            Assert.Equal(0.5f, me.Hp[b]);
            Assert.Equal(3, pets[0].Mp);
            Assert.Equal(3, (int)reply["pet"]["mp"]);

            // With no shield left and the turtle carried, the second shot is stopped and hp stays
            // at 0.5.
            lock (W)
                pets[1].Status = (int)PetStatus.carryFree;
            reply = Attack(bruno, me, b, 0);
            Assert.Equal(2, (int)reply["shield"]);
            Assert.Equal(0.5f, me.Hp[b]);
            Assert.Equal(3, pets[1].Mp);

            lock (W)
            {
                pets[1].Status = (int)PetStatus.rest;
                // The starfish's shot: the reply reports hp 0 and a repair under key b + 1 of 0.5,
                // and the server ends at 0.5.
                pets[2].Status = (int)PetStatus.carryVip;
            }
            reply = Attack(bruno, me, b, 0);
            Assert.Equal(0f, (float)reply["hp"]);
            Assert.Equal(0.5f, (float)reply["repair"][(b + 1).ToString()][1]);
            Assert.Equal(0.5f, me.Hp[b]);
            Assert.Equal(3, pets[2].Mp);

            // Puts back hp, the level and shields. The three pets are set to not owned at level 0,
            // whatever they were before.
            lock (W)
            {
                hp.CopyTo(me.Hp, 0);
                me.Buildings[b] = level;
                me.Shields = shields;
                pets[0].Status = pets[1].Status = pets[2].Status = (int)PetStatus.notOwn;
                pets[0].Level = pets[1].Level = pets[2].Level = 0;
            }
        }
    }
}
