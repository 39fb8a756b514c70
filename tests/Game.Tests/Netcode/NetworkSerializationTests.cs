using System;
using Unity.Collections;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Netcode
{
    /// <summary>The game's network structs through the stand-in's writer and reader, and Unity's fixed-string limits.</summary>
    public class NetworkSerializationTests
    {
        [Fact]
        public void LoadoutDataComesBackWhole()
        {
            var loadout = new LoadoutData
            {
                planeModel = "VXN-09",
                engineMod = "Overdrive Engine",
                frameMod = "Light Frame",
                storageMod = "Cargo Pod",
                systemMod = "Radar Suite",
            };
            loadout.equippedWeapons.Add("Gatling");
            loadout.equippedWeapons.Add("Swarm Missiles");
            Assert.Equal(3, loadout.equippedWeapons.Capacity); // 126 bytes hold three 32-byte strings

            var received = NetworkSerialization.RoundTrip(loadout);

            Assert.Equal(loadout, received);
            Assert.Equal("Overdrive Engine", received.engineMod.ToString());
            Assert.Equal(2, received.equippedWeapons.Length);
            Assert.Equal("Swarm Missiles", received.equippedWeapons[1].ToString());
        }

        [Fact]
        public void MatchSettingsComeBackWhole()
        {
            var settings = new MatchSettings
            {
                maxPlayers = 8,
                maxBots = 4,
                selectedMap = "Crater Basin",
                minPlayerLevel = 3,
                maxPlayerLevel = 40,
                gameMode = GameMode.Dominion,
                lifelinesPerTeam = 2,
                teams = 2,
                scoreLimit = 150,
                timeLimit = 12,
            };

            var received = NetworkSerialization.RoundTrip(settings);

            Assert.Equal(settings, received);
            Assert.Equal(GameMode.Dominion, received.gameMode);
            Assert.Equal("Crater Basin", received.selectedMap.ToString());
            Assert.False(received.IsNull);
        }

        [Fact]
        public void FixedString32BytesRefusesTextOverItsByteLimit()
        {
            var fits = new FixedString32Bytes(new string('a', 29));
            Assert.Equal(29, fits.Length);

            Assert.Throws<ArgumentException>(() => new FixedString32Bytes(new string('a', 30)));
            // The limit counts UTF-8 bytes: 15 two-byte letters are 30 bytes.
            Assert.Throws<ArgumentException>(() => { FixedString32Bytes name = new string('é', 15); });
            Assert.Equal(14, new FixedString32Bytes(new string('é', 14)).ToString().Length);
        }
    }
}
