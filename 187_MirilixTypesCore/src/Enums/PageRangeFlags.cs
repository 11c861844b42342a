using System;

namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// PageRangeFlags
    /// </summary>
    [Flags]
    public enum PageRangeFlags
    {
        /// <summary>
        /// All
        /// </summary>
        All = 1 << 0,

        /// <summary>
        /// Current
        /// </summary>
        Current = 1 << 1,

        /// <summary>
        /// Selection
        /// </summary>
        Selection = 1 << 2,

        /// <summary>
        /// Custom
        /// </summary>
        Custom = 1 << 3,

        /// <summary>
        /// CurrentView
        /// </summary>
        CurrentView = 1 << 4, // 16

        #region Even Odd/Landscape Portrait

        /// <summary>
        /// Even
        /// </summary>
        Even = 1 << 5, // 32

        /// <summary>
        /// Odd
        /// </summary>
        Odd = 1 << 6, // 64

        /// <summary>
        /// Landscape
        /// </summary>
        Landscape = 1 << 7, // 128

        /// <summary>
        /// Portrait
        /// </summary>
        Portrait = 1 << 8, // 256

        #endregion
        #region First/Last

        /// <summary>
        /// First
        /// </summary>
        First = 1 << 9, // 512

        /// <summary>
        /// Last
        /// </summary>
        Last = 1 << 10, // 1024

        #endregion
        // Markup page sets named by the engine's header/footer settings; compared only
        VisibleMarkups = 1 << 11,
        AllMarkups = 1 << 12,
        SummarizedWithMarkups = 1 << 13,
        ActivePage = 1 << 14,
        RandomPages = 1 << 15,
        DocPages = 1 << 16,
        List = 1 << 17,
        Left = 1 << 18,
        Right = 1 << 19,
        Left_DoNotSplit = 1 << 20,
        Right_DoNotSplit = 1 << 21,
        Selected = 1 << 22,
        Drawings = 1 << 23,
        Crossover = 1 << 24,
        Area = 1 << 25
    }
}
