using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;
using SelviDex;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelviDex
{
    /// <summary>
    /// Documents the current state of a page setup which may indicate global or local page settings.
    /// </summary>
    public class IntersectedPageSetup : IntersectedDataHash, IDeepCopyable<IntersectedPageSetup>, IPageSetupDataHash
    {
        /// <summary>
        /// Gets or sets the setting referencing whether this <see cref="IntersectedPageSetup"/> object represents the most recent page setup
        /// or a saved page setup. If the current page setup is a saved page setup than it will return its name otherwise it will
        /// return a standardized name for recent settings.
        /// </summary>
        public string CurrentPageSetupName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the name of the file containing the <see cref="CurrentPageSetupName "/> settings.
        /// </summary>
        public string CurrentPageSetupFileName { get; set; }

        /// <summary>
        /// Gets or sets the type of page represented by this object.
        /// </summary>
        public string CurrentPageType { get; set; }

        /// <summary>
        /// Gets a value indicating whether the object is representing the restored page setup. This is used to track cases where the user wants to cancel adjusting
        /// the page setup and restore the original page setup.
        /// </summary>
        public bool DidRestore { get; private set; }

        /// <summary>
        /// Gets or sets an array strings representing global page setup names.
        /// </summary>
        public string[] GlobalPageSetupNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the currently set native page setup.
        /// </summary>
        public string NativePageSetupName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the default page setup.
        /// </summary>
        public string DefaultPageSetup { get; set; }

        public Media Media { get; private set; }

        public IList<PageSetupItem> PageSetupInfo { get; set; }

        /// <summary>
        /// Returns how two data hashes are intersected in the form of a deep copy.
        /// </summary>
        /// <returns>Intersection object.</returns>
        public new IntersectedPageSetup DeepCopy()
        {
            // Only settings, neutral keys and page type are copied; names, Media, page setup info
            // and DidRestore are reset.
            IntersectedPageSetup deepCopy = new IntersectedPageSetup();
            deepCopy.m_oSettings = CopyUtilities.DeepCopy(this.m_oSettings);
            deepCopy.NeutralSettings = CopyUtilities.DeepCopy(this.NeutralSettings);
            deepCopy.CurrentPageType = CopyUtilities.DeepCopy(this.CurrentPageType);

            return deepCopy;
        }

        /// <summary>
        /// Sets the current state of the intersected settings to represent a restore.
        /// </summary>
        public void Restore()
        {
            // It only records the flag; no settings are changed.
            DidRestore = true;
        }

        /// <summary>
        /// Allows the intersection settings to force the settings of a new media.
        /// </summary>
        /// <param name="pMedia">Forced media.</param>
        public void SetMedia(Media pMedia)
        {
            if (pMedia != null)
            {
                // Values are stored under the constants below; a null media changes nothing, and
                // null fields are skipped by Set.
                Set(PAPER_HEIGHT, pMedia.Height);
                Set(PAPER_WIDTH, pMedia.Width);
                Set(LOCALE_MEDIA_NAME, pMedia.LocalName);
                Set(CANONICAL_MEDIA_NAME, pMedia.MediaName);
                Media = pMedia;
            }
        }

        public const string PAPER_WIDTH = "PaperWidth";
        public const string PAPER_HEIGHT = "PaperHeight";
        public const string CANONICAL_MEDIA_NAME = "CanonicalMediaName";
        public const string LOCALE_MEDIA_NAME = "LocaleMediaName";
    }
}
