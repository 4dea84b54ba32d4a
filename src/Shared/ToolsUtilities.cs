namespace Shared
{
    /// <summary>
    /// Constants the program writes instead of bare numbers.
    /// </summary>
    public static class ToolsUtilities
    {
        /// <summary>
        /// The number 0.
        /// </summary>
        public const int iZero = 0;

        /// <summary>
        /// The number 1.
        /// </summary>
        public const int iOne = 1;

        /// <summary>
        /// The number 0 as text.
        /// </summary>
        public const string sZero = "0";

        /// <summary>
        /// The number -1 as text.
        /// </summary>
        public const string sMinusOne = "-1";
    }
}
