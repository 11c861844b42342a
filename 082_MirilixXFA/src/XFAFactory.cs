using System.Collections.Generic;
using Mirilix.XFA.PDFXFAFactory;
using Mirilix.XFA.Interfaces;
using System.IO;
using System;

namespace Mirilix.XFA
{
    /// <summary>
    /// Static class representing the XFA Factory object.
    /// </summary>
    public static class XFAFactory
    {
        #region Methods

        /// <summary>
        /// Main function that creates an IXFAForm.
        /// </summary>
        /// <param name="pStreams">The DOM streams keyed by their titles.</param>
        /// <param name="pPDFxfaFactory">The PDF factory handed to the form.</param>
        /// <param name="pRichTextMetrics">The rich text metrics used for layout.</param>
        /// <param name="pDynamicXFAEnabled">Whether the form is treated as dynamic.</param>
        /// <returns>The created form.</returns>
        public static IXFAForm CreateXFAForm(Dictionary<string, string> pStreams, IPDFXFAFactory pPDFxfaFactory,
            IXFARichTextMetrics pRichTextMetrics, bool pDynamicXFAEnabled)
        {
            // Throws exceptions as appropriate.
            if (pStreams == null)
            {
                // Only the dictionary is checked here; a null factory or null metrics are passed
                // on unchecked.
                throw new ArgumentNullException("streams");
            }

            return new XFAForm(pStreams, pPDFxfaFactory, pRichTextMetrics, pDynamicXFAEnabled);
        }

        #endregion Methods

        #region Public Properties

		/// <summary>
		/// The list of DOM titles expected from a typical XFA form.
		/// </summary>
        public static IReadOnlyCollection<string> DOMStreamTitles
        {
            get
            {
				// A new list is built on every read, so callers cannot change the set seen by
				// others.
				return new List<string>
				{
					DomTitleTemplate, 
					DomTitleConfig, 
					DomTitleDataset, 
					DomTitleSourceSet,
					DomTitleLocaleSet,
					DomTitlePreamble, 
					DomTitleXmpmeta, 
					DomTitleXfdf, 
					DomTitlePostamble
				};
            }
        }

        #endregion Public Properties

        #region Public Fields

        // DOM Stream names
        public const string DomTitleTemplate = "template";
        /// <summary>
        /// These titles are the dictionary keys that XFAForm looks up; renaming one means the
        /// matching stream is no longer found.
        /// </summary>
        public const string DomTitleConfig = "config";
        public const string DomTitleDataset = "datasets";
        public const string DomTitleSourceSet = "sourceSet";
        public const string DomTitleLocaleSet = "localeSet";
        public const string DomTitlePreamble = "preamble";
        public const string DomTitleXmpmeta = "xmpmeta";
        public const string DomTitleXfdf = "xfdf";
        public const string DomTitlePostamble = "postamble";

        #endregion

    }
}
