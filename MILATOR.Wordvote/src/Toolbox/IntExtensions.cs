namespace MILATOR.Wordvote.Toolbox
{
    public static class IntExtensions
    {
        /// <summary>
        /// Gives the ordinal label of a zero-based position: 0 gives "1st", 1 "2nd", 10 "11th".
        /// </summary>
        public static string FormatAsRank(this int zeroBasedIndex)
        {
            int rank = zeroBasedIndex + 1;
            string suffix = "th";
            if (rank % 100 < 11 || rank % 100 > 13)
            {
                switch (rank % 10)
                {
                    case 1: suffix = "st"; break;
                    case 2: suffix = "nd"; break;
                    case 3: suffix = "rd"; break;
                }
            }

            return rank + suffix;
        }
    }
}
