using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A run of the game through the example's own scenes and input lines.</summary>
    public class Run
    {
        readonly StringWriter log = new StringWriter();

        public Run(string scene) => Host.Open(scene, log);

        /// <summary>Feeds input lines as a player would type them.</summary>
        public Run Input(params string[] lines)
        {
            foreach (string line in lines) Host.Feed(line);
            return this;
        }

        public string Output => log.ToString();
        public string[] Lines => Output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        public bool Shows(string text) => Output.Contains(text);
        public string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        public static T Get<T>(string objectName) where T : class => GameObject.Find(objectName).GetComponent<T>();
        public static bool Shown(string name) => Get<SpriteRenderer>(name).enabled;
        public static string Sprite(string name) => Get<SpriteRenderer>(name).sprite.name;
        public static void Clean(Run run) => Assert.DoesNotContain("exception in", run.Output);

        /// <summary>The stick a player pushes for a direction shown on screen.</summary>
        public static string Token(string direction) =>
            direction == "UP" ? "Vertical=1" : direction == "DOWN" ? "Vertical=-1" : direction == "LEFT" ? "Horizontal=-1" : "Horizontal=1";
    }
}
