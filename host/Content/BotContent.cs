// Host content: bots ("Bot Data") with loadout presets, and the profile pictures
// ("Profile Picture": sprites found by name; "ammo" is the new player's default).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    /// <summary>
    /// Builds the host's bot roster and the profile picture sprites the bots and players choose
    /// from, and registers both in the Catalogue under their labels. Build fills the two shared
    /// lists in order: it loads the five pictures first, because NewBot looks up each bot's picture
    /// in ProfilePictures by sprite name. Then it creates the bots from fixed names, levels and
    /// loadout presets, which Loadout assembles from a plane model, one weapon and four mods.
    /// </summary>
    public static class BotContent
    {
        public const string BotLabel = "Bot Data";
        public const string ProfilePictureLabel = "Profile Picture";

        public static readonly List<BotData> Bots = new List<BotData>();
        public static readonly List<Sprite> ProfilePictures = new List<Sprite>();

        public static void Build()
        {
            // Clearing both lists first means a second Build replaces the lists' contents rather
            // than appending to them.
            Bots.Clear();
            ProfilePictures.Clear();

            foreach (string picture in new[] { "ammo", "pilot", "wings", "skull", "comet" })
            {
                Sprite sprite = Art.Sprite(picture);
                ProfilePictures.Add(sprite);
                Catalogue.Add("ProfilePictures/" + picture, sprite, ProfilePictureLabel);
            }

            // Kestrel gets two presets on the BRN-77, so bot.loadoutPresets has two entries;
            // Tinker below gets only one.
            Bots.Add(NewBot("Kestrel", 3, "pilot",
                Loadout("BRN-77", "AC-20", "Afterburner Kit", "Reinforced Frame", "Cargo Pod", "Gyro Stabilizer"),
                Loadout("BRN-77", "LMG-7", "Ion Drive", "Light Frame", "Compact Rack", "Resonance Capacitor")));
            Bots.Add(NewBot("Marauder", 7, "skull",
                Loadout("HZ-V4", "RK-F1", "Torque Coil", "Reinforced Frame", "Cargo Pod", "Gyro Stabilizer"),
                Loadout("HZ-V4", "SG-12", "Afterburner Kit", "Aero Frame", "Cargo Pod", "Resonance Capacitor")));
            Bots.Add(NewBot("Zephyr", 5, "wings",
                Loadout("SRX-3", "LMG-7", "Ion Drive", "Aero Frame", "Compact Rack", "Resonance Capacitor"),
                Loadout("SRX-3", "PLX-2", "Afterburner Kit", "Light Frame", "Compact Rack", "Gyro Stabilizer")));
            Bots.Add(NewBot("Tinker", 4, "comet",
                Loadout("VXN-09", "AC-20", "Ion Drive", "Reinforced Frame", "Cargo Pod", "Gyro Stabilizer")));

            // Bots are catalogued after all are built, each under "Bots/" plus its botName, e.g.
            // "Bots/Kestrel".
            foreach (BotData bot in Bots)
                Catalogue.Add("Bots/" + bot.botName, bot, BotLabel);
        }

        private static BotData NewBot(string botName, int level, string picture, params LoadoutData[] loadouts)
        {
            var bot = ScriptableObject.CreateInstance<BotData>();
            bot.name = botName;
            bot.botName = botName;
            bot.botLevel = level;
            // List.Find returns null when no sprite's name equals the picture string, so the bot
            // is then left without a profile picture.
            bot.profilePicture = ProfilePictures.Find(p => p.name == picture);
            // Copies the params array into a fresh list, so a bot built with one Loadout argument
            // has exactly one preset.
            bot.loadoutPresets = new List<LoadoutData>(loadouts);
            return bot;
        }

        public static LoadoutData Loadout(string plane, string weapon, string engine, string frame, string storage, string system)
        {
            var loadout = new LoadoutData
            {
                planeModel = plane,
                engineMod = engine,
                frameMod = frame,
                storageMod = storage,
                systemMod = system,
            };
            // A loadout built here always carries exactly one equipped weapon.
            loadout.equippedWeapons.Add(weapon);
            return loadout;
        }
    }
}
