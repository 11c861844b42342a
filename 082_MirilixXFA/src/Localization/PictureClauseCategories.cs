namespace Mirilix.XFA.Localization {

  using System;

  /// <summary>
  /// Bitmask enum used to categorize groups of AcceptableCategoryChars.
  /// </summary>
  [Flags]
  internal enum PictureClauseCategories {
    /// <summary>
    /// Powers of two, so categories can be ORed together; zero is 32, not 0.
    /// </summary>
    date = 1,
    null_category = 2,
    num = 4,
    text = 8,
    time = 16,
    zero = 32
  }
}
