namespace Mirilix.Core.Image
{
    /// <summary>
    /// Provides theme identifier constants to be used in a SVG file name.
    /// </summary>
    public class ThemeIdentifier
    {
        /// <summary>
        /// The theme identifier.
        /// Replace in the SVG file name with a theme constant ("_dark" or "_light").
        /// </summary>
        public const string Identifier = "<theme>";

        /// <summary>
        /// The light theme constant. Treat as if it can change.
        /// </summary>
        public const string Light = "_light";

        /// <summary>
        /// The dark theme constant. Treat as if it can change.
        /// </summary>
        public const string Dark = "_dark";

        /// <summary>
        /// Replaces the theme identifier with the light theme constant.
        /// </summary>
        /// <param name="name">The file name to find the theme identifier.</param>
        /// <returns>A file name suitable for theme loading.</returns>
        public static string ToLight(string name)
        {
            // Null stays null; every occurrence of the placeholder is replaced.
            return name?.Replace(Identifier, Light);
        }

        /// <summary>
        /// Replaces the theme identifier with the dark theme constant.
        /// </summary>
        /// <param name="name">The file name to find the theme identifier.</param>
        /// <returns>A file name suitable for theme loading.</returns>
        public static string ToDark(string name)
        {
            // Example: "Resources/Tab/search<theme>.svg" becomes "Resources/Tab/search_dark.svg".
            return name?.Replace(Identifier, Dark);
        }
    }
}
