namespace Mirilix.Types.Core
{
    /// <summary>Describes the index style</summary>
    public enum SequenceStyle
    {
        /// <summary>Stamps show "TITLE". Only valid for plain text.</summary>
        None = 0,

        /// <summary>Stamps show "TITLE 50"</summary>
        Number = 1,

        /// <summary>Stamps show "TITLE iv"</summary>
        RomanSmall = 2,

        /// <summary>Stamps show "TITLE IV"</summary>
        RomanBig = 3,

        /// <summary>Stamps show "TITLE a"</summary>
        LetterSmall = 4,

        /// <summary>Stamps show "TITLE A"</summary>
        LetterBig = 5
    }
}
