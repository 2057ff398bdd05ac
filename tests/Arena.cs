using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>What the arena tests look at in the scene MainFile.</summary>
    static class ArenaScene
    {
        public static main_GameController Game => Run.Get<main_GameController>("_MainGame");
        public static main_PlayerController Player => Run.Get<main_PlayerController>("g_Player");
        public static main_BullBehaviour Bull => Run.Get<main_BullBehaviour>("g_Bull");
        public static string Points => Run.Get<Text>("Points").text;

        /// <summary>The arena once the 3-2-1 countdown is over.</summary>
        public static Run Arena(params string[] input) => new Run("MainFile").Input("200").Input(input);

        /// <summary>Ends the day with key:Delete, opens the day-end screen and goes through the door.</summary>
        public static readonly string[] NextDay = { "1 key:Delete", "5", "1 ButtonA", "1 Horizontal=1", "1 ButtonA" };

        public static GameObject[] Named(string name, string tag = "Untagged") =>
            GameObject.FindGameObjectsWithTag(tag).Where(g => g.name == name).ToArray();
    }
}
