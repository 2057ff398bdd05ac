// A stand-in for the game engine's UI text: nothing is drawn; a change of its text or of enabled is
// written to the console instead.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string shown = "";
        public Color color = Color.white;

        public string text
        {
            get => shown;
            set { if (shown != value && !Engine.building) Engine.Line($"{name} text: {value.Replace("\n", "\\n")}"); shown = value; }
        }
        public override bool enabled
        {
            get => base.enabled;
            set { if (base.enabled != value && !Engine.building) Engine.Line($"{name} {(value ? "shown" : "hidden")}"); base.enabled = value; }
        }
    }
}
