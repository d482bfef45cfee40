/*
 * The best score of each of the seven levels and how many levels are cleared, kept in a text
 * file in the user's data folder (LevelsCleared on the first line, then one score per line).
 * SaveHighScore returns what changed, as LevelClearScreen reads it: 0 nothing, 1 a new high
 * score, 2 a newly cleared level, 3 both.
 */
using System;
using System.IO;
using System.Linq;

namespace GameStateManagement
{
    public class HighScoreData
    {
        public int LevelsCleared;
        public int[] Score = new int[7];
    }

    public static class HighScores
    {
        internal static string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "WP7Harj02", "highscores.txt");

        public static HighScoreData LoadHighScores()
        {
            HighScoreData data = new HighScoreData();
            if (!File.Exists(FilePath))
                return data;

            int[] values = File.ReadAllLines(FilePath).Select(int.Parse).ToArray();
            data.LevelsCleared = values[0];
            Array.Copy(values, 1, data.Score, 0, Math.Min(data.Score.Length, values.Length - 1));
            return data;
        }

        /// <summary>
        /// Stores score for level (numbered from 1) when it beats the stored one, and marks the
        /// level cleared when it is past LevelsCleared; the file is written when either changes.
        /// </summary>
        public static int SaveHighScore(int score, int level, HighScoreData data)
        {
            int message = 0;
            if (score > data.Score[level - 1])
            {
                data.Score[level - 1] = score;
                message |= 1;
            }
            if (level > data.LevelsCleared)
            {
                data.LevelsCleared = level;
                message |= 2;
            }

            if (message != 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, new[] { data.LevelsCleared }.Concat(data.Score).Select(v => v.ToString()));
            }
            return message;
        }
    }
}
