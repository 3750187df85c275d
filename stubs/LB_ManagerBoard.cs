// Stand-in for the leaderboard client Board_Game.LB_ManagerBoard and its game server, whose storage
// is kept in this process. The device is known by an id made once and kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Board_Game
{
    public class LB_ManagerBoard
    {
        public static LB_ManagerBoard In { get; } = new();
        // "max" keeps each device's highest score, "min" its lowest; best first.
        readonly Dictionary<string, Dictionary<string, (string name, int score)>> boards = new() { ["max"] = new(), ["min"] = new() };

        static string Kind(string board) => board.ToLower().Contains("min") ? "min" : "max";
        static string Device()
        {
            if (!PlayerPrefs.HasKey("device_id")) PlayerPrefs.SetString("device_id", Guid.NewGuid().ToString());
            return PlayerPrefs.GetString("device_id");
        }
        List<(string id, string name, int score)> Ranked(string board)
        {
            var kind = Kind(board);
            return boards[kind].Select(e => (e.Key, e.Value.name, e.Value.score)).OrderBy(e => kind == "min" ? e.score : -e.score).ToList();
        }

        public bool addScore(string kind, string name, int score, Action<bool> callback)
        {
            var (board, device, min) = (boards[Kind(kind)], Device(), Kind(kind) == "min");
            if (!board.TryGetValue(device, out var had) || (min ? score < had.score : score > had.score))
                board[device] = (name, score);
            callback(true);
            return true;
        }

        public bool getScore(string board, int count, int start, Action<string, List<string>, List<string>, List<string>, bool> callback)
        {
            var rows = Ranked(board).Skip(start).Take(count).ToList();
            callback(board, rows.Select(r => r.name).ToList(), rows.Select(r => r.score.ToString()).ToList(), rows.Select(r => r.id).ToList(), true);
            return true;
        }

        public bool getUUID_Score(string board, int n, Action<string, List<string>, List<string>, List<string>, List<string>, bool> callback)
        {
            var rows = Ranked(board);
            var device = Device();
            var rank = rows.FindIndex(r => r.id == device);
            var mine = rows.Skip(rank).Take(rank < 0 ? 0 : 1).ToList();
            callback(board, mine.Select(r => (rank + 1).ToString()).ToList(), mine.Select(r => r.name).ToList(),
                mine.Select(r => r.score.ToString()).ToList(), mine.Select(r => r.id).ToList(), true);
            return true;
        }
    }
}
