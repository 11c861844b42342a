namespace DradeZa.Remote
{
    /// <summary>
    /// Describes an information banner shown for a remote document.
    /// </summary>
    public class InfoBannerDescriptor
    {
        /// <summary>
        /// Text shown in the banner; GetInfoBanner on the base class returns null, meaning no
        /// banner.
        /// </summary>
        public string Text { get; set; }

        public int Red { get; set; }

        public int Green { get; set; }

        public int Blue { get; set; }

        public int Height { get; set; }
    }
}
