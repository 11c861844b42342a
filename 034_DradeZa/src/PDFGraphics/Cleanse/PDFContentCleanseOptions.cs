using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// The Options for the ContentCleanser
    /// </summary>
    public class PDFContentCleanseOptions
    {
        #region Enums

        /// <summary>
        /// The enu o cleanse options.
        /// </summary>
        public enum CleanseOptionEnu
        {
            /// <summary>
            /// The fix striped image transparency.
            /// </summary>
            FixStripedImageTransparency,

            /// <summary>
            /// The combine striped images.
            /// </summary>
            CombineStripedImages,

            /// <summary>
            /// The optimize solid color images.
            /// </summary>
            OptimizeSolidColorImages,

            /// <summary>
            /// The process masks.
            /// </summary>
            ProcessMasks,

            /// <summary>
            /// The remove text clipping.
            /// </summary>
            RemoveTextClipping,

            /// <summary>
            /// The reduce clipping complexity.
            /// </summary>
            ReduceClippingComplexity,

            /// <summary>
            /// The repair font issues.
            /// </summary>
            RepairFontIssues
        };

        #endregion Enums

        #region Fields

        /// <summary>
        /// The _options dic.
        /// </summary>
        private Dictionary<CleanseOptionEnu, bool> _optionsDic;

        /// <summary>
        /// The m o hyperlink manager.
        /// </summary>
        private HyperlinkManager m_oHyperlinkManager;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFContentCleanseOptions"/> class.
        /// </summary>
        public PDFContentCleanseOptions()
        {
            // Holds only the options set explicitly, through the indexer, a named property or the
            // constructor defaults. An option that has never been set has no entry here and reads
            // as off.
            _optionsDic = new Dictionary<CleanseOptionEnu, bool>();

            // Created once per options object and exposed read-only through HyperlinkMgr, so every
            // caller of this instance shares the same manager and it can never be swapped for
            // another.
            m_oHyperlinkManager = new HyperlinkManager();

            //This feature is important enough to be enabled by default
            ReduceClippingComplexity = true;

            //This feature is important enough to be enabled by default
            RepairFontIssues = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="bool"/> value for a specific option.
        /// </summary>
        /// <value>The <see cref="bool"/> value.</value>
        /// <param name="pOptionEnu">The p option enu.</param>
        /// <returns>The <see cref="bool"/> value.</returns>
        public bool this[CleanseOptionEnu pOptionEnu]
        {
            get
            {
                // A missing key means the option was never assigned, so it counts as disabled.
                // That makes a new instance read as all off except the two options the constructor
                // turns on.
                if (!_optionsDic.ContainsKey(pOptionEnu))
                {
                    //We default to being off.
                    return false;
                }

                return _optionsDic[pOptionEnu];
            }

            set
            {
                // Assigning through the indexer always adds or overwrites the entry, so setting an
                // option to false stores an explicit false. It reads the same as an unset option,
                // but the key stays in the dictionary.
                _optionsDic[pOptionEnu] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether fix striped image transparency.
        /// </summary>
        /// <value><c>true</c> if fix striped image transparency; otherwise, <c>false</c>.</value>
        public bool FixStripedImageTransparency
        {
            get
            {
                // Reads through the indexer so an option that was never set gives false instead of
                // throwing KeyNotFoundException from the dictionary.
                return this[CleanseOptionEnu.FixStripedImageTransparency];
            }

            set
            {
                // Writes straight to the dictionary and gives the same result as the indexer
                // setter. Changing how the indexer stores values would leave these named setters
                // behind unless they are changed as well.
                _optionsDic[CleanseOptionEnu.FixStripedImageTransparency] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether combine striped images.
        /// </summary>
        /// <value><c>true</c> if combine striped images; otherwise, <c>false</c>.</value>
        public bool CombineStripedImages
        {
            get
            {
                return this[CleanseOptionEnu.CombineStripedImages];
            }

            set
            {
                _optionsDic[CleanseOptionEnu.CombineStripedImages] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether optimize solid color images.
        /// </summary>
        /// <value><c>true</c> if optimize solid color images; otherwise, <c>false</c>.</value>
        public bool OptimizeSolidColorImages
        {
            get
            {
                return this[CleanseOptionEnu.OptimizeSolidColorImages];
            }

            set
            {
                _optionsDic[CleanseOptionEnu.OptimizeSolidColorImages] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether process masks.
        /// </summary>
        /// <value><c>true</c> if process masks; otherwise, <c>false</c>.</value>
        public bool ProcessMasks
        {
            get
            {
                return this[CleanseOptionEnu.ProcessMasks];
            }

            set
            {
                _optionsDic[CleanseOptionEnu.ProcessMasks] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether remove text clipping.
        /// </summary>
        /// <value><c>true</c> if remove text clipping; otherwise, <c>false</c>.</value>
        public bool RemoveTextClipping
        {
            get
            {
                return this[CleanseOptionEnu.RemoveTextClipping];
            }

            set
            {
                _optionsDic[CleanseOptionEnu.RemoveTextClipping] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether reduce clipping complexity.
        /// </summary>
        /// <value><c>true</c> if reduce clipping complexity; otherwise, <c>false</c>.</value>
        public bool ReduceClippingComplexity
        {
            get
            {
                return this[CleanseOptionEnu.ReduceClippingComplexity];
            }

            set
            {
                // The constructor goes through this setter to turn the option on by default.
                // Anything added here also runs for every new instance.
                _optionsDic[CleanseOptionEnu.ReduceClippingComplexity] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether repair font issues.
        /// </summary>
        /// <value><c>true</c> if repair font issues; otherwise, <c>false</c>.</value>
        public bool RepairFontIssues
        {
            get
            {
                return this[CleanseOptionEnu.RepairFontIssues];
            }

            set
            {
                // The constructor goes through this setter to turn the option on by default. A
                // caller who does not want font repair has to set this to false explicitly after
                // construction.
                _optionsDic[CleanseOptionEnu.RepairFontIssues] = value;
            }
        }

        /// <summary>
        /// Gets the hyperlink mgr.
        /// </summary>
        /// <value>The hyperlink mgr.</value>
        public HyperlinkManager HyperlinkMgr
        {
            // Returns the same instance on every call. Changes made to it persist for as long as
            // this options object lives.
            get { return m_oHyperlinkManager; }
        }

        #endregion Properties
    }
}
