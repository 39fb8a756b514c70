// Host content: names of the GameEvent channel assets the scenes share (one asset per name,
// GameContent.Event(name)), as the project's event assets would be.
namespace Host.Content
{
    public static class Events
    {
        public const string UIClick = "UI Click";
        public const string UISwish = "UI Swish";
        public const string UIPopupOpen = "UI Popup Open";
        public const string UIPopupClose = "UI Popup Close";
        public const string UITabSwitch = "UI Tab Switch";
        public const string ApplyAudioSettings = "Apply Audio Settings";
        public const string ToggleListener = "Toggle Listener";
        public const string DamageLocation = "Damage Location";
        public const string Respawn = "Respawn";
        public const string UpdateFilterColor = "Update Filter Color";
        public const string WeaponChanged = "Weapon Changed";
    }
}
