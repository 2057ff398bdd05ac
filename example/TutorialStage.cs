namespace Example
{
    public static partial class Scenes
    {
        static void TutorialStage() { }
    }
}
