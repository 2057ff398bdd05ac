/*
 * Registers the scene builders and holds the helpers they share. Register sets the skipped layer
 * collisions and maps each scene name to its builder in Engine.Scenes. Each builder starts with
 * HighScore and then makes its objects through Make and the helpers that wrap it, which give z 0
 * positions, sprites named after their objects, boxes and text labels. The logo, start, credit and
 * flaunt-practice scenes are built here.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Makes each scene as the engine's scene files would: the objects the scripts find by name or
    /// tag, their components, and the public fields the inspector would fill. Art is a blank
    /// placeholder sprite with a name.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            // The project's layer settings: the invulnerable layer 9 meets nothing on 8, 9, 10 and 12.
            foreach (int layer in new[] { 8, 9, 10, 12 }) Physics2D.IgnoreLayerCollision(9, layer);
            Engine.Scenes["Logos"] = Logos;
            Engine.Scenes["StartScreen"] = StartScreen;
            Engine.Scenes["CreditScreen"] = CreditScreen;
            Engine.Scenes["TempFlaunt"] = TempFlaunt;
            Engine.Scenes["MainFile"] = MainFile;
            Engine.Scenes["TutorialStage"] = TutorialStage;
        }

        static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        static GameObject Prefab(string name)
        {
            GameObject go = Make(name);
            // The object is built first and then given to Engine.MakePrefab, and callers keep
            // adding components and tags to it afterwards.
            Engine.MakePrefab(go);
            return go;
        }

        static SpriteRenderer Renderer(GameObject go, string sprite = null)
        {
            var renderer = go.AddComponent<SpriteRenderer>();
            // With no sprite name the renderer is left without a sprite. The overload below passes
            // the object's name, so each object it makes shows a sprite of that same name.
            if (sprite != null) renderer.sprite = new Sprite(sprite);
            return renderer;
        }

        static SpriteRenderer Renderer(string name, float x = 0, float y = 0, Transform parent = null) => Renderer(Make(name, x, y, parent), name);

        static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            // The box is solid unless a trigger is asked for.
            box.isTrigger = trigger;
            return box;
        }

        static Text Label(string name, string text = "")
        {
            // Each label gets its own object, named after the label.
            var label = Make(name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Sprite[] Sprites(params string[] names) => Array.ConvertAll(names, n => new Sprite(n));

        /// <summary>
        /// Reads the whole file from the TextAssets folder beside the program while the scene is
        /// built, and File.ReadAllText throws if the file is absent.
        /// </summary>
        static TextAsset Asset(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TextAssets", file)));

        /// <summary>Made once for the whole run, as if the run had come through Logos.</summary>
        static void HighScore()
        {
            // The lookup is by name, so a _HighScore that can still be found stops a second one
            // being made.
            if (GameObject.Find("_HighScore") == null) Make("_HighScore").AddComponent<global_highscore>();
        }

        static void Logos()
        {
            HighScore();
            var loader = Make("Logos").AddComponent<load_game>();
            loader.MireRelLogo = Renderer("FirstLogo");
            loader.StudioLogo = Renderer("SecondLogo");
        }

        static void StartScreen()
        {
            HighScore();
            var controller = Make("_MainGame").AddComponent<start_GameController>();
            controller.b_camera = Make("Main Camera", 0, 0);
            controller.b_camera.transform.position = new Vector3(0, 0, -10);
            controller.b_camera.AddComponent<Camera>();
            // Four buttons run down x 0 from y 1 to y -2. bt_type is the index, and only index 1,
            // UnavailableButton, is marked unavailable.
            string[] names = { "StartButton", "UnavailableButton", "CreditsButton", "ExitButton" };
            controller.b_buttons = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject go = Make(names[i], 0, 1 - i);
                var button = go.AddComponent<start_ButtonController>();
                button.bt_type = i;
                button.bt_available = i != 1;
                button.bt_idle = new Sprite(names[i] + "_idle");
                button.bt_hover = new Sprite(names[i] + "_hover");
                button.bt_unavailable = new Sprite(names[i] + "_unavailable");
                Renderer(go).sprite = button.bt_idle;
                // Each button gets a solid box 3 wide and 0.8 high.
                Box(go, 3, 0.8f);
                controller.b_buttons[i] = go;
            }
        }

        static void CreditScreen()
        {
            HighScore();
            var credits = Make("Credits").AddComponent<credits_nextScene>();
            credits.tx_title = Label("ScoreTitle", "Final score");
            credits.tx_score = Label("Score", "0");
        }

        static void TempFlaunt()
        {
            HighScore();
            var practice = Make("FlauntPractice").AddComponent<temp_flaunt>();
            practice.currentChallenge = Label("CurrentChallenge", "Press A");
        }
    }
}
