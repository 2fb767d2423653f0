/*
 * Parses a string to an int, giving 0 for null, empty or non-numeric input.
 */
namespace EvreTix.Common
{
    public static class DataConverter
    {
        public static int CLng(string input)
        {
            int result;
            return int.TryParse(input, out result) ? result : 0;
        }
    }
}
