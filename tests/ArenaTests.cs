/*
 * Drives the arena game through scripted input lines and checks the bull's charge cycle, dodge
 * scoring and crowd favour, stamina pips, hits and game over, the bull type for each day, hazards
 * and effect lifetimes. Each test opens a run, either through Arena or directly on "MainFile",
 * then feeds lines whose leading number is a count of frames at 60 per second, followed by held
 * stick or button tokens. It then reads state straight from the bull, player and game objects, or
 * from the run's log. Until advances one frame at a time, so timing checks count frames. Every
 * test ends with Clean, which fails if the log mentions an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Tests.ArenaScene;
using static Tests.Run;

namespace Tests
{
    public class ArenaTests
    {
        /// <summary>Runs frames until done holds (for at most 20 s).</summary>
        static void Until(Run run, Func<bool> done)
        {
            // The condition is checked before each frame, so no frame runs if it already holds.
            // The loop gives up silently after 1200 frames, so a condition that never comes true
            // fails at the assertion that follows instead of here.
            for (int i = 0; i < 1200 && !done(); i++) run.Input("1");
        }

        /// <summary>
        /// Puts a prefab copy into the world at z 0 with no rotation, so hazards and effects can be
        /// tested without waiting for the bull to make them.
        /// </summary>
        static GameObject Spawn(GameObject prefab, float x, float y) =>
            UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

        [Fact]
        public void DayStartsWithACountdownThenBullyAndThePlayerComeAlive()
        {
            // 150 frames is 2.5 s into the countdown, long enough for both "2" and "1" to be
            // logged.
            var run = new Run("MainFile").Input("150");
            Assert.True(run.Shows("Countdown text: 2") && run.Shows("Countdown text: 1"));
            // Neither actor moves until the countdown finishes.
            Assert.False(Bull.enabled || Player.enabled);
            // 40 more frames makes 190 in all, just past three seconds.
            run.Input("40");
            Assert.True(Bull.enabled && Player.enabled);
            Assert.Equal("BULLY", Bull.b_bullType);
            Assert.True(run.Shows("Badge sprite: BadgeBULLY") && run.Shows("BullFlavour text: BULLY") && Shown("Pip5"));
            // The next day's countdown takes its full second on "3" too.
            run.Input(NextDay).Input("59");
            // 59 frames is one short of a full second, so "3" must still be showing.
            Assert.Equal("3", Run.Get<Text>("Countdown").text);
            // Two more frames make 61 and cross the second.
            run.Input("2");
            Assert.Equal("2", Run.Get<Text>("Countdown").text);
            Clean(run);
        }

        [Fact]
        public void BullTurnsWarnsChargesAndRecoversLosingStamina()
        {
            var run = Arena("60 Vertical=-1");
            Vector3 bull = Bull.transform.position, player = Player.transform.position;
            // The bull faces the player. Its z rotation is the angle of the bull-to-player vector
            // minus 90 degrees, within two decimal places.
            Assert.Equal(Mathf.Atan2(player.y - bull.y, player.x - bull.x) * Mathf.Rad2Deg - 90, Bull.transform.rotation.eulerAngles.z, 2);
            // The emote sprite appearing marks the warning before a charge.
            Until(run, () => Shown("Emotes"));
            int warned = Engine.Frame;
            Assert.False(Bull.b_readyCharge);
            Until(run, () => Bull.b_readyCharge);
            // The warning lasts about 1.5 s, which is 90 frames give or take two.
            Assert.InRange(Engine.Frame - warned, 88, 92);
            // 38 is the charge speed at the starting ferocity.
            Assert.Equal(38f, Bull.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
            Until(run, () => !Bull.b_readyCharge);
            // One charge leaves 89.9 of the 100 stamina.
            Assert.Equal(89.9, Bull.hp_base, 2);
            Assert.Equal(Vector2.zero, Bull.GetComponent<Rigidbody2D>().velocity);
            run.Input("30");
            // The bar heads toward 9.2 × 0.899 ≈ 8.27, the full width scaled by the stamina left.
            // The upper bound of 9.1 shows that it has started to shrink.
            Assert.InRange(Bull.b_health.transform.localScale.x, 9.2f * 0.899f, 9.1f);
            Clean(run);
        }

        [Fact]
        public void StickMovesAndACloseRollRaisesTheCrowdsFavourSoTheNextScoresMore()
        {
            var run = Arena("30 Horizontal=1");
            // Thirty frames of stick to the right bring the player to x −6.
            Assert.Equal(-6f, Player.transform.position.x, 1);
            // The bull charges at 8.07 s; stepping aside as it comes, the player rolls 1.27 from it.
            run.Input("30 Horizontal=-1", "224", "20 Vertical=1", "1 ButtonA Vertical=1");
            // The score is the favour times 5 over the distance, rounded down: 5 × 5 / 1.27 = 19.7
            // gives 19. A roll this close also raises favour from 5 to 6.
            Assert.Equal("19", Points);
            Assert.Equal(6, Game.pt_crowdFavour);
            // The roll spends the top stamina pip.
            Assert.False(Shown("Pip5"));
            Assert.Contains(Game.b_audience, a => a.GetComponent<Animator>().GetBool("Flagging"));
            // Across the arena from the bull, the next charge is met the same way, 1.41 from it.
            run.Input("30", "93 Horizontal=1 Vertical=-1", "246 Horizontal=1", "56");
            // By now the spent pip has come back.
            Assert.True(Shown("Pip5"));
            run.Input("20 Vertical=1", "1 ButtonA Vertical=1");
            // 6 × 5 / 1.41 = 21.3 gives 21, and 19 + 21 = 40.
            Assert.Equal("40", Points);
            Clean(run);
        }

        [Fact]
        public void HitsCostPipsAndPointsUntilGameOverThenStartGoesBack()
        {
            // Rolling at frame 300 scores 6, then the player is left standing in the bull's path.
            var run = Arena("300", "1 ButtonA Vertical=1");
            Assert.Equal("6", Points);
            // A hit lowers the stamina ceiling, which hides the top max pip.
            Until(run, () => !Shown("MaxPip5"));
            // The hit costs 7 × favour, far more than 6, and the points stop at zero.
            Assert.Equal("0", Points);
            Assert.False(Shown("Pip5"));
            // After a hit the player is invulnerable and moves to layer 9, and a single hit mark
            // appears.
            Assert.True(Shown("MaxPip4") && Player.iv_true && Player.gameObject.layer == 9);
            Assert.Single(Named("HitMark(Clone)"));
            run.Input("70");
            // 70 frames later the player is back on layer 8 and the mark is gone.
            Assert.Equal(8, Player.gameObject.layer);
            Assert.Empty(Named("HitMark(Clone)"));
            // 50 more seconds with no input leave the player to take hits until the game ends,
            // with time scale 0 freezing play.
            run.Input("3000");
            Assert.Equal("Game Over!", Run.Get<Text>("GameOverTitle").text);
            Assert.NotEqual("", Run.Get<Text>("GameOverFlavour").text);
            Assert.Equal(0, Time.timeScale);
            run.Input("1 Start");
            Assert.Equal("StartScreen", run.Scene);
            Clean(run);
        }

        [Fact]
        public void EachDayFromTwoToSevenBringsItsBullType()
        {
            var run = Arena();
            var seen = new List<string>();
            for (int day = 2; day <= 7; day++)
            {
                // NextDay, then 190 frames to get past that day's countdown.
                run.Input(NextDay).Input("190");
                double hp = Bull.hp_base;
                int drains = 0, stars = 0;
                bool faded = false, locked = true;
                Until(run, () => Bull.b_readyCharge);
                // One charge is watched frame by frame. drains counts the frames in which stamina
                // fell, and stars is the shuriken count at the first drain. faded records any dip
                // below full alpha, and locked holds only if the camera stayed at x 0 on every
                // frame.
                for (int frame = 0; frame < 1200 && Bull.b_readyCharge; frame++)
                {
                    run.Input("1");
                    if (Bull.hp_base < hp && drains++ == 0) stars = Named("Shuriken(Clone)", "g_Hazard").Length;
                    hp = Bull.hp_base;
                    faded |= Run.Get<SpriteRenderer>("g_bullSprite").color.a < 1;
                    locked &= Game.b_playCam.transform.position.x == 0;
                }
                // Fire, the magic circle and the clones are sampled once the charge has ended.
                seen.Add($"{Bull.b_bullType} drains {drains} stars {stars} faded {faded} fire {Named("Fire(Clone)", "g_Hazard").Length > 0} " +
                    $"circle {Shown("MagicCircle")} locked {locked} clones {Named("ShadowClone(Clone)", "g_Bull").Length}");
            }
            // Days 2 to 7 run in this order, so the index into the list fixes the bull type for
            // each day.
            Assert.Equal(new[] {
                "PEEKABULL drains 1 stars 0 faded True fire False circle False locked False clones 0",
                "PINBULL drains 4 stars 0 faded False fire False circle False locked False clones 0",
                "BARBULLKILL drains 1 stars 0 faded False fire True circle False locked False clones 0",
                "SHINOBULL drains 4 stars 8 faded True fire False circle False locked False clones 0",
                "ELDIABLO drains 2 stars 0 faded False fire True circle True locked False clones 0",
                "KAGEBULLSHIN drains 1 stars 8 faded False fire False circle False locked True clones 3" }, seen);
            Clean(run);
        }

        [Fact]
        public void ALevelShinobullChargesShurikenLeaveTheWallAndFly()
        {
            var run = Arena();
            // Four NextDays reach day 5, which the list above shows is SHINOBULL.
            for (int day = 2; day <= 5; day++) run.Input(NextDay).Input("190");
            Assert.Equal("SHINOBULL", Bull.b_bullType);
            Until(run, () => Named("Shuriken(Clone)", "g_Hazard").Length == 8);
            // The first shuriken's position serves as the reference point for the throw.
            Vector3 thrown = Named("Shuriken(Clone)", "g_Hazard")[0].transform.position;
            run.Input("20");
            // The three thrown into the wall hit it; the other five fly off.
            GameObject[] flying = Named("Shuriken(Clone)", "g_Hazard");
            Assert.Equal(5, flying.Length);
            // Every survivor has moved more than 1.5 from that reference, so none of them stayed
            // put.
            Assert.All(flying, s => Assert.True(Vector3.Distance(s.transform.position, thrown) > 1.5f));
            Clean(run);
        }

        [Fact]
        public void RosesRiseAndGoAndTheFlickerPulses()
        {
            var run = Arena("1 ButtonB");
            // Pressing the stick that matches the shown flaunt key answers the prompt, which
            // brings out nine roses.
            run.Input("1 ButtonB " + Token(Sprite("FlauntKey")));
            Assert.Equal(9, Named("Rose(Clone)").Length);
            var alphas = new List<float>();
            for (int i = 0; i < 12; i++)
            {
                // After 50 frames all nine roses have risen above y 0.5. After 70 frames every one
                // of them has been removed.
                if (i == 5) Assert.True(Named("Rose(Clone)").Count(r => r.transform.position.y > 0.5f) == 9);
                if (i == 7) Assert.Empty(Named("Rose(Clone)"));
                run.Input("10 ButtonB");
                alphas.Add(Run.Get<SpriteRenderer>("AnalogPrompt").color.a);
            }
            // The prompt's alpha, sampled every 10 frames, has to reach both below 0.2 and above
            // 0.8, which proves that it pulses.
            Assert.True(alphas.Min() < 0.2f && alphas.Max() > 0.8f);
            Clean(run);
        }

        [Fact]
        public void DodgePointsGoByDistanceOncePerCharge()
        {
            var run = Arena();
            // At favour 5, 2.5 scores 5 × 5 / 2.5 = 10. The second call is ignored because only
            // one score counts per charge.
            Game.GetPoints(2.5f, false);
            Game.GetPoints(1f, false);
            Assert.Equal("10", Points);
            Game.ResetPoints();
            // Once reset, a roll at distance 1 scores 25 for 35 in all, and only this closer roll
            // raises favour to 6.
            Game.GetPoints(1f, false);
            Assert.Equal("35", Points);
            Assert.Equal(6, Game.pt_crowdFavour);
            Clean(run);
        }

        [Fact]
        public void ARollOnTheFirstChargingFrameScoresByTheBullsDistance()
        {
            // The charge begins at 8.07 s with the bull 14 from the player: favour 5 x 5 / 14.
            var run = Arena("284", "1 ButtonA Vertical=1");
            Assert.Equal(14f, Bull.b_dist, 1);
            // 5 × 5 / 14 ≈ 1.79, rounded down to 1.
            Assert.Equal("1", Points);
            Clean(run);
        }

        [Fact]
        public void AHitCostsSevenTimesFavourDownToZeroAndAHazardOnlyACurrentPip()
        {
            var run = Arena();
            Game.BonusPoints(100);
            Game.GetPoints(-1, true);
            // 100 − 7 × 5 = 65.
            Assert.Equal("65", Points);
            for (int i = 0; i < 4; i++) Game.GetPoints(-1, true);
            Assert.Equal("0", Points);
            // Five hits bring the points to zero and leave favour at 1.
            Assert.Equal(1, Game.pt_crowdFavour);
            // A fire next to the player takes the current top pip but leaves the max pips alone.
            Spawn(Bull.b_spawnFire, -7, 0);
            run.Input("2");
            Assert.False(Shown("Pip5"));
            Assert.True(Shown("MaxPip5"));
            Clean(run);
        }

        [Fact]
        public void ABullHitWithNoStaminaLeftKeepsItAtZero()
        {
            // Six rolls from 4 s spend every pip before the bull's charge hits the player at 8.4 s.
            var run = Arena("40");
            // Each pass makes two rolls, one up and one down, 30 frames apart. Three passes spend
            // all six pips.
            for (int i = 0; i < 3; i++) run.Input("1 ButtonA Vertical=1", "29", "1 ButtonA Vertical=-1", "29");
            Assert.False(Shown("Pip0"));
            run.Input("130");
            Assert.False(Shown("MaxPip5"));
            // The first roll's pip, due at 9 s, shows at once.
            Assert.True(Shown("Pip0"));
            Clean(run);
        }

        [Fact]
        public void LosingCanShowEachOfTheSixMessages()
        {
            var run = Arena();
            var messages = new HashSet<string>();
            // Sixty endings leave room for every one of the six messages to come up.
            for (int i = 0; i < 60; i++) { Game.endGame(true); messages.Add(Game.go_flavour.text); }
            Assert.Equal(6, messages.Count);
            Clean(run);
        }

        [Fact]
        public void SpentPipsComeBackOneCooldownAfterEachRollInTurn()
        {
            var run = new Run("MainFile").Input("190");
            // With the bull disabled, only the rolls change the stamina.
            Bull.enabled = false;
            // Six rolls 50 frames apart spend every pip; a seventh is spent after the first comes back.
            for (int i = 0; i < 3; i++) run.Input("1 ButtonA Vertical=1", "49", "1 ButtonA Vertical=-1", "49");
            // The seventh roll at frame 330 spends the first pip to return. At frame 570 four pips
            // are showing, and at frame 640 the fifth is back.
            run.Input("30", "1 ButtonA Vertical=1", "239");
            Assert.True(Shown("Pip4") && !Shown("Pip5"));
            run.Input("70");
            Assert.True(Shown("Pip5"));
            Clean(run);
        }

        [Theory]
        [InlineData("BULLY", 11.1)]
        [InlineData("PINBULL", 3.05)]
        [InlineData("PEEKABULL", 7.28)]
        [InlineData("BARBULLKILL", 5.67)]
        [InlineData("SHINOBULL", 3.05)]
        [InlineData("ELDIABLO", 3.05)]
        [InlineData("KAGEBULLSHIN", 4.26)]
        public void EachChargeDrainsTheBullByTypeAndFerocity(string type, double drain)
        {
            var run = Arena();
            // Each run starts the given type fresh with 100 stamina. Two dodges raise ferocity
            // before recovery takes that type's drain.
            Bull.BullInit(type, 1);
            Bull.Agitate("dodge");
            Bull.Agitate("dodge");
            Bull.Recovery(type);
            Assert.Equal(100 - drain, Bull.hp_base, 2);
            Clean(run);
        }

        [Fact]
        public void AStunnedBullSlidesToTheWallAndStopsThereWithoutEndingACharge()
        {
            var run = Arena();
            Bull.transform.position = new Vector3(8, 0, 0);
            // A stun sends the bull sliding along the given direction without costing stamina.
            Bull.Stunned("PERFECT", new Vector3(-1, 0, 0));
            run.Input("60");
            Assert.Equal(100, Bull.hp_base);
            Assert.Equal(Vector2.zero, Bull.GetComponent<Rigidbody2D>().velocity);
            // The next charge is about two seconds away.
            Assert.InRange(Bull.tm_nextReady, 1.9f, 2.1f);
            Clean(run);
        }

        [Fact]
        public void DodgingEachChargeAngersTheBullAndItsChargeForceRises()
        {
            var run = Arena();
            var speeds = new List<double>();
            for (int charge = 0; charge < 5; charge++)
            {
                Until(run, () => Bull.b_readyCharge);
                speeds.Add(Math.Round(Bull.GetComponent<Rigidbody2D>().velocity.magnitude, 1));
                run.Input("2");
                // The roll waits until the bull is within 3. The player then rolls vertically away
                // from the middle so that the charge misses.
                Until(run, () => Bull.b_dist < 3);
                run.Input("1 ButtonA " + (Player.transform.position.y < 0 ? "Vertical=1" : "Vertical=-1"));
                Until(run, () => !Bull.b_readyCharge);
            }
            // The first four charges run at 38. After four dodges the fifth runs at 44.
            Assert.Equal(new[] { 38.0, 38, 38, 38, 44 }, speeds);
            Clean(run);
        }

        [Fact]
        public void FerocityCalmsWhileTheBullIsLeftAlone()
        {
            // Three agitations and a fourth would reach the cap of 2; a calm-down between keeps it below.
            var run = Arena();
            // A distant next-ready time holds the charge back while ferocity is changed by hand.
            Bull.tm_nextReady = 100;
            for (int i = 0; i < 3; i++) Bull.Agitate("dodge");
            // 720 frames, or 12 seconds, give the ferocity time to calm before the fourth
            // agitation.
            run.Input("720");
            Bull.Agitate("dodge");
            Bull.tm_nextReady = 0;
            Until(run, () => Bull.b_readyCharge);
            Assert.Equal(38f, Bull.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
            Clean(run);
        }

        [Fact]
        public void KageBullShinsSecondPhaseMakesFourClonesThatCountDownAsTheyGo()
        {
            var run = Arena();
            Bull.BullInit("KAGEBULLSHIN", 7);
            // Dropping to 30 stamina before recovery starts the second phase.
            Bull.hp_base = 30;
            Bull.Recovery("KAGEBULLSHIN");
            run.Input("1");
            GameObject[] clones = Named("ShadowClone(Clone)", "g_Bull");
            Assert.Equal(4, clones.Length);
            Assert.Equal(4, Bull.kgb_cloneCount);
            // The clone count drops on the frame after a clone is killed off.
            clones[0].GetComponent<main_BullCloneBehaviour>().KillOff();
            run.Input("1");
            Assert.Equal(3, Bull.kgb_cloneCount);
            Assert.Equal(3, Named("ShadowClone(Clone)", "g_Bull").Length);
            run.Input("185");
            Assert.NotEmpty(Named("ShadowClone(Clone)", "g_Bull"));
            // 185 frames later the clones that are left are all moving.
            Assert.All(Named("ShadowClone(Clone)", "g_Bull"), c => Assert.NotEqual(Vector2.zero, c.GetComponent<Rigidbody2D>().velocity));
            run.Input("60");
            Assert.Equal(0, Bull.kgb_cloneCount);
            // An exhausted bull makes no more clones.
            run.Input("1 key:Delete", "1");
            Assert.Empty(Named("ShadowClone(Clone)", "g_Bull"));
            Clean(run);
        }

        [Theory]
        [InlineData(100, 5)]
        [InlineData(50, 5.5)]
        [InlineData(10, 6.7)]
        public void FireBurnsLongerWhenTheBullIsWeakerAndGoesWhenItIsExhausted(double hp, double seconds)
        {
            var run = Arena();
            Bull.enabled = false;
            Bull.hp_base = hp;
            GameObject fire = Spawn(Bull.b_spawnFire, 0, -4);
            // Three frames before the expected end the fire must still exist. At 100 stamina that
            // is 297 frames, and by 303 it is gone.
            run.Input(((int)(seconds * 60) - 3).ToString());
            Assert.True(fire != null);
            run.Input("6");
            Assert.True(fire == null);
            GameObject second = Spawn(Bull.b_spawnFire, 0, -4);
            run.Input("1");
            Assert.True(second != null);
            // Setting stamina to zero removes a live fire on the next frame.
            Bull.hp_base = 0;
            run.Input("1");
            Assert.True(second == null);
            Clean(run);
        }

        [Fact]
        public void HitFlashAndSmokeLastAQuarterSecond()
        {
            var run = Arena();
            GameObject flash = Spawn(Bull.b_spawnHitFX, 0, -4), smoke = Spawn(Bull.b_spawnHitFX, 0, -4);
            // The smoke variant keeps the flash's lifetime.
            smoke.GetComponent<spfx_flash>().changeToSmoke();
            // A quarter second is 15 frames, so both effects exist at frame 14 and are gone by
            // frame 16.
            run.Input("14");
            Assert.True(flash != null && smoke != null);
            run.Input("2");
            Assert.True(flash == null && smoke == null);
            Clean(run);
        }
    }
}
