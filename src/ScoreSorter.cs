/*
 * Orders Score values for the non-generic Array.Sort, highest GameScore first.
 */
using System;
using System.Collections;

namespace HeyAliens
{
    class ScoreSorter : IComparer
    {
        int IComparer.Compare(Object a, Object b)
        {
            Score A = (Score)a;
            Score B = (Score)b;
            // The results are reversed to give descending order: scores 50 and 80 return 1, so 80
            // sorts ahead, and equal scores return 0.
            if (A.GameScore < B.GameScore)
            {
                return 1;
            }
            if (A.GameScore > B.GameScore)
            {
                return -1;
            }
            return 0;
        }
    }

    public struct Score
    {
        public string Name;
        public int GameScore;

        public Score(string name, int score)
            : this()
        {
            Name = name;
            GameScore = score;
        }
    }
}
