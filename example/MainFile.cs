/*
 * Builds the arena scene in code. MainFile makes the shared high-score object when none exists,
 * creates the _MainGame object with its main_GameController, and fills the controller's public
 * fields with labels, sprite renderers, sprite arrays, clips and the pause buttons. It then hands
 * the controller the player and the bull that Player and Bull assemble. Bull takes the player so
 * the behaviour can look at it, which is why the player is made first. ExhaustFrame sits on the
 * bull's sprite child, swaps that sprite while the child's Animator has Dead set, and puts the
 * earlier one back afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The arena: the game controller with its HUD, pause and day-end pieces, the player, the bull, walls and audience.</summary>
        static void MainFile()
        {
            // Runs before anything else here so a _HighScore object exists; one is made only when
            // GameObject.Find does not already give one.
            HighScore();
            GameObject game = Make("_MainGame");
            var controller = game.AddComponent<main_GameController>();
            game.AddComponent<AudioSource>();
            controller.b_playCam = Make("PlayCamera").AddComponent<Camera>();
            controller.b_HUDCam = Make("HUDCamera").AddComponent<Camera>();
            // The chained assignment gives both cameras the same point, and z -10 sits in front of
            // the objects that Make puts at z 0.
            controller.b_playCam.transform.position = controller.b_HUDCam.transform.position = new Vector3(0, 0, -10);
            // Countdown starts reading 3 and Points reads 0, while the game-over, day-end and
            // pause labels that follow start with no text.
            controller.cd_CountdownTimer = Label("Countdown", "3");
            controller.gp_playerPoints = Label("Points", "0");
            controller.go_gameover = Label("GameOverTitle");
            controller.go_flavour = Label("GameOverFlavour");
            controller.go_finalscore = Label("GameOverScore");
            controller.dy_playerscore = Label("DayEndScore");
            controller.dy_currentDay = Label("DayEndDay");
            controller.pm_playerscore = Label("PauseScore");
            controller.pm_currentday = Label("PauseDay", "Day 1");
            controller.pm_opponentinfo = Label("PauseOpponent");
            // Index 0 is the camera mode text, 1 the back label and 2 the mode description.
            controller.pm_options = new[] { Label("CameraMode", "ACTION"), Label("SettingsBack", "BACK"),
                Label("ModeDescription", "Camera positions itself between the player and the bull. Much immersive.") };
            string[] pauseButtons = { "ResumeButton", "SettingsButton", "QuitButton" };
            controller.bt_buttons = new GameObject[3];
            // The pause buttons go down a column at x 30: Resume at y 1, Settings at 0 and Quit at
            // -1, and bt_buttons keeps that order.
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Make(pauseButtons[i], 30, 1 - i);
                var button = go.AddComponent<main_PauseButtons>();
                button.bt_idle = new Sprite(pauseButtons[i] + "_idle");
                button.bt_selected = new Sprite(pauseButtons[i] + "_selected");
                // Each button starts on its idle sprite; the selected sprite is only stored on the
                // button component.
                Renderer(go).sprite = button.bt_idle;
                controller.bt_buttons[i] = go;
            }
            controller.pm_newspaper = Make("Newspaper", 0, -20);
            controller.pm_newspaper.AddComponent<main_newspaper>();
            controller.pm_pausemenu = Make("PauseMenu", 30, 0);
            // The settings pointer starts on the first of the three positions below, (28, 11), and
            // those positions step down one unit each to y 9.
            controller.pm_settings_point = Make("SettingsPointer", 28, 11);
            controller.pm_settings_pos = new[] { Make("SettingsCamera", 28, 11), Make("SettingsOther", 28, 10), Make("SettingsBackPos", 28, 9) };

            // Day-end pieces sit between x 47 and 53, away from the arena near x 0, and
            // Renderer(name, ...) gives each one a sprite named after it.
            controller.dy_capePrompt = Renderer("CapePrompt", 48, 2);
            controller.dy_nextOpponent = Renderer("NextOpponent", 52, 2);
            controller.dy_message = Renderer("DoorMessage", 52, -2);
            controller.dy_actualdoor = Renderer("Door", 53, 0);
            controller.dy_analogPrompt = Renderer("AnalogPrompt", 50, -3);
            // The flicker goes on the prompt's own object, which holds its sprite renderer.
            controller.dy_analogPrompt.gameObject.AddComponent<spfx_flicker>();
            controller.dy_capes = Renderer("CapeStand", 47, 0);
            controller.dy_equipCape = Renderer("EquippedCape", 47, 1);
            controller.dy_capeLocked = Renderer("CapeLocked", 47, 1);
            // The door message and the locked-cape marker start hidden; the chained assignment
            // sets both.
            controller.dy_message.enabled = controller.dy_capeLocked.enabled = false;
            // These two entries hold game objects rather than renderers, and dy_placement holds
            // two spots: the cape stand at x 48 and the door at x 52.
            controller.dy_torero = new[] { Renderer("DayEndTorero", 48, 0).gameObject, Renderer("DayEndToreroCape", 48, 0).gameObject };
            controller.dy_placement = new[] { Make("AtCapeStand", 48, 0), Make("AtDoor", 52, 0) };
            // The stand array and the cape array list the four capes in the same order, so one
            // index names the same cape in both.
            controller.dy_capeSelections = Sprites("StandTORERO", "StandPHANTOM", "StandCEREMONY", "StandDUELIST");
            controller.dy_capeVisuals = Sprites("CapeTORERO", "CapePHANTOM", "CapeCEREMONY", "CapeDUELIST");
            controller.dy_prompts = Sprites("PromptNextDay", "PromptQuit");
            controller.dy_door = Sprites("DoorClosed", "DoorOpen");
            controller.dy_opponents = Sprites("BULLY", "PEEKABULL", "PINBULL", "BARBULLKILL", "SHINOBULL", "ELDIABLO", "KAGEBULLSHIN");

            // Six stamina slots run from x -9 to -4 at y 6. Each MaxPip shares its spot with a Pip
            // and is made first, and both start hidden.
            controller.sp_indicator = new SpriteRenderer[6];
            controller.sp_maxVisual = new SpriteRenderer[6];
            for (int i = 0; i < 6; i++)
            {
                controller.sp_maxVisual[i] = Renderer("MaxPip" + i, -9 + i, 6);
                controller.sp_indicator[i] = Renderer("Pip" + i, -9 + i, 6);
                controller.sp_maxVisual[i].enabled = controller.sp_indicator[i].enabled = false;
            }
            controller.sf_mainTheme = new AudioClip("MainTheme");
            controller.sf_mainLoop = new AudioClip("MainLoop");
            controller.sf_bullCharge = new AudioClip("BullCharge");
            controller.sf_dodgeSuccess = new AudioClip("DodgeSuccess");
            controller.sf_bullHit = new AudioClip("BullHit");
            controller.sf_roundEnd = new AudioClip("RoundEnd");
            controller.sf_flauntDone = new AudioClip("FlauntDone");

            // The player is made before the bull because Bull needs the player object for
            // b_lookat.
            controller.b_player = Player();
            controller.b_bull = Bull(controller.b_player);

            // The arena's walls, thick enough that a charge can't pass through in one physics step.
            foreach ((float x, float y, float w, float h) in new[] { (-11f, 0f, 3f, 20f), (11f, 0f, 3f, 20f), (0f, 7f, 25f, 3f), (0f, -7f, 25f, 3f) })
            {
                // The side walls are centred at x ±11 and are 3 wide, so their inner faces are at
                // ±9.5. The top and bottom walls are centred at y ±7 and are 3 high, so their
                // inner faces are at ±5.5.
                GameObject wall = Make("Wall", x, y);
                wall.tag = "g_Border";
                Box(wall, w, h);
            }
            for (int i = 0; i < 40; i++)
            {
                // Forty members stand in two rows of twenty, with x = -10 + i % 20, giving -10 to
                // 9. The first twenty stand at y 9 and the rest at y 10, so member 25 goes to (-5,
                // 10).
                GameObject member = Make("Audience" + i, -10 + i % 20, i < 20 ? 9 : 10);
                member.tag = "g_Audience";
                member.AddComponent<main_audience>();
                member.AddComponent<Animator>();
            }
        }

        /// <summary>
        /// Builds the player on layer 8 with tag g_Player, with a body, a 0.4 box, and effects and
        /// cape children. It fills main_PlayerController's fields with the flaunt keys, the
        /// flourish pieces and the effect prefabs, then returns the player object.
        /// </summary>
        static GameObject Player()
        {
            GameObject player = Make("g_Player", -7, 0);
            player.tag = "g_Player";
            player.layer = 8;
            var controller = player.AddComponent<main_PlayerController>();
            player.AddComponent<Animator>();
            player.AddComponent<Rigidbody2D>();
            Renderer(player, "Torero");
            // Small enough that a dodge closer than crowd favour's 1.67 can be made before they touch.
            Box(player, 0.4f, 0.4f);
            // The effects and cape children hang from the player's transform and are placed at its
            // starting x of -7.
            GameObject effects = Make("g_effects", -7, 0.5f, player.transform);
            effects.AddComponent<Animator>();
            // The effects renderer has no sprite and starts hidden.
            Renderer(effects).enabled = false;
            GameObject cape = Make("g_Cape", -7, 0, player.transform);
            Renderer(cape, "Cape");
            cape.AddComponent<Animator>();

            // The flaunt key and the next key sit above the player, 0.5 apart, and the controller
            // keeps their objects rather than their renderers.
            controller.fx_flaunt = Renderer("FlauntKey", -7, 1.5f, player.transform).gameObject;
            controller.fx_flauntNxt = Renderer("FlauntNextKey", -6.5f, 1.5f, player.transform).gameObject;
            // The direction sprites come in UP, DOWN, LEFT, RIGHT order, the same order that
            // fx_fGet uses below.
            controller.fl_directions = Sprites("UP", "DOWN", "LEFT", "RIGHT");
            // The glow and the bar share one spot at (-9, 5), which is not under the player, and
            // the bar is then scaled to 2 by 0.2.
            controller.pk_glower = Renderer("FlourishGlow", -9, 5).gameObject;
            controller.pk_bar = Renderer("FlourishBar", -9, 5).gameObject;
            controller.pk_bar.transform.localScale = new Vector3(2, 0.2f, 1);
            controller.pk_indicator = Renderer("FlourishAimer", -7, 0, player.transform).gameObject;
            controller.sf_flaunt1 = new AudioClip("Flaunt");

            // The flourish trigger here is a 0.5 square, while the tutorial's player gets a size-1
            // one.
            controller.pk_summon = Flourish(0.5f);
            // The hit mark, the rose and the sprinkles are prefabs handed to Engine.MakePrefab.
            // 1UP and the flaunt success get their own tags, and the rest stay Untagged.
            controller.fx_amHit = Prefab("HitMark");
            controller.fx_amHit.AddComponent<spfx_flash>();
            Renderer(controller.fx_amHit, "HitMark");
            controller.fx_rose = Sprinkle("Rose");
            controller.fx_1UP = Sprinkle("1UP", "g_1UP");
            controller.fx_fSuccess = Sprinkle("FlauntSuccess", "g_fSuccess");
            controller.fx_fSuccess.AddComponent<Animator>();
            controller.fx_fGet = new[] { Sprinkle("fx_flauntUP"), Sprinkle("fx_flauntDOWN"), Sprinkle("fx_flauntLEFT"), Sprinkle("fx_flauntRIGHT") };
            return player;
        }

        /// <summary>
        /// Builds the bull on layer 10 with tag g_Bull. The root holds main_BullBehaviour, the body
        /// and a 0.8 box, and the g_bullSprite child holds the sprite. The behaviour's fields get
        /// the BULLY settings, the UI pieces, and the fire, shuriken, hit flash and shadow clone
        /// prefabs.
        /// </summary>
        static GameObject Bull(GameObject player)
        {
            GameObject bull = Make("g_Bull", 7, 0);
            bull.tag = "g_Bull";
            bull.layer = 10;
            var behaviour = bull.AddComponent<main_BullBehaviour>();
            bull.AddComponent<Rigidbody2D>();
            Box(bull, 0.8f, 0.8f);
            GameObject body = Make("g_bullSprite", 7, 0, bull.transform);
            Renderer(body, "Bull");
            body.AddComponent<Animator>();
            // ExhaustFrame reads the SpriteRenderer and the Animator on its own object, so it
            // belongs on this child, after both are added.
            body.AddComponent<ExhaustFrame>();
            Renderer("g_bullShadow", 7, -0.8f, body.transform);
            // The shadow is a child of the sprite child, and the sweat starts hidden.
            Renderer("g_bullSweat", 7, 0.5f, body.transform).enabled = false;

            // BULLY is also the first entry of dy_opponents.
            behaviour.b_bullType = "BULLY";
            behaviour.tm_cooldown = new Randomizer { min = 1, max = 3 };
            behaviour.hp_mxStam = 100;
            // A dodge on each charge (7 to 8 s apart) outpaces the calm, so anger comes by the fourth.
            behaviour.hp_mxFero = 2;
            behaviour.hp_calmDiff = 10;
            behaviour.b_lookat = player;
            // The file is read from disk when the scene is built; see Asset.
            behaviour.b_flavourScript = Asset("bull_flavour.txt");
            behaviour.b_badgeOptions = Sprites("BadgeBULLY", "BadgePINBULL", "BadgePEEKABULL", "BadgeBARBULLKILL", "BadgeSHINOBULL", "BadgeELDIABLO");
            behaviour.b_magicCircle = Renderer("MagicCircle", 7, 0, bull.transform);
            behaviour.b_readyMenuIcon = Renderer("ReadyMenuIcon", 30, -12);
            behaviour.b_badge = Renderer("Badge", 8, 6);
            behaviour.b_emotes = Make("Emotes", 6.5f, 0.4f, bull.transform);
            behaviour.b_emotes.AddComponent<Animator>();
            // The Warning sprite on the emotes object starts hidden.
            Renderer(behaviour.b_emotes, "Warning").enabled = false;
            behaviour.b_health = Renderer("BullHealth", 0, 6).gameObject;
            behaviour.b_icon = Make("BullIcon", 9.5f, 6);
            behaviour.b_icon.AddComponent<Animator>();
            behaviour.b_flavourinput = Label("BullFlavour");
            behaviour.sf_bullCharge = new AudioClip("BullCharge");

            behaviour.b_spawnHitFX = Prefab("HitFlash");
            behaviour.b_spawnHitFX.AddComponent<spfx_flash>();
            behaviour.b_spawnHitFX.AddComponent<Animator>();
            Renderer(behaviour.b_spawnHitFX, "HitFlash");
            behaviour.b_spawnFire = Prefab("Fire");
            // The fire and the shuriken both carry g_Hazard.
            behaviour.b_spawnFire.tag = "g_Hazard";
            behaviour.b_spawnFire.AddComponent<spfx_fire>();
            behaviour.b_spawnFire.AddComponent<Animator>();
            Renderer(behaviour.b_spawnFire, "Fire");
            // A body with no velocity: it stays where it falls, and the bull that drops it is not held by it.
            behaviour.b_spawnFire.AddComponent<Rigidbody2D>();
            Box(behaviour.b_spawnFire, 0.8f, 0.8f);
            behaviour.b_spawnShuriken = Prefab("Shuriken");
            behaviour.b_spawnShuriken.tag = "g_Hazard";
            behaviour.b_spawnShuriken.AddComponent<spfx_bulletBehav>();
            behaviour.b_spawnShuriken.AddComponent<TrailRenderer>();
            Renderer(behaviour.b_spawnShuriken, "Shuriken");
            behaviour.b_spawnShuriken.AddComponent<Rigidbody2D>();
            Box(behaviour.b_spawnShuriken, 0.3f, 0.3f);
            // The clone takes the bull's tag and layer 10, so the layer 9 ignores set in Register
            // apply to it as well.
            GameObject clone = Prefab("ShadowClone");
            clone.tag = "g_Bull";
            clone.layer = 10;
            // The clone reuses the hit flash prefab as its smoke.
            clone.AddComponent<main_BullCloneBehaviour>().b_smoke = behaviour.b_spawnHitFX;
            Renderer(clone, "Bull");
            clone.AddComponent<Rigidbody2D>();
            clone.AddComponent<Animator>();
            Box(clone, 0.8f, 0.8f);
            behaviour.kgb_clone = clone;
            return bull;
        }
    }

    /// <summary>
    /// Plays the part of the bull's exhaust clip, which is engine data: while the Animator has Dead
    /// set, the sprite shows the frame ExhaustSP_4; otherwise it shows the bull again.
    /// </summary>
    public class ExhaustFrame : MonoBehaviour
    {
        /// <summary>
        /// One Sprite instance is shared by every ExhaustFrame, and the checks below compare
        /// against that instance.
        /// </summary>
        static readonly Sprite Exhausted = new Sprite("ExhaustSP_4");
        /// <summary>
        /// The sprite that was shown before the swap, put back when Dead clears.
        /// </summary>
        Sprite standing;

        void Update()
        {
            var sprite = GetComponent<SpriteRenderer>();
            // While Dead is not set and the sprite is not Exhausted, nothing changes, so sprites
            // set elsewhere are kept.
            if (GetComponent<Animator>().GetBool("Dead"))
            {
                // The standing sprite is stored only on the first Dead frame; on later frames the
                // sprite is already Exhausted and would overwrite the saved one.
                if (sprite.sprite != Exhausted) { standing = sprite.sprite; sprite.sprite = Exhausted; }
            }
            else if (sprite.sprite == Exhausted) sprite.sprite = standing;
        }
    }
}
