// Stand-in of the game's server: the rank service's scores and its text protocol.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// Scores kept in memory per game mode: each player's best score in that mode, with the plane that
    /// made it and the player's latest name. Ranks are competition ranks: 1 + the number of players of
    /// the mode with a higher best score (equal scores share a rank; rows of equal score are listed
    /// in the order they were reached).
    /// Protocol (the game's FJSocket speaks it): UTF-8 lines ending in "\n", fields separated by tabs.
    ///   RANK mode start count id name        -> rows "no\tname\tscore\tplaneType" of the players at
    ///                                           places start .. start+count-1 (fewer at the end), then
    ///                                           the asker's own row ("0\tname\t0\t0" before any score
    ///                                           in that mode), then "END"
    ///   SCORE mode id name planeType score   -> "RANK\tn": the rank the new score takes among the
    ///                                           mode's best scores once it is stored
    ///   anything else                        -> "ERR\treason"
    /// Limits: mode >= 0, start >= 1, count 1..100, planeType 0..5, score >= 0, id not empty.
    /// </summary>
    public sealed class RankBoard
    {
        sealed class Entry { public string name; public int score, planeType; public long order; }

        readonly Dictionary<int, Dictionary<string, Entry>> modes = new Dictionary<int, Dictionary<string, Entry>>();
        long counter;

        public string Answer(string line)
        {
            string[] f = line.TrimEnd('\r').Split('\t');
            int mode, a, b;
            lock (modes)
            {
                if (f.Length == 6 && f[0] == "RANK" && Nat(f[1], out mode) && Nat(f[2], out a) && a >= 1
                    && Nat(f[3], out b) && b >= 1 && b <= 100 && f[4].Length > 0)
                    return Page(mode, a, b, f[4], f[5]);
                if (f.Length == 6 && f[0] == "SCORE" && Nat(f[1], out mode) && f[2].Length > 0
                    && Nat(f[4], out a) && a <= 5 && Nat(f[5], out b))
                    return "RANK\t" + Store(mode, f[2], f[3], a, b) + "\n";
            }
            return "ERR\tbad request\n";
        }

        static bool Nat(string s, out int v) { return int.TryParse(s, out v) && v >= 0; }

        Dictionary<string, Entry> Board(int mode)
        {
            Dictionary<string, Entry> board;
            if (!modes.TryGetValue(mode, out board)) modes[mode] = board = new Dictionary<string, Entry>();
            return board;
        }

        static int RankOf(Dictionary<string, Entry> board, int score)
        {
            return 1 + board.Values.Count(e => e.score > score);
        }

        static string Row(int no, string name, int score, int planeType)
        {
            return no + "\t" + name + "\t" + score + "\t" + planeType + "\n";
        }

        string Page(int mode, int start, int count, string id, string name)
        {
            Dictionary<string, Entry> board = Board(mode);
            StringBuilder sb = new StringBuilder();
            foreach (Entry e in board.Values.OrderByDescending(e => e.score).ThenBy(e => e.order).Skip(start - 1).Take(count))
                sb.Append(Row(RankOf(board, e.score), e.name, e.score, e.planeType));
            Entry me;
            sb.Append(board.TryGetValue(id, out me) ? Row(RankOf(board, me.score), me.name, me.score, me.planeType) : Row(0, name, 0, 0));
            return sb.Append("END\n").ToString();
        }

        int Store(int mode, string id, string name, int planeType, int score)
        {
            Dictionary<string, Entry> board = Board(mode);
            Entry e;
            if (!board.TryGetValue(id, out e)) board[id] = e = new Entry { score = -1 };
            e.name = name;
            if (score > e.score)
            {
                e.score = score;
                e.planeType = planeType;
                e.order = counter++;
            }
            return RankOf(board, score);
        }
    }
}
