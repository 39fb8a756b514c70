// Host content: "Map/Action" names of the project's input actions that scene fields reference.
namespace Host.Content
{
    public static class InputNames
    {
        public const string NavigateLeft = "UI/NavLeft";
        public const string NavigateRight = "UI/NavRight";
        public const string MoveUp = "UI/MoveUp";
        public const string MoveDown = "UI/MoveDown";
        public const string MoveLeft = "UI/MoveLeft";
        public const string MoveRight = "UI/MoveRight";
        public const string Select = "UI/Select";
        public const string Deselect = "UI/Deselect";
    }
}
