/*
 * Static score record: the current level's points, the run total, and per-level bests for six
 * levels. CheckLevelPoint ranks LevelPoints and keeps it as the best when the difficulty is
 * higher, or equal with more points; -1 in BestDiff means no record yet.
 */
namespace DalneTix
{
    static class Profile
    {
        public static int LevelPoints;
        public static int LevelRank;
        public static int AllPoints;

        public static int[] BestPoints = new int[6];
        public static int[] BestRanks = new int[6] { 10, 10, 10, 10, 10, 10 };
        public static int[] BestDiff = new int[6] { -1, -1, -1, -1, -1, -1 };

        public static void AddPoints(int numPoints)
        {
            LevelPoints += numPoints;
            AllPoints += numPoints;
        }
        public static void CheckLevelPoint(int index)
        { 
            // Scanning from last to first, the rank is one past the highest index whose limit
            // exceeds the points, or 0 if none does. With limits {1000, 500, 200}, 300 points give
            // rank 2.
            for (int i = Config.AllLevelDesc[index].Limits.Length - 1; i >= 0; i--)
            {
                LevelRank = 0;
                if (Config.AllLevelDesc[index].Limits[i] > LevelPoints)
                {
                    LevelRank = i + 1;
                    break;
                } 
            }  
            if (BestDiff[index] < ScreenOptions.Difficulty)
            {
                BestPoints[index] = LevelPoints;
                BestRanks[index] = LevelRank;
                BestDiff[index] = ScreenOptions.Difficulty;
            }
            else if (BestDiff[index] == ScreenOptions.Difficulty)
            {
                if (LevelPoints > BestPoints[index])
                {
                    BestPoints[index] = LevelPoints;
                    BestRanks[index] = LevelRank;
                    BestDiff[index] = ScreenOptions.Difficulty;
                }    
            }
        }
    }
}
