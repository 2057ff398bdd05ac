/*
 * Drives the start-side scenes through scripted input lines: the logo fade, stick and hover
 * navigation of the start menu, the mode window, credits with a stored final score, and the flaunt
 * practice screen. Each test opens a run on one scene, feeds frame-count lines with stick, button,
 * key, hover or click tokens, and then checks the active scene, the sprite names, the log or the
 * challenge text. The helpers read the practice screen's challenge text and build inputs from it,
 * so the tests can answer whatever direction happens to be due. CreditsWithScore stores a score in
 * the high score object before it opens the credits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Tests.Run;

namespace Tests
{
    public class StartTests
    {
        static Text Challenge => Run.Get<Text>("CurrentChallenge");
        static int Selected => Run.Get<start_GameController>("_MainGame").b_currentSelect;

        /// <summary>
        /// Gives DOWN when UP is due and UP for every other direction, so the token never matches
        /// the direction due.
        /// </summary>
        static string Wrong(string direction) => Token(direction == "UP" ? "DOWN" : "UP");

        /// <summary>Gives the direction due, then waits out the flash, count times.</summary>
        static void Answer(Run run, int count)
        {
            // Thirty frames after each answer let the colour flash finish before the next
            // direction is given.
            for (int i = 0; i < count; i++) run.Input("1 " + Token(Challenge.text), "30");
        }

        static Run CreditsWithScore(int score)
        {
            // After one frame on the start screen, the score is put straight into the high score
            // object, and then the credits are opened.
            var run = new Run("StartScreen").Input("1");
            Run.Get<global_highscore>("_HighScore").SetFinalScore(score);
            return run.Input("1 click:CreditsButton", "1");
        }

        [Fact]
        public void LogosFadeInTurnThenStartScreenLoads()
        {
            var run = new Run("Logos");
            SpriteRenderer first = Run.Get<SpriteRenderer>("FirstLogo"), second = Run.Get<SpriteRenderer>("SecondLogo");
            run.Input("120");
            // After 2 s the first logo is close to opaque and the second has not started.
            Assert.True(first.color.a > 0.9f && second.color.a == 0);
            run.Input("240");
            Assert.True(first.color.a == 0 && second.color.a > 0.9f);
            run.Input("100");
            // At 460 frames the logos are still showing. By 500 frames the start screen has
            // loaded.
            Assert.Equal("Logos", run.Scene);
            run.Input("40");
            Assert.Equal("StartScreen", run.Scene);
        }

        [Fact]
        public void StartMenuStickAndHoverSelectAndButtonAActs()
        {
            // Forty frames let the menu settle. Pushing the stick down from the start position
            // then lands on Credits.
            var run = new Run("StartScreen").Input("40", "1 Vertical=-1");
            Assert.Equal("CreditsButton_hover", Run.Get<SpriteRenderer>("CreditsButton").sprite.name);
            run.Input("1 hover:ExitButton", "1");
            Assert.Equal("ExitButton_hover", Run.Get<SpriteRenderer>("ExitButton").sprite.name);
            run.Input("1 ButtonA");
            // Button A acts on the hovered button and not on the earlier stick choice.
            Assert.True(run.Shows(" quit") && !run.Shows("scene: CreditScreen"));
        }

        [Theory]
        [InlineData("StartButton", "Vertical=1", "ExitButton")]
        [InlineData("ExitButton", "Vertical=-1", "StartButton")]
        [InlineData("StartButton", "Vertical=-1", "CreditsButton")]
        [InlineData("CreditsButton", "Vertical=1", "StartButton")]
        public void StartMenuWrapsAroundAndSkipsTheUnavailableButton(string from, string stick, string to)
        {
            new Run("StartScreen").Input("40", "1 hover:" + from, "1 " + stick);
            // Moving past either end wraps around, and the unavailable button is never selected.
            Assert.Equal(to + "_hover", Run.Get<SpriteRenderer>(to).sprite.name);
            Assert.Equal("UnavailableButton_unavailable", Run.Get<SpriteRenderer>("UnavailableButton").sprite.name);
        }

        [Theory]
        [InlineData("1 ButtonA", "1 ButtonA", "TutorialStage")]
        [InlineData("1 click:StartButton", "1 ButtonB", "MainFile")]
        public void StartOpensTheModeWindowWhichLoadsAGame(string start, string choice, string scene)
        {
            var run = new Run("StartScreen").Input(start, "1");
            // The mode window is shown by moving the camera to x 20 while the scene stays the
            // same.
            Assert.Equal(20f, Run.Get<Camera>("Main Camera").transform.position.x);
            Assert.Equal("StartScreen", run.Scene);
            run.Input(choice);
            Assert.Equal(scene, run.Scene);
            Assert.False(run.Shows("exception"));
        }

        [Theory]
        [InlineData("1 click:CreditsButton", "scene: CreditScreen")]
        [InlineData("1 click:ExitButton", " quit")]
        [InlineData("40|1 Vertical=-1|1 ButtonA", "scene: CreditScreen")]
        public void CreditsAndExitFromTheMenu(string input, string result)
        {
            // Pipes separate lines, so one case can hold several inputs.
            var run = new Run("StartScreen").Input(input.Split('|'));
            Assert.True(run.Shows(result));
            Assert.False(run.Shows("exception"));
        }

        [Fact]
        public void CreditsShowAFinishedGamesScoreAndStartGoesBack()
        {
            var run = CreditsWithScore(4321);
            Assert.True(run.Shows("Score text: 4321") && !run.Shows("hidden"));
            run.Input("1 Start");
            Assert.Equal("StartScreen", run.Scene);
        }

        [Fact]
        public void CreditsHideTextsWithNoScoreAndResetAfterShowingOne()
        {
            var run = CreditsWithScore(70);
            // Showing the score clears it back to zero.
            Assert.Equal(0, Run.Get<global_highscore>("_HighScore").FinalScore);
            run.Input("1 Start", "1 click:CreditsButton", "1");
            // Only the log after the second credits load is checked, so the first visit's text
            // does not count.
            string second = run.Output.Substring(run.Output.LastIndexOf("scene: CreditScreen", StringComparison.Ordinal));
            Assert.True(second.Contains("Score hidden") && second.Contains("ScoreTitle hidden"));
            Assert.False(run.Shows("exception"));
        }

        [Fact]
        public void FlauntPracticeShowsTheDirectionDueAndFlashes()
        {
            var run = new Run("TempFlaunt").Input("1 key:A");
            Assert.Contains(Challenge.text, new[] { "UP", "DOWN", "LEFT", "RIGHT" });
            run.Input("1 " + Token(Challenge.text));
            // A correct input turns the text green and a wrong one turns it red.
            Assert.Equal(Color.green, Challenge.color);
            run.Input("30", "1 " + Wrong(Challenge.text));
            Assert.Equal(Color.red, Challenge.color);
            run.Input("30", "1 key:D");
            Assert.Equal("RESET", Challenge.text);
        }

        [Fact]
        public void FlauntPracticeSequenceTakesEachDirectionAndGrows()
        {
            var run = new Run("TempFlaunt").Input("1 key:D", "1 key:A");
            // Pressing D before any sequence exists only logs an error.
            Assert.True(run.Shows("log: ERROR: No sequence to clear."));
            string due = Challenge.text;
            run.Input("1 " + Wrong(due), "30");
            Assert.Equal(due, Challenge.text);
            // The first sequence has ten directions: a wrong input counts for none of them.
            Answer(run, 9);
            Assert.NotEqual("READY", Challenge.text);
            Answer(run, 1);
            Assert.Equal("READY", Challenge.text);
            // The next sequence takes eleven directions, one more than the first.
            run.Input("1 key:A");
            Answer(run, 10);
            Assert.NotEqual("READY", Challenge.text);
            Answer(run, 1);
            Assert.Equal("READY", Challenge.text);
            Assert.False(run.Shows("exception"));
        }
    }
}
