using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void TutorialStage()
        {
            HighScore();
            // The player is made before the stage manager, so each frame its Update runs first
            // and ignores the press that closes a dialogue.
            GameObject player = Make("Player", -4, -2);
            GameObject game = Make("_MainGame");
            game.AddComponent<AudioSource>();
            var manager = game.AddComponent<tutorial_stageManager>();
            manager.tt_script = Asset("tutorial_script.txt");
            manager.tt_textboxText = Label("Textbox");
            manager.tt_promptText = Label("Prompt");
            manager.tt_protip = Label("Protip");
            manager.sf_tutorialTheme = new AudioClip("TutorialTheme");
            manager.sf_barrelRoll = new AudioClip("BarrelRoll");
            manager.sf_dodgeSuccess = new AudioClip("DodgeSuccess");
            manager.sf_flourishCharge = new AudioClip("FlourishCharge");
            manager.sf_flourishPoke = new AudioClip("FlourishPoke");

            // The spotlight stands to the right of the player's start, clear of the challenge point.
            GameObject spotlight = Make("Spotlight", 3, -1);
            spotlight.AddComponent<tutorial_checkpoints>().Object = "spotlight";
            Renderer(spotlight, "Spotlight");
            spotlight.AddComponent<Animator>();
            Box(spotlight, 2, 2, true);
            manager.tt_spotlight = spotlight;
            manager.tt_staminabox = Renderer("StaminaBox", -6, 4).gameObject;
            manager.tt_arrow = Renderer("StaminaArrow", -6, 3.3f);
            manager.tt_flourishGauge = Renderer("FlourishGauge", 6, 4);
            manager.tt_flourishBar = Renderer("FlourishBar", 6, 4);

            GameObject dummy = Prefab("Dummy");
            dummy.AddComponent<tutorial_checkpoints>().Object = "dummy";
            Renderer(dummy, "Dummy");
            Box(dummy, 1, 1.5f, true);
            manager.tt_dummy = dummy;

            GameObject barrel = Prefab("Barrel");
            barrel.layer = 10;
            barrel.AddComponent<tutorial_checkpoints>().Object = "barrel";
            Renderer(barrel, "Barrel");
            Box(barrel, 1, 1);
            // [1]-[3] show while a challenge runs ([2] and [3] play the button and stick prompts),
            // [4] while dialogue runs.
            manager.tt_objects = new[] { barrel, Renderer("ChallengeFrame", 0, -4).gameObject, Renderer("ButtonPrompt", -1, -4).gameObject,
                Renderer("StickPrompt", 1, -4).gameObject, Renderer("DialogueBox", 0, -4).gameObject };
            manager.tt_objects[2].AddComponent<Animator>();
            manager.tt_objects[3].AddComponent<Animator>();

            player.tag = "Player";
            player.layer = 8;
            var controller = player.AddComponent<tutorial_playerController>();
            manager.pl_player = player;
            Renderer(player, "Player");
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<Animator>();
            Box(player, 1, 1);
            Renderer(Make("flaunt", -4, -1, player.transform));
            Renderer(Make("flauntNext", -3.4f, -1, player.transform));
            controller.fl_directions = Sprites("UP", "DOWN", "LEFT", "RIGHT");
            controller.fl_flowers = Sprinkle("Flowers");
            controller.fl_success = Sprinkle("FlauntSuccess", "g_fSuccess");
            controller.fl_success.AddComponent<Animator>();
            controller.fl_arrows = new[] { Sprinkle("fx_flauntUp"), Sprinkle("fx_flauntDown"), Sprinkle("fx_flauntLeft"), Sprinkle("fx_flauntRight") };
            controller.sp_indicator = new SpriteRenderer[6];
            controller.sp_maxVisual = new SpriteRenderer[6];
            for (int i = 0; i < 6; i++)
            {
                controller.sp_maxVisual[i] = Renderer("StaminaSlot" + i, -7 + i * 0.5f, 4);
                controller.sp_indicator[i] = Renderer("StaminaPip" + i, -7 + i * 0.5f, 4);
            }
            // As in the arena, the aimer is the indicator's renderer.
            controller.pk_aimer = Renderer("AimIndicator", -4, -2, player.transform);
            controller.pk_indicator = controller.pk_aimer.gameObject;
            // The flourish cooldown bar is the bar the manager shows in stage 6.
            controller.pk_bar = manager.tt_flourishBar.gameObject;
            controller.pk_summon = Flourish(1);
            controller.sf_flaunt1 = new AudioClip("Flaunt");
            controller.sf_flauntDone = new AudioClip("FlauntDone");
            controller.sf_dodgeRoll = new AudioClip("DodgeRoll");
            controller.sf_flourish = new AudioClip("Flourish");

            Make("BarrelSpawn", 0, 3);
            // The log: the player walks behind it.
            GameObject log = Make("Adjustments", 6, 3.5f);
            Renderer(log, "Log");
            Box(log, 3, 1, true);
        }

        /// <summary>The thrust a flourish sends out: a trigger that moves.</summary>
        static GameObject Flourish(float size)
        {
            GameObject flourish = Prefab("Flourish");
            flourish.tag = "g_Flourish";
            flourish.AddComponent<spfx_flourish>();
            Renderer(flourish, "Flourish");
            flourish.AddComponent<Rigidbody2D>();
            Box(flourish, size, size, true);
            return flourish;
        }

        /// <summary>A prefab for the roses, flowers, arrows, 1UP and success mark that rise and go.</summary>
        static GameObject Sprinkle(string name, string tag = "Untagged")
        {
            GameObject go = Prefab(name);
            go.tag = tag;
            go.AddComponent<spfx_sprinkleFX>();
            Renderer(go, name);
            go.AddComponent<Rigidbody2D>();
            return go;
        }
    }
}
