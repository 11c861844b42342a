using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;

using Mirilix.Framework;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    #region ReduceFileSizeOptionsManager class

    /// <summary>
    /// Class that encapsulates the ReduceFileSizeOptions settings saved in BBStudio UI.
    /// </summary>
    public class ReduceFileSizeOptionsManager : IUserSettings
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ReduceFileSizeOptionsManager()
        {
            if (Redline.Core != null)
            {
                // BBScript init might not have the user's pref directory set so this call ends up resetting it.
                // Also, when BBScript initializes the user settings, it'll want to load the pdfprepress.xml files in the results location, not here.
                Redline.Core.PreferenceManager.Register(m_strCollectionName, this, false);
            }

            // Saved sets start empty; user entries arrive only through LoadUserSettings or
            // SaveOptions, and the built-in presets are kept apart so they never show up in
            // OptionsNames.
            m_dicReduceFS_Options = new Dictionary<string, ReduceFileSizeOptions>();
            m_oReduceFSPresetOptionArray = null;
            // The presets are rebuilt on every construction, so GetPreset never sees a null array
            // once the constructor has finished.
            _CreatePresetOptions();
        }

        #endregion

        #region Private static variables

        /// <summary>
        /// This name is the key the collection is registered under in the preference manager;
        /// renaming it would orphan settings already saved under the old key.
        /// </summary>
        private static string m_strCollectionName = "ReduceFileSizeOptions";
        /// <summary>
        /// Element name written for each saved set and read back by LoadUserSettings; both sides
        /// must agree or saved sets silently stop loading.
        /// </summary>
        private static string m_strItemName = "ReduceFileSizeOptionsItem";

        #endregion

        #region Private member variables

        /// <summary>
        /// Keyed by option set name with the default string comparer, so names differing only in
        /// case are separate entries.
        /// </summary>
        private Dictionary<string, ReduceFileSizeOptions> m_dicReduceFS_Options = null; // Customized Settings
        private ReduceFileSizeOptions[] m_oReduceFSPresetOptionArray = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Property: Options Name List - A list of strings of the saved ReduceFileSizeOptions names.
        /// </summary>
        public List<string> OptionsNames
        {
            get
            {
                // A snapshot copy of the keys, so callers can iterate it while saving or removing
                // entries without invalidating the enumeration.
                return m_dicReduceFS_Options.Keys.ToList();
            }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Gets the options from this ReduceFileSizeOptionsManager given the name, if it exists.
        /// If the name does not exist then it returns null.
        /// </summary>
        /// <param name="pName">The name in which the ReduceFileSizeOptions is saved.</param>
        /// <returns>A ReduceFileSizeOptions if the name exists</returns>
        public ReduceFileSizeOptions GetOptions(string pName)
        {
            ReduceFileSizeOptions oReduceOptions;
            // A null name throws from the dictionary rather than returning null.
            if (m_dicReduceFS_Options.TryGetValue(pName, out oReduceOptions))
            {
                // A clone is handed out so edits made by the caller do not change the stored set
                // until SaveOptions is called again.
                return oReduceOptions.Clone();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Saves the ReduceFileSizeOptions with the given name into the options manager.
        /// Will update the existing options if the name already exists.
        /// </summary>
        /// <param name="pName">The name to save the ReduceFileSizeOptions under.</param>
        /// <param name="pReduceFSOpt">The ReduceFileSizeOptions to save.</param>
        /// <param name="pAdded">Outputs whether or not the options were added or are updated.</param>
        public void SaveOptions(string pName, ReduceFileSizeOptions pReduceFSOpt, out bool pAdded)
        {
            // Must be computed before the write below, since afterwards the key always exists.
            pAdded = !m_dicReduceFS_Options.ContainsKey(pName);
            // The caller's object is renamed too, not only the stored copy, so its Name matches
            // the key it was saved under.
            pReduceFSOpt.Name = pName;
            // Stores a clone so later changes to the caller's object do not leak into the saved
            // set; an existing entry with the same name is replaced.
            m_dicReduceFS_Options[pName] = pReduceFSOpt.Clone();
        }

        /// <summary>
        /// Removes the ReduceFileSizeOptions that were saved under the given name.
        /// </summary>
        /// <param name="pName">The name to remove ReduceFileSizeOptions for.</param>
        public void RemoveItem(string pName)
        {
            // Removing a name that is not present is a no-op, not an error.
            m_dicReduceFS_Options.Remove(pName);
        }

        #endregion

        #region IUserSettings Members

        /// <summary>
        /// Loads ReduceFileSizeOptions from an XML structure saved in BBStudio.
        /// </summary>
        /// <param name="pXmlNode">An XmlNode containing ReduceFileSizeOptions data.</param>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            // Only direct children with the item element name are read; other nodes under the
            // collection node are ignored.
            XmlNodeList oXmlNodeList = pXmlNode.SelectNodes(m_strItemName);
            if (oXmlNodeList != null)
            {
                foreach (XmlNode oXmlChildNode in oXmlNodeList)
                {
                    ReduceFileSizeOptions oReduceOptions = new ReduceFileSizeOptions();
                    oReduceOptions.LoadUserSettings(oXmlChildNode);
                    // Items with no name are dropped, since the name is the dictionary key. A
                    // later item with the same name overwrites an earlier one, so the last
                    // duplicate wins.
                    if (!String.IsNullOrEmpty(oReduceOptions.Name))
                    {
                        // Existing entries are not cleared first, so loading merges into whatever
                        // sets are already held.
                        m_dicReduceFS_Options[oReduceOptions.Name] = oReduceOptions;
                    }
                }
            }
        }

        /// <summary>
        /// Saves this ReduceFileSizeOptionsManager settings into an XML.
        /// </summary>
        /// <param name="pXmlTextWriter">The XmlTextWriter that the data will be saved into.</param>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (string strName in m_dicReduceFS_Options.Keys)
            {
                // Entries under an empty name are skipped on save, matching the load side, which
                // drops unnamed items.
                if (strName != "")
                {
                    ReduceFileSizeOptions oReduceOptions = m_dicReduceFS_Options[strName];
                    if (oReduceOptions != null)
                    {
                        pXmlTextWriter.WriteStartElement(m_strItemName);
                        oReduceOptions.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets a ReduceFileSizeOption preset based on a preset Index. 
        /// Preset Index: 0 - great quality, 1 - good quality, 2 - medium quality, 3 - small size, 4 - tiny size.
        /// </summary>
        /// <param name="pPresetIndex">A preset index number, where 0 is great quality and 4 is tiny size, if the index is out of bounds, returns a default ReduceFileSizeOptions</param>
        /// <returns>A ReduceFileSizeOptions preset, or a defauled ReduceFileSizeOptions if out of bounds</returns>
        public ReduceFileSizeOptions GetPreset(int pPresetIndex)
        {
            // Valid indexes are 0 to 4. Anything else, including negatives, gets a fresh default
            // object instead of an exception.
            if (pPresetIndex >= 0 && pPresetIndex < m_oReduceFSPresetOptionArray.Length)
            {
                // A clone of the preset is returned, so a caller that modifies it does not change
                // that preset for later GetPreset calls on this manager.
                return m_oReduceFSPresetOptionArray[pPresetIndex].Clone();
            }
            else
            {
                return new ReduceFileSizeOptions();
            }
        }

        /// <summary>
        /// Insternal function that creates a lsit of the preset ReduceFileSizeOptions.
        /// </summary>
        private void _CreatePresetOptions()
        {
            // The array index is the preset index used by GetPreset, so the blocks below must keep
            // the order great, good, medium, small, tiny.
            m_oReduceFSPresetOptionArray = new ReduceFileSizeOptions[5]; // 5 preset options

            #region Great quality Preset

            ReduceFileSizeOptions oPresetOption = new ReduceFileSizeOptions();

            oPresetOption.CompressAllStreams = true;
            oPresetOption.AutoReduceBitDepth = true;
            oPresetOption.CombineIndexedColorspaces = true;
            oPresetOption.DereferenceNumbers = true;
            oPresetOption.DropFreeXRefs = true;
            oPresetOption.DropUnusedResources = true;
            oPresetOption.FontsDropEmbedded = true;
            oPresetOption.DropMetaData = true;
            oPresetOption.DropEmbeddedThumbnails = true;
            oPresetOption.DropPrivateData = true;
            // The highest-quality preset is the only one that keeps page content outside the crop
            // box and keeps ICC profiles.
            oPresetOption.CropToCropBox = false;
            oPresetOption.RemoveICCProfiles = false;

            // Lossless PNG at up to 600 DPI keeps image detail in the highest-quality preset.
            oPresetOption.ConvertFullColorFlag = true;
            oPresetOption.ConvertFullColor = ReduceImageFormat.PNG;
            oPresetOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxFullColorDPI = 600;
            oPresetOption.QualityFullColor = ImageQualityLevel.High;

            oPresetOption.Convert8BitColorFlag = true;
            oPresetOption.Convert8BitColor = ReduceImageFormat.PNG;
            oPresetOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.Max8BitColorDPI = 600;
            oPresetOption.Quality8BitColor = ImageQualityLevel.High;

            oPresetOption.ConvertGrayscaleFlag = true;
            oPresetOption.ConvertGrayscale = ReduceImageFormat.PNG;
            oPresetOption.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxGrayscaleDPI = 600;
            oPresetOption.QualityGrayscale = ImageQualityLevel.High;

            oPresetOption.ConvertMonochromeFlag = true;
            oPresetOption.ConvertMonochrome = ReduceImageFormat.MonochromeTiff;
            oPresetOption.MaxMonochromeDPI = 600;

            m_oReduceFSPresetOptionArray[0] = oPresetOption;

            #endregion

            #region Good quality Preset

            oPresetOption = new ReduceFileSizeOptions();

            oPresetOption.CompressAllStreams = true;
            oPresetOption.AutoReduceBitDepth = true;
            oPresetOption.CombineIndexedColorspaces = true;
            oPresetOption.DereferenceNumbers = true;
            oPresetOption.DropFreeXRefs = true;
            oPresetOption.DropUnusedResources = true;
            // From this preset on, ICC profiles are removed and pages are cropped to the crop box.
            oPresetOption.RemoveICCProfiles = true;
            oPresetOption.FontsDropEmbedded = true;
            oPresetOption.DropMetaData = true;
            oPresetOption.DropEmbeddedThumbnails = true;
            oPresetOption.DropPrivateData = true;
            oPresetOption.CropToCropBox = true;

            oPresetOption.ConvertFullColorFlag = true;
            // From here down, color images switch to lossy formats and the resolution caps drop.
            oPresetOption.ConvertFullColor = ReduceImageFormat.JPEG;
            oPresetOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxFullColorDPI = 300;
            oPresetOption.QualityFullColor = ImageQualityLevel.Medium;

            oPresetOption.Convert8BitColorFlag = true;
            oPresetOption.Convert8BitColor = ReduceImageFormat.JPEG;
            oPresetOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.Max8BitColorDPI = 300;
            oPresetOption.Quality8BitColor = ImageQualityLevel.Medium;

            oPresetOption.ConvertGrayscaleFlag = true;
            oPresetOption.ConvertGrayscale = ReduceImageFormat.JPEG;
            oPresetOption.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxGrayscaleDPI = 300;
            oPresetOption.QualityGrayscale = ImageQualityLevel.Medium;

            oPresetOption.ConvertMonochromeFlag = true;
            oPresetOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
            oPresetOption.MaxMonochromeDPI = 300;

            m_oReduceFSPresetOptionArray[1] = oPresetOption;

            #endregion

            #region Medium quality Preset

            oPresetOption = new ReduceFileSizeOptions();

            oPresetOption.CompressAllStreams = true;
            oPresetOption.AutoReduceBitDepth = true;
            oPresetOption.CombineIndexedColorspaces = true;
            oPresetOption.DereferenceNumbers = true;
            oPresetOption.DropFreeXRefs = true;
            oPresetOption.DropUnusedResources = true;
            oPresetOption.CropToCropBox = true;
            oPresetOption.DropMetaData = true;
            oPresetOption.DropPrivateData = true;
            oPresetOption.FontsDropEmbedded = true;
            oPresetOption.DropEmbeddedThumbnails = true;
            oPresetOption.RemoveICCProfiles = true;
            

            oPresetOption.ConvertFullColorFlag = true;
            oPresetOption.ConvertFullColor = ReduceImageFormat.JPEG;
            oPresetOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxFullColorDPI = 150;
            oPresetOption.QualityFullColor = ImageQualityLevel.Medium;

            oPresetOption.Convert8BitColorFlag = true;
            oPresetOption.Convert8BitColor = ReduceImageFormat.JPEG;
            oPresetOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.Max8BitColorDPI = 150;
            oPresetOption.Quality8BitColor = ImageQualityLevel.Medium;

            oPresetOption.ConvertGrayscaleFlag = true;
            oPresetOption.ConvertGrayscale = ReduceImageFormat.JPEG;
            oPresetOption.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxGrayscaleDPI = 150;
            oPresetOption.QualityGrayscale = ImageQualityLevel.Medium;

            oPresetOption.ConvertMonochromeFlag = true;
            oPresetOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
            // Monochrome images are still capped at 300 DPI here, while the color and grayscale
            // caps drop to 150.
            oPresetOption.MaxMonochromeDPI = 300;

            m_oReduceFSPresetOptionArray[2] = oPresetOption;

            #endregion

            #region Small size Preset

            oPresetOption = new ReduceFileSizeOptions();

            oPresetOption.CompressAllStreams = true;
            oPresetOption.AutoReduceBitDepth = true;
            oPresetOption.CombineIndexedColorspaces = true;
            oPresetOption.DereferenceNumbers = true;
            oPresetOption.DropFreeXRefs = true;
            oPresetOption.DropUnusedResources = true;
            oPresetOption.CropToCropBox = true;
            oPresetOption.DropMetaData = true;
            oPresetOption.DropPrivateData = true;
            oPresetOption.FontsDropEmbedded = true;
            oPresetOption.DropEmbeddedThumbnails = true;
            oPresetOption.RemoveICCProfiles = true;

            oPresetOption.ConvertFullColorFlag = true;
            oPresetOption.ConvertFullColor = ReduceImageFormat.JPEG2000;
            oPresetOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.MaxFullColorDPI = 150;
            oPresetOption.QualityFullColor = ImageQualityLevel.Medium;

            oPresetOption.Convert8BitColorFlag = true;
            oPresetOption.Convert8BitColor = ReduceImageFormat.JPEG2000;
            oPresetOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.Max8BitColorDPI = 150;
            oPresetOption.Quality8BitColor = ImageQualityLevel.Medium;

            oPresetOption.ConvertGrayscaleFlag = true;
            // Grayscale images are converted to one-bit monochrome from this preset on, a much
            // bigger loss than the color settings.
            oPresetOption.ConvertGrayscale = ReduceImageFormat.MonochromeTiff;
            oPresetOption.ColorDepthGrayscale = ReduceColorDepthEnum.Monochrome;
            oPresetOption.MaxGrayscaleDPI = 150;
            oPresetOption.QualityGrayscale = ImageQualityLevel.Medium;

            oPresetOption.ConvertMonochromeFlag = true;
            oPresetOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
            oPresetOption.MaxMonochromeDPI = 150;

            m_oReduceFSPresetOptionArray[3] = oPresetOption;

            #endregion

            #region Tiny size Preset

            oPresetOption = new ReduceFileSizeOptions();

            oPresetOption.CompressAllStreams = true;
            oPresetOption.AutoReduceBitDepth = true;
            oPresetOption.CombineIndexedColorspaces = true;
            oPresetOption.DereferenceNumbers = true;
            oPresetOption.DropFreeXRefs = true;
            oPresetOption.DropUnusedResources = true;
            oPresetOption.CropToCropBox = true;
            oPresetOption.DropMetaData = true;
            oPresetOption.DropPrivateData = true;
            oPresetOption.FontsDropEmbedded = true;
            oPresetOption.DropEmbeddedThumbnails = true;
            oPresetOption.RemoveICCProfiles = true;

            oPresetOption.ConvertFullColorFlag = true;
            oPresetOption.ConvertFullColor = ReduceImageFormat.JPEG2000;
            oPresetOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
            // The tiny preset caps every image type at 144 DPI, and color images also drop to low
            // quality.
            oPresetOption.MaxFullColorDPI = 144;
            oPresetOption.QualityFullColor = ImageQualityLevel.Low;

            oPresetOption.Convert8BitColorFlag = true;
            oPresetOption.Convert8BitColor = ReduceImageFormat.JPEG2000;
            oPresetOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
            oPresetOption.Max8BitColorDPI = 144;
            oPresetOption.Quality8BitColor = ImageQualityLevel.Low;

            oPresetOption.ConvertGrayscaleFlag = true;
            oPresetOption.ConvertGrayscale = ReduceImageFormat.JBIG2;
            oPresetOption.ColorDepthGrayscale = ReduceColorDepthEnum.Monochrome;
            oPresetOption.MaxGrayscaleDPI = 144;
            // Grayscale quality is high here while color is low; once the depth becomes monochrome
            // the quality level may have little effect.
            oPresetOption.QualityGrayscale = ImageQualityLevel.High;

            oPresetOption.ConvertMonochromeFlag = true;
            oPresetOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
            oPresetOption.MaxMonochromeDPI = 144;

            m_oReduceFSPresetOptionArray[4] = oPresetOption;

            #endregion
        }
    }

    #endregion
}
