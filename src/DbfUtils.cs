/*
 * Adds a string TrimEnd that removes one trailing copy of a whole suffix: "a,b," with "," gives
 * "a,b".
 */
namespace DBFView
{
    internal static class DbfUtils
    {
        public static string TrimEnd(this string input, string suffixToRemove)
        {

            if (input != null && suffixToRemove != null && input.EndsWith(suffixToRemove))
            {
                return input.Substring(0, input.Length - suffixToRemove.Length);
            }
            return input;
        }
    }
}
