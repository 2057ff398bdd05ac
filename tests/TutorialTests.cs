using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static readonly string Script = Path.Combine(AppContext.BaseDirectory, "TextAssets", "tutorial_script.txt");
        // Walks from the challenge point up to each dummy in turn.
        static readonly string[][] Walks = { new[] { "90", "60 Horizontal=-1 Vertical=1", "60 Horizontal=-1" }, new[] { "240 Horizontal=1" }, new[] { "120 Horizontal=-1" } };
        Run run;
        tutorial_stageManager m;
        tutorial_playerController p;

        [Fact]
        public void TutorialPlaysThroughToMainFile()
        {
            Play(8);
            Assert.True(run.Shows("scene: MainFile"));
            foreach (string line in File.ReadAllLines(Script).Where(l => !l.StartsWith("---")))
                Assert.True(run.Shows("Textbox text: " + line), line);
            Assert.False(run.Shows("exception"));
        }

        [Fact]
        public void ScriptParsesIntoEightStagesKeepingTheLastLine()
        {
            Play(0);
            var stages = (Stage[])typeof(tutorial_stageManager).GetField("tt_stages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
            Assert.Equal(new[] { 4, 2, 3, 2, 2, 3, 3, 2 }, stages.Select(s => s.stg_Messages.Length));
            Assert.Equal("Good luck out there, torero!", stages[7].stg_Messages.Last());
        }

        [Fact]
        public void BarrelThatHitsStunsAndComesAgainWhileADodgedOneCounts()
        {
            Play(2);
            run.Input("130");
            Assert.Null(GameObject.Find("Barrel(Clone)"));
            Assert.Equal(10, p.GetComponent<Animator>().GetInteger("Actions"));
            Assert.Equal(0, m.tt_checkCount);
            run.Input("60");
            Assert.NotNull(GameObject.Find("Barrel(Clone)"));
            Dodge();
            Assert.Equal(1, m.tt_checkCount);
        }

        [Fact]
        public void StaminaIsUsedFromStageTwoAndComesBackFromStageThree()
        {
            Play(1);
            Assert.Equal(0, Pips());
            // The press that closed the dialogue was no dodge: two rolls clear the stage.
            run.Input("1", "1 ButtonA", "30");
            Assert.Equal(1, m.tt_checkCount);
            Challenge(1);
            Talk();
            Assert.Equal(3, Pips()); // the press that closes the dialogue does not roll
            run.Input("1", "1 ButtonA", "60");
            Challenge(2);
            Assert.Equal(0, Pips()); // a roll of its own spent one more: the last point goes too
            run.Input("600"); // reading stage 3: a refill is due but waits for the challenge
            Assert.True(p.sp_regen[0] < 0);
            Assert.Equal(0, Pips());
            Talk();
            Challenge(3);
            Assert.Equal(3, Pips());
        }

        [Fact]
        public void StageFiveWantsThreeFlauntsOfSixInputs()
        {
            Play(5);
            Flaunt(5);
            Assert.Equal(0, m.tt_checkCount);
            Assert.True(Run.Get<SpriteRenderer>("flaunt").enabled);
            Enter();
            Assert.Equal(1, m.tt_checkCount);
            Assert.Equal("Perform 2 successful flaunts", m.tt_protip.text);
            Flaunt(6);
            Assert.Equal(5, m.tt_stgCount);
            Flaunt(6);
            Assert.Equal(6, m.tt_stgCount);
        }

        [Fact]
        public void StageSixPlacesThreeDummiesThenClears()
        {
            Play(6);
            Vector3[] at = { new Vector3(-5, 0, 0), new Vector3(5, 0, 0), new Vector3(0, 1, 0) };
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(6, m.tt_stgCount);
                Assert.Equal(at[i], GameObject.Find("Dummy(Clone)").transform.position);
                Flourish(Walks[i]);
                Assert.False(p.pk_aimer.enabled);
            }
            Assert.Equal(7, m.tt_stgCount);
            Assert.Null(GameObject.Find("Dummy(Clone)"));
        }

        // Plays the stages before the given one, then reads its dialogue through to the challenge.
        void Play(int stage)
        {
            run = new Run("TutorialStage");
            m = Run.Get<tutorial_stageManager>("_MainGame");
            p = Run.Get<tutorial_playerController>("Player");
            for (int s = 0; s < stage; s++) { Talk(); Challenge(s); }
            if (stage < 8) Talk();
        }

        void Talk() => Until(() => m.tt_awaitClear, "59", "1 ButtonA");

        void Challenge(int s)
        {
            if (s == 0) Until(() => m.tt_stgCount > s, "10 Horizontal=1");
            if (s == 1) Until(() => m.tt_stgCount > s, "1 ButtonA", "30");
            if (s == 2 || s == 4) Until(() => m.tt_stgCount > s, Dodge);
            if (s == 3) Until(() => m.tt_stgCount > s, "60");
            if (s == 5) Until(() => m.tt_stgCount > s, () => Flaunt(6));
            if (s == 6) foreach (string[] walk in Walks) Flourish(walk);
        }

        // Rolls right as the falling barrel comes near.
        void Dodge()
        {
            Until(() => GameObject.Find("Barrel(Clone)")?.transform.position.y < -0.5f, "1");
            run.Input("1 ButtonA Horizontal=1", "60");
        }

        // Lets go of ButtonB a moment, holds it again and enters the directions shown.
        void Flaunt(int inputs)
        {
            run.Input("30", "1 ButtonB");
            for (int i = 0; i < inputs; i++) Enter();
        }

        // Enters the direction the flaunt arrow shows, then waits out the pause.
        void Enter()
        {
            string shown = Run.Get<SpriteRenderer>("flaunt").sprite.name;
            string stick = Run.Token(shown);
            run.Input("1 ButtonB " + stick, "20 ButtonB");
        }

        // Walks up to the dummy, charges a flourish for 100 frames and lets go.
        void Flourish(params string[] walk) => run.Input(walk).Input("100 ButtonX", "180");

        int Pips() => p.sp_indicator.Count(r => r.enabled);

        void Until(Func<bool> done, params string[] lines) => Until(done, () => run.Input(lines));

        void Until(Func<bool> done, Action act)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < 400, "stuck at stage " + m.tt_stgCount);
                act();
            }
        }
    }
}
