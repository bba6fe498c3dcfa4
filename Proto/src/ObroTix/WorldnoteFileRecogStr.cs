namespace ObroTix
{
    public partial class WorldnoteFile
    {
        /// <summary>
        /// Gives back to each line split from ResultString, except the last, the "\n" that
        /// followed it, so that every line end takes up its "\n" TextResult when read, and sums the
        /// length of the lines.
        /// </summary>
        private static void GetRecogStrLen(int iLineCount, ref int iStringLen, ref string[] aLines)
        {
            for (int i = 0; i < iLineCount; i++)
            {
                if (i < iLineCount - 1)
                {
                    aLines[i] += "\n";
                }
                iStringLen += aLines[i].Length;
            }
        }
    }
}
