// Local stand-in for the Steam client and its servers (the Steamworks C# API that src/ calls).
// It keeps the local user, int stats, achievements and leaderboards: in memory for the run, and, as
// Steam's servers do, from one run to the next in the JSON file named by the environment variable
// STEAM_STORE_PATH when it is set (read at Init, written by StoreStats and score submissions).
// Left out: the Steam process and network, app-id checks, the app's stats/achievement schema (any
// name is accepted and achievements have no display texts), callbacks and events (src/ subscribes
// to none), friends other than the local player, avatars, the overlay, and every member src/ does
// not call. Without a session (before Init, after Shutdown) calls do nothing and answer
// false / 0 / null, which is what src/'s guards expect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    /// <summary>The local user's session with Steam.</summary>
    public static class SteamClient
    {
        /// <summary>True between Init and Shutdown.</summary>
        public static bool IsValid { get; private set; }

        /// <summary>The local user's name: USER or USERNAME from the environment, else "Player". Null before the first Init.</summary>
        public static string Name { get; private set; }

        /// <summary>Always succeeds (the app id is not checked) and, like a new session, loads the stored stats, achievements and leaderboards.</summary>
        public static void Init(uint appid)
        {
            string user = Environment.GetEnvironmentVariable("USER");
            if (string.IsNullOrEmpty(user))
            {
                user = Environment.GetEnvironmentVariable("USERNAME");
            }
            Name = string.IsNullOrEmpty(user) ? "Player" : user;
            IsValid = true;
            SteamUserStats.ReadStore();
            SteamUserStats.Load();
        }

        /// <summary>Ends the session; changes not stored with StoreStats are lost at the next Init.</summary>
        public static void Shutdown()
        {
            IsValid = false;
        }

        /// <summary>Nothing is pending: every call completes at once.</summary>
        public static void RunCallbacks()
        {
        }
    }

    /// <summary>A Steam user as a leaderboard entry shows them.</summary>
    public struct Friend
    {
        public string Name { get; }

        internal Friend(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Stats, achievements and leaderboards. The servers' copy of stats and achievements is what
    /// StoreStats last stored; SetStat, Achievement.Trigger(false) / Clear and ResetAll change the
    /// client's copy, which Init and RequestCurrentStats reload from the servers' copy.
    /// Leaderboards live on the servers only and survive Shutdown. With STEAM_STORE_PATH set, the
    /// servers' copy is that file.
    /// </summary>
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> storedStats = new Dictionary<string, int>();
        static readonly HashSet<string> storedAchieved = new HashSet<string>();
        static readonly Dictionary<string, Board> boards = new Dictionary<string, Board>();
        internal static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        internal static readonly HashSet<string> Achieved = new HashSet<string>();

        static string StorePath => Environment.GetEnvironmentVariable("STEAM_STORE_PATH");

        /// <summary>Replaces the servers' copy with the store file, when there is one.</summary>
        internal static void ReadStore()
        {
            if (string.IsNullOrEmpty(StorePath))
            {
                return;
            }
            storedStats.Clear();
            storedAchieved.Clear();
            boards.Clear();
            if (!File.Exists(StorePath))
            {
                return;
            }
            JsonObject root = JsonNode.Parse(File.ReadAllText(StorePath)).AsObject();
            foreach (var pair in root["stats"].AsObject())
            {
                storedStats[pair.Key] = pair.Value.GetValue<int>();
            }
            foreach (JsonNode name in root["achievements"].AsArray())
            {
                storedAchieved.Add(name.GetValue<string>());
            }
            foreach (var pair in root["leaderboards"].AsObject())
            {
                Board board = boards[pair.Key] = new Board(pair.Key);
                foreach (JsonNode row in pair.Value.AsArray())
                {
                    board.Keep(row["name"].GetValue<string>(), row["score"].GetValue<int>());
                }
            }
        }

        /// <summary>Writes the servers' copy to the store file, when one is named.</summary>
        internal static void WriteStore()
        {
            if (string.IsNullOrEmpty(StorePath))
            {
                return;
            }
            var stats = new JsonObject();
            foreach (var pair in storedStats)
            {
                stats[pair.Key] = pair.Value;
            }
            var achievements = new JsonArray();
            foreach (string name in storedAchieved)
            {
                achievements.Add(name);
            }
            var leaderboards = new JsonObject();
            foreach (var pair in boards)
            {
                var rows = new JsonArray();
                foreach (LeaderboardEntry entry in pair.Value.Entries(1, int.MaxValue))
                {
                    rows.Add(new JsonObject { ["name"] = entry.User.Name, ["score"] = entry.Score });
                }
                leaderboards[pair.Key] = rows;
            }
            var root = new JsonObject { ["stats"] = stats, ["achievements"] = achievements, ["leaderboards"] = leaderboards };
            File.WriteAllText(StorePath, root.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Load()
        {
            Stats.Clear();
            foreach (var pair in storedStats)
            {
                Stats[pair.Key] = pair.Value;
            }
            Achieved.Clear();
            Achieved.UnionWith(storedAchieved);
        }

        /// <summary>Reloads the client's copy from the servers' copy (there is no event to wait for).</summary>
        public static bool RequestCurrentStats()
        {
            if (!SteamClient.IsValid)
            {
                return false;
            }
            Load();
            return true;
        }

        /// <summary>The stat's value in the client's copy; 0 if never set or without a session.</summary>
        public static int GetStatInt(string name)
        {
            return SteamClient.IsValid && Stats.TryGetValue(name, out int value) ? value : 0;
        }

        public static bool SetStat(string name, int value)
        {
            if (!SteamClient.IsValid)
            {
                return false;
            }
            Stats[name] = value;
            return true;
        }

        /// <summary>Copies the client's stats and achievements to the servers' copy.</summary>
        public static bool StoreStats()
        {
            if (!SteamClient.IsValid)
            {
                return false;
            }
            storedStats.Clear();
            foreach (var pair in Stats)
            {
                storedStats[pair.Key] = pair.Value;
            }
            storedAchieved.Clear();
            storedAchieved.UnionWith(Achieved);
            WriteStore();
            return true;
        }

        /// <summary>Clears every stat, and every achievement when asked, in the client's copy; StoreStats commits it.</summary>
        public static bool ResetAll(bool includeAchievements)
        {
            if (!SteamClient.IsValid)
            {
                return false;
            }
            Stats.Clear();
            if (includeAchievements)
            {
                Achieved.Clear();
            }
            return true;
        }

        /// <summary>The leaderboard of that name, made empty the first time; null without a session.</summary>
        public static Task<Leaderboard?> FindLeaderboardAsync(string name)
        {
            if (!SteamClient.IsValid)
            {
                return Task.FromResult<Leaderboard?>(null);
            }
            if (!boards.TryGetValue(name, out Board board))
            {
                boards[name] = board = new Board(name);
            }
            return Task.FromResult<Leaderboard?>(new Leaderboard(board));
        }
    }
}
