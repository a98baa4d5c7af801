/*
 * Holds static game settings and grid dimensions, and keeps the best score in PlayerPrefs so it
 * persists between runs.
 */
using UnityEngine;

namespace Quadris3D
{
    public static class Store
    {
        public static int xLength;
        public static int yLength;
        public static int zLength;

        static int hiScore;

        public static int GetHiScore() 
        {
            // Reads PlayerPrefs on every call, giving 0 when nothing is stored.
            return PlayerPrefs.GetInt("hiScore");
        }

        public static void SetHiScore(int score)
        {
            // Equal scores are written again; only lower ones are ignored.
            if (GetHiScore() > score)
            {
                return;
            }

            PlayerPrefs.SetInt("hiScore", score);
            hiScore = score;
        }

        public static int size = 4;

        public static bool isUseBomb = true;

        public static bool isSoundOn = true;

    }
}
