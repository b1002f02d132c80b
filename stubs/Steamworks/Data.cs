// Local stand-in for the Steam client and its servers: the Steamworks.Data values src/ uses
// (achievements and leaderboards), kept as SteamClient.cs says. Left out: achievement display
// texts and icons (there is no schema), score details, uploaded files, friends other than the
// local player, and every member src/ does not call.
// Ranks are 1-based: the highest score is rank 1; equal scores rank in the order they were
// reached. GetScoresAsync(count, offset) takes offset as the 1-based rank of the first entry, as
// LeaderboardManager calls it: (10, 1) is ranks 1 to 10.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Steamworks.Data
{
    /// <summary>An achievement by its API name, read and changed in the client's copy of the stats.</summary>
    public struct Achievement
    {
        readonly string identifier;

        public Achievement(string identifier)
        {
            this.identifier = identifier;
        }

        /// <summary>True when unlocked; false without a session.</summary>
        public bool State => SteamClient.IsValid && SteamUserStats.Achieved.Contains(identifier);

        /// <summary>Always "": the stand-in has no schema with display texts.</summary>
        public string Description => "";

        /// <summary>Unlocks it; with apply, stores the stats at once (StoreStats).</summary>
        public bool Trigger(bool apply = true)
        {
            if (!SteamClient.IsValid)
            {
                return false;
            }
            SteamUserStats.Achieved.Add(identifier);
            return !apply || SteamUserStats.StoreStats();
        }

        /// <summary>Locks it again in the client's copy; StoreStats commits it.</summary>
        public bool Clear()
        {
            if (!SteamClient.IsValid)
            {
                return false;
            }
            SteamUserStats.Achieved.Remove(identifier);
            return true;
        }
    }

    /// <summary>A leaderboard found by SteamUserStats.FindLeaderboardAsync.</summary>
    public struct Leaderboard
    {
        readonly Board board;

        internal Leaderboard(Board board)
        {
            this.board = board;
        }

        public string Name => board.Name;

        /// <summary>Keeps the local player's best score; the update holds their rank after it. Null without a session.</summary>
        public Task<LeaderboardUpdate?> SubmitScoreAsync(int score)
        {
            if (!SteamClient.IsValid)
            {
                return Task.FromResult<LeaderboardUpdate?>(null);
            }
            board.Keep(SteamClient.Name, score);
            SteamUserStats.WriteStore();
            return Task.FromResult<LeaderboardUpdate?>(new LeaderboardUpdate(board.RankOf(SteamClient.Name)));
        }

        /// <summary>Up to count entries by rank, from rank offset (1-based; below 1 counts as 1). Null without a session.</summary>
        public Task<LeaderboardEntry[]> GetScoresAsync(int count, int offset)
        {
            if (!SteamClient.IsValid)
            {
                return Task.FromResult<LeaderboardEntry[]>(null);
            }
            return Task.FromResult(board.Entries(Math.Max(offset, 1), count));
        }

        /// <summary>The local player's own entry if they have submitted (no other friends exist here). Null without a session.</summary>
        public Task<LeaderboardEntry[]> GetScoresFromFriendsAsync()
        {
            if (!SteamClient.IsValid)
            {
                return Task.FromResult<LeaderboardEntry[]>(null);
            }
            int rank = board.RankOf(SteamClient.Name);
            return Task.FromResult(rank == 0 ? new LeaderboardEntry[0] : board.Entries(rank, 1));
        }

        /// <summary>
        /// Stand-in helper, not part of Steam: keeps another player's best score, as if they had
        /// submitted it from their own client, so tests can check ranking. Players are told apart
        /// by name; the local player's name is SteamClient.Name.
        /// </summary>
        public void AddEntry(string name, int score)
        {
            board.Keep(name, score);
        }
    }

    /// <summary>The result of a score submission.</summary>
    public struct LeaderboardUpdate
    {
        public int NewGlobalRank { get; }

        internal LeaderboardUpdate(int newGlobalRank)
        {
            NewGlobalRank = newGlobalRank;
        }
    }

    /// <summary>One player's score on a leaderboard.</summary>
    public struct LeaderboardEntry
    {
        public Friend User { get; }
        public int Score { get; }
        public int GlobalRank { get; }

        internal LeaderboardEntry(string name, int score, int rank)
        {
            User = new Friend(name);
            Score = score;
            GlobalRank = rank;
        }
    }

    /// <summary>A leaderboard on the servers: each player's best score, highest first.</summary>
    internal sealed class Board
    {
        readonly List<KeyValuePair<string, int>> rows = new List<KeyValuePair<string, int>>();

        public string Name { get; }

        public Board(string name)
        {
            Name = name;
        }

        /// <summary>Stores the score if it beats the player's best, after every score at least as high.</summary>
        public void Keep(string player, int score)
        {
            int old = rows.FindIndex(r => r.Key == player);
            if (old >= 0)
            {
                if (rows[old].Value >= score)
                {
                    return;
                }
                rows.RemoveAt(old);
            }
            int at = rows.FindIndex(r => r.Value < score);
            rows.Insert(at < 0 ? rows.Count : at, new KeyValuePair<string, int>(player, score));
        }

        /// <summary>The player's 1-based rank, or 0 if they have no score.</summary>
        public int RankOf(string player)
        {
            return rows.FindIndex(r => r.Key == player) + 1;
        }

        public LeaderboardEntry[] Entries(int firstRank, int count)
        {
            var list = new List<LeaderboardEntry>();
            for (int rank = firstRank; rank <= rows.Count && list.Count < count; rank++)
            {
                list.Add(new LeaderboardEntry(rows[rank - 1].Key, rows[rank - 1].Value, rank));
            }
            return list.ToArray();
        }
    }
}
