/*
 * Drives the arena scene through the stubbed engine and checks game state, sprites, shown objects
 * and console lines after each stretch of input. Each input string begins with a count of 1/60 s
 * frames and lists what is held during them. Answer and WithCape are shared helpers that build up
 * longer input sequences. Every test ends with Clean(run).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Tests.ArenaScene;
using static Tests.Run;

namespace Tests
{
    public class ArenaPlayTests
    {
        /// <summary>Holding ButtonB, gives the direction the arrow shows and lets the 0.3 s wait pass, count times.</summary>
        static void Answer(Run run, int count)
        {
            // The 20 extra frames keep ButtonB held, so the flaunt stays up through the wait.
            for (int i = 0; i < count; i++) run.Input("1 ButtonB " + Token(Sprite("FlauntKey")), "20 ButtonB");
        }

        /// <summary>Ends day `day` with key:Delete, turns the cape stand `capes` times and tries the door.</summary>
        static Run WithCape(int day, int capes)
        {
            // The day is set after the arena is built, so the end-of-day and unlock logic use the
            // forced day.
            var run = Arena();
            Game.b_day = day;
            run.Input("1 key:Delete", "5", "1 ButtonA");
            // The empty frame after each ButtonY releases it, because a press counts only on the
            // frame a button becomes held; back-to-back ButtonY frames would count as one press.
            for (int i = 0; i < capes; i++) run.Input("1 ButtonY", "1");
            // The last 200 frames let the next day's countdown finish, so either the new day or
            // the barred door can be checked.
            return run.Input("1 Horizontal=1", "1 ButtonA", "200");
        }

        [Fact]
        public void FlauntBringsRosesABonusA1UPAndCheersAndAWrongInputCostsAWait()
        {
            // The bull's first charge hits the standing player at 8.4 s; the flaunt starts once the hit's invulnerability is over.
            var run = Arena("380", "1 ButtonB");
            Assert.False(Shown("MaxPip5"));
            string due = Sprite("FlauntKey");
            // A direction that differs from the due one is picked first. The right answer 5 frames
            // later still brings no rose, as the assertion on the next line shows.
            run.Input("1 ButtonB " + Token(due == "UP" ? "DOWN" : "UP"), "5 ButtonB", "1 ButtonB " + Token(due), "1 ButtonB");
            Assert.Empty(Named("Rose(Clone)"));
            // After 15 more frames the next right answer counts and brings the first rose.
            run.Input("15 ButtonB");
            Answer(run, 1);
            Assert.NotEmpty(Named("Rose(Clone)"));
            // One more right input after these eight answers ends the flaunt with the 100 bonus,
            // the MaxPip5 pip and a 1UP.
            Answer(run, 7);
            Assert.True(Shown("FlauntKey"));
            Assert.Equal("0", Points);
            run.Input("1 ButtonB " + Token(Sprite("FlauntKey")));
            Assert.Contains(Game.b_audience, a => a.GetComponent<Animator>().GetBool("Flagging"));
            Assert.False(Shown("FlauntKey"));
            Assert.Equal("100", Points);
            Assert.True(Shown("MaxPip5"));
            Assert.Single(Named("1UP(Clone)", "g_1UP"));
            Clean(run);
        }

        [Fact]
        public void FlauntBonusGrowsByTenAndAFullToreroSequenceTakesTenRightInputs()
        {
            var run = Arena();
            Bull.enabled = false;
            // Each bonus is ten more than the last: totals of 100, 210 and 330 come from bonuses
            // of 100, 110 and 120.
            foreach (string total in new[] { "100", "210", "330" })
            {
                run.Input("1", "1 ButtonB");
                // Nine right answers leave the flaunt up; the tenth ends it.
                Answer(run, 9);
                Assert.True(Shown("FlauntKey"));
                Answer(run, 1);
                Assert.False(Shown("FlauntKey"));
                Assert.Equal(9, Player.gameObject.layer); // untouchable while ButtonB is still held
                Assert.Equal(total, Points);
            }
            // Three full sequences with no hit taken bring no 1UP.
            Assert.Empty(Named("1UP(Clone)", "g_1UP"));
            Clean(run);
        }

        [Fact]
        public void PenguinPowerGivesAFullToreroFlauntItsEightFixedDirections()
        {
            var run = Arena();
            Bull.enabled = false;
            var keys = new List<string>();
            // The loop stops after 40 tries if no flaunt ever starts with UP UP, and the keys
            // assertion then fails instead of looping forever.
            for (int i = 0; i < 40 && keys.Count != 8; i++)
            {
                run.Input("1", "1 ButtonB");
                if (Sprite("FlauntKey") != "UP" || Sprite("FlauntNextKey") != "UP") continue;
                // Each key is recorded before it is answered, so the list holds the flaunt's
                // directions in order.
                for (keys.Clear(); Shown("FlauntKey"); Answer(run, 1)) keys.Add(Sprite("FlauntKey"));
            }
            Assert.Equal(new[] { "UP", "UP", "DOWN", "DOWN", "LEFT", "RIGHT", "LEFT", "RIGHT" }, keys);
            Clean(run);
        }

        [Fact]
        public void FlourishStunsTheChargingBullWithBothBonusesAndKnockbackThenTheBarRefillsAndGlows()
        {
            // ButtonX, held from 5.85 s, is let go as the bull charges at 8.07 s: a NORMAL thrust meets it.
            var run = Arena("151", "143 ButtonX");
            Assert.True(Shown("FlourishAimer") && Bull.b_readyCharge);
            // After 13 frames with ButtonX let go, the thrust has met the charge.
            run.Input("1", "12");
            Assert.Equal("280", Points);
            Assert.NotEqual(Vector2.zero, Bull.GetComponent<Rigidbody2D>().velocity);
            Assert.Single(Named("HitFlash(Clone)"));
            Assert.False(Shown("FlourishGlow") || Shown("FlourishAimer"));
            run.Input("90");
            // About 1.5 s after the hit, the bar is roughly half its full width of 2.
            Assert.InRange(Player.pk_bar.transform.localScale.x, 0.8f, 1.2f);
            run.Input("95");
            // 95 frames later the bar is full and the glow is back.
            Assert.True(Shown("FlourishGlow"));
            Assert.Equal(2f, Player.pk_bar.transform.localScale.x, 1);
            Clean(run);
        }

        [Theory]
        [InlineData(0, 72, null, 0)]
        [InlineData(0, 74, "NORMAL", 3)]
        [InlineData(0, 180, "NORMAL", 3)]
        [InlineData(0, 182, "PERFECT", 2)]
        [InlineData(0, 217, "PERFECT", 2)]
        [InlineData(0, 219, "OVERCHARGE", 4)]
        [InlineData(0, 243, "OVERCHARGE", 4)]
        [InlineData(3, 230, "PERFECT", 2)] // DUELIST's grades 30/30/101: PERFECT where TORERO's give OVERCHARGE
        public void FlourishGradeGoesByTheMeterHeldAndSetsTheCooldown(int capes, int held, string grade, int cooldown)
        {
            // Zero capes stays on day one's default cape; three turns on day three reach DUELIST.
            var run = capes == 0 ? Arena() : WithCape(3, capes);
            Bull.enabled = false;
            run.Input(held + " ButtonX");
            // The meter fills 25/s from the second held frame; full, it fires by itself.
            Assert.Equal(held > 241, Named("Flourish(Clone)", "g_Flourish").Any());
            run.Input("1");
            // With 25 a second from the second held frame, 72 held frames make about 29.6 and give
            // no flourish, while 74 make about 30.4 and give NORMAL.
            Assert.Equal(grade, Named("Flourish(Clone)", "g_Flourish").Select(f => f.GetComponent<spfx_flourish>().grade).SingleOrDefault());
            Assert.Equal(grade == null, Shown("FlourishGlow"));
            // The glow must stay in its current state until 4 frames before the cooldown ends and
            // be back 4 frames after it, which checks the cooldown to within 4 frames either way.
            run.Input((cooldown * 60 - 4).ToString());
            Assert.Equal(grade == null, Shown("FlourishGlow"));
            run.Input("8");
            Assert.True(Shown("FlourishGlow"));
            Clean(run);
        }

        [Fact]
        public void AnExhaustedBullBringsTheNewspaperThenTheDayEndScreenLeadsToTheNextDayOrOut()
        {
            var run = Arena("1 key:Delete", "70");
            // After 71 frames the newspaper has reached y = -9.4.
            Assert.Equal(-9.4f, Game.pm_newspaper.transform.position.y, 2);
            run.Input("1 ButtonA");
            Assert.True(run.Shows("DayEndDay text: 1") && run.Shows("DayEndScore text: 0"));
            Assert.Equal(50f, Game.b_playCam.transform.position.x);
            run.Input("1 Horizontal=1");
            Assert.Equal("DoorOpen", Sprite("Door"));
            Assert.Equal("PromptNextDay", Sprite("DoorMessage"));
            run.Input("1 ButtonA", "200");
            Assert.Equal("Day 2", Run.Get<Text>("PauseDay").text);
            Assert.Equal("PEEKABULL", Bull.b_bullType);
            Assert.True(Bull.enabled && Player.enabled);
            Assert.Contains(Game.b_audience, a => a.GetComponent<Animator>().GetInteger("AudienceType") == 7);
            // Day 2 is ended the same way as day 1.
            run.Input("1 key:Delete", "5", "1 ButtonA");
            Assert.True(Shown("AnalogPrompt"));
            // ButtonB is pressed here in place of ButtonA, and it changes the door message to
            // PromptQuit.
            run.Input("1 Horizontal=1", "1 ButtonB");
            Assert.Equal("PromptQuit", Sprite("DoorMessage"));
            run.Input("1 ButtonA");
            Assert.Equal("StartScreen", run.Scene);
            Clean(run);
        }

        [Fact]
        public void FinishingDaySevenStoresTheScoreAndLoadsTheCredits()
        {
            // The ButtonA press with Vertical=1 is there to earn points before the day ends, as
            // the next assertion requires.
            var run = Arena("300", "1 ButtonA Vertical=1", "30");
            string score = Points;
            Assert.NotEqual("0", score);
            // The day is forced to seven only after scoring, so the points shown are the ones
            // stored for the credits.
            Game.b_day = 7;
            run.Input(NextDay);
            Assert.Equal("CreditScreen", run.Scene);
            Assert.True(run.Shows("Score text: " + score));
            Clean(run);
        }

        [Theory]
        [InlineData(1, 1, false)]
        [InlineData(2, 1, true)]
        [InlineData(2, 3, false)]
        [InlineData(3, 3, true)]
        [InlineData(3, 2, false)]
        [InlineData(4, 2, true)]
        public void PhantomDuelistAndCeremonyUnlockAtTheEndOfDaysTwoThreeAndFourAndALockedCapeBarsTheDoor(int day, int capes, bool opens)
        {
            var run = WithCape(day, capes);
            // With the day and cape count paired as in the data, a cape not yet unlocked shows the
            // lock and keeps the player on day one.
            Assert.Equal(!opens, Shown("CapeLocked"));
            Assert.Equal(opens ? "Day " + (day + 1) : "Day 1", Run.Get<Text>("PauseDay").text);
            Clean(run);
        }

        [Theory]
        [InlineData(1, 0, "TORERO", 2, 5, 2.4f, true, true)]
        [InlineData(2, 1, "PHANTOM", 2, 1, 2.8f, false, false)]
        [InlineData(4, 2, "CEREMONY", 3.5f, 3, 0.1f, true, true)]
        [InlineData(3, 3, "DUELIST", 2.5f, 5, 2.4f, false, true)]
        public void EachCapeSetsSpeedStaminaCapRollAndAllowedActions(int day, int capes, string cape, float speed, int lastPip, float roll, bool flaunts, bool flourishes)
        {
            var run = WithCape(day, capes);
            Assert.Equal(cape, Player.b_capeType.CapeType);
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(i <= lastPip, Shown("MaxPip" + i));
                Assert.Equal(i <= lastPip, Shown("Pip" + i));
            }
            // Holding right for one second from x = -7 moves the player exactly speed units, for
            // example to -5 for TORERO at speed 2.
            run.Input("60 Horizontal=1");
            Assert.Equal(speed - 7, Player.transform.position.x, 2);
            run.Input("1 ButtonA Vertical=1", "40");
            Assert.Equal(roll, Player.transform.position.y, 1);
            // A roll that moves the player more than one unit spends the last stamina pip.
            Assert.Equal(roll > 1, !Shown("Pip" + lastPip));
            run.Input("1 ButtonB");
            Assert.Equal(flaunts, Shown("FlauntKey"));
            // The empty frame releases ButtonB before ButtonX is tried.
            run.Input("1", "10 ButtonX");
            Assert.Equal(flourishes, Shown("FlourishAimer"));
            Clean(run);
        }

        [Fact]
        public void CeremonyFlauntsUseDirectionPairsIncludingLeftAndRightAndPay200()
        {
            var run = WithCape(4, 2);
            Bull.enabled = false;
            var pairs = new HashSet<string>();
            // Up to 100 flaunts are started until one pairs LEFT with RIGHT.
            for (int i = 0; i < 100 && !pairs.Contains("LEFT RIGHT"); i++)
            {
                run.Input("1", "1 ButtonB");
                // Sorting the two keys makes the pair order-free, so RIGHT then LEFT is also
                // recorded as "LEFT RIGHT".
                pairs.Add(string.Join(" ", new[] { Sprite("FlauntKey"), Sprite("FlauntNextKey") }.OrderBy(k => k)));
            }
            Assert.Contains("LEFT RIGHT", pairs);
            // Five answers leave the ceremony flaunt up; the sixth ends it for 200.
            Answer(run, 5);
            Assert.True(Shown("FlauntKey"));
            Answer(run, 1);
            Assert.Equal("200", Points);
            Clean(run);
        }

        [Fact]
        public void PauseStopsTimeAndItsSettingsSwitchTheCameraModeAndBack()
        {
            var run = Arena("1 Start");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(run.Shows("PauseScore text: 0"));
            Assert.Equal(new Vector3(30, 0, -10), Game.b_HUDCam.transform.position);
            // Moving down once from the first entry selects SettingsButton.
            run.Input("1 Vertical=-1", "1 ButtonA");
            Assert.Equal("SettingsButton_selected", Sprite("SettingsButton"));
            Assert.Equal(new Vector3(30, 10, -10), Game.b_HUDCam.transform.position);
            // Each ButtonA press toggles the camera mode; the empty frame in between releases
            // ButtonA so the second press counts.
            run.Input("1", "1 ButtonA");
            Assert.Equal("STABLE", Game.pm_options[0].text);
            Assert.StartsWith("Camera is stationary", Game.pm_options[2].text);
            run.Input("1", "1 ButtonA");
            Assert.Equal("ACTION", Game.pm_options[0].text);
            Assert.StartsWith("Camera positions itself", Game.pm_options[2].text);
            // The 20-frame gap comes before moving up and pressing ButtonA, which leaves the
            // settings page.
            run.Input("20", "1 Vertical=1", "1 ButtonA");
            Assert.Equal(new Vector3(30, 0, -10), Game.b_HUDCam.transform.position);
            run.Input("1 Start");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new Vector3(0, 0, -10), Game.b_HUDCam.transform.position);
            // ButtonA on the pause menu never rolled the player.
            Assert.True(Shown("Pip5") && Player.transform.position == new Vector3(-7, 0, 0));
            Clean(run);
        }

        [Theory]
        [InlineData("1 Vertical=1", "QuitButton", "1 ButtonA", "StartScreen")]
        [InlineData("1 Vertical=-1|20|1 Vertical=-1|20|1 Vertical=-1", "ResumeButton", "1 ButtonA", "MainFile")]
        [InlineData("1 Vertical=-1", "SettingsButton", "1 Select", "StartScreen")]
        public void PauseMenuWrapsAroundAndButtonAOrSelectActs(string moves, string selected, string press, string scene)
        {
            // Moves joined by '|' become separate inputs, so the 20-frame gaps split the three
            // presses of Vertical=-1.
            var run = Arena("1 Start").Input(moves.Split('|'));
            Assert.Equal(selected + "_selected", Sprite(selected));
            // The extra frame lets a scene load requested by the press take effect at the end of
            // the frame.
            run.Input(press, "1");
            Assert.Equal(scene, run.Scene);
            Assert.Equal(1f, Time.timeScale);
            Clean(run);
        }

        [Fact]
        public void ActionCameraFollowsTheMidpointAndZoomsAndStableStaysFixed()
        {
            var run = Arena();
            Camera camera = Game.b_playCam;
            Assert.Equal(6f, camera.orthographicSize);
            // The extra frame lets the camera catch up with the last move before it is checked.
            run.Input("30 Horizontal=1 Vertical=1", "1");
            Vector3 middle = (Player.transform.position + Bull.transform.position) * 0.5f;
            Assert.Equal(new Vector3(middle.x, middle.y, -10), camera.transform.position);
            // Zoom shrinks from 6 by half the midpoint's distance from the origin: a midpoint at
            // distance 1 gives a size of 5.5.
            Assert.Equal(6 - middle.magnitude / 2, camera.orthographicSize, 3);
            // This sequence pauses, opens settings, switches the camera to STABLE, unpauses and
            // then moves for 30 frames.
            run.Input("1 Start", "1 Vertical=-1", "1 ButtonA", "1", "1 ButtonA", "1 Start", "30 Horizontal=1");
            Assert.Equal(new Vector3(0, 0, -10), camera.transform.position);
            Assert.Equal(5.5f, camera.orthographicSize);
            Clean(run);
        }
    }
}
