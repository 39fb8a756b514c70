// Host content: builds everything a player build would ship as assets, and registers it with the
// Addressables/Resources catalogue under the labels and addresses the game's loaders ask for.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Host.Content
{
    public static class GameContent
    {
        private static readonly Dictionary<string, GameEvent> s_Events = new Dictionary<string, GameEvent>();

        /// <summary>The project's input actions asset (the one PlayerInputList is generated from).</summary>
        public static InputActionAsset Input { get; private set; }

        /// <summary>Builds all content anew and fills the catalogue (after Engine.Reset emptied it).</summary>
        public static void Build()
        {
            s_Events.Clear();
            Input = new PlayerInputList().asset;
            Input.name = "PlayerInputList";

            AudioContent.Build();
            GraphicsContent.Build();
            PlaneContent.Build();
            WeaponContent.Build();
            PickupContent.Build();
            BotContent.Build();
            EmplacementContent.Build();
            ArcadeContent.Build();
        }

        /// <summary>A GameEvent channel asset by name: every user of one name shares the same asset.</summary>
        public static GameEvent Event(string name)
        {
            if (!s_Events.TryGetValue(name, out GameEvent e))
            {
                e = ScriptableObject.CreateInstance<GameEvent>();
                e.name = name;
                s_Events[name] = e;
            }
            return e;
        }

        /// <summary>A reference to the action "Map/Action" of the input asset, as a scene field holds one.</summary>
        public static InputActionReference Action(string mapAndAction)
        {
            InputAction action = Input.FindAction(mapAndAction, true);
            return InputActionReference.Create(action);
        }

        /// <summary>"Map/Action" for every action of the input asset.</summary>
        public static IEnumerable<string> InputActionNames()
        {
            var asset = Input ?? new PlayerInputList().asset;
            foreach (InputActionMap map in asset.actionMaps)
                foreach (InputAction action in map.actions)
                    yield return map.name + "/" + action.name;
        }
    }
}
