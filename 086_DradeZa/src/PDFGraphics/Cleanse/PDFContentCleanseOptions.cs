/*
 * Holds a set of on/off cleansing switches keyed by an enum, plus one hyperlink manager per
 * options object. Each named boolean property reads through the indexer, so a switch that was
 * never assigned reads as false, and each property setter writes straight into the dictionary. The
 * constructor turns on clipping-complexity reduction and font repair, and every other switch
 * starts off. A caller can set a switch either by its property or by the indexer with the enum
 * value, and both paths reach the same entry.
 */
using Mirilix.Core.Graphics;
using System.Collections.Generic;
using System.Windows;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Options for cleansing PDF content.
    /// </summary>
    public class PDFContentCleanseOptions
    {
        public enum CleanseOptionEnu
        {
            FixStripedImageTransparency,
            CombineStripedImages,
            OptimizeSolidColorImages,
            ProcessMasks,
            RemoveTextClipping,
            ReduceClippingComplexity,
            RepairFontIssues,
            CleanseContentStreams
        }

        /// <summary>
        /// Stores only the switches that have been assigned, so a missing key is treated as false.
        /// </summary>
        Dictionary<CleanseOptionEnu, bool> _optionsDic;
        HyperlinkManager m_oHyperlinkManager;

        public PDFContentCleanseOptions()
        {
            _optionsDic = new Dictionary<CleanseOptionEnu, bool>();
            m_oHyperlinkManager = new HyperlinkManager();
            // These two assignments go through the property setters, so a new object holds exactly
            // two entries, both true.
            this.ReduceClippingComplexity = true;
            this.RepairFontIssues = true;
        }

        public bool this[CleanseOptionEnu pOptionEnu]
        {
            get
            {
                // A missing key returns false instead of throwing. For example, a fresh object
                // gives false for CombineStripedImages and true for RepairFontIssues.
                if (!_optionsDic.ContainsKey(pOptionEnu))
                { return false; }
                return _optionsDic[pOptionEnu];
            }
            set
            {
                // Adds the entry or overwrites it, so when a switch is set twice the last value
                // wins.
                _optionsDic[pOptionEnu] = value;
            }
        }


        /// <summary>
        /// Searches for striped images that represent transparency and fixes them. 
        /// </summary>
        public bool FixStripedImageTransparency
        {
            get { return this[CleanseOptionEnu.FixStripedImageTransparency]; }
            // Writing the dictionary directly has the same effect as going through the indexer
            // setter.
            set { _optionsDic[CleanseOptionEnu.FixStripedImageTransparency] = value; }
        }


        /// <summary>
        /// Will process images and attempt to replace them entirely if a better representation can be found.
        /// </summary>
        public bool CombineStripedImages
        {
            get { return this[CleanseOptionEnu.CombineStripedImages]; }
            set { _optionsDic[CleanseOptionEnu.CombineStripedImages] = value; }
        }

        /// <summary>
        /// Attempts to cleans any odd spaced noise in the images.
        /// </summary>
        public bool OptimizeSolidColorImages
        {
            get { return this[CleanseOptionEnu.OptimizeSolidColorImages]; }
            set { _optionsDic[CleanseOptionEnu.OptimizeSolidColorImages] = value; }
        }
        /// <summary>
        /// Attempts to process masks found when redacting
        /// 
        /// </summary>
        public bool ProcessMasks
        {
            get { return this[CleanseOptionEnu.ProcessMasks]; }
            set { _optionsDic[CleanseOptionEnu.ProcessMasks] = value; }
        }

        public bool RemoveTextClipping
        {
            get { return this[CleanseOptionEnu.RemoveTextClipping]; }
            set { _optionsDic[CleanseOptionEnu.RemoveTextClipping] = value; }
        }

        public bool ReduceClippingComplexity
        {
            get { return this[CleanseOptionEnu.ReduceClippingComplexity]; }
            set { _optionsDic[CleanseOptionEnu.ReduceClippingComplexity] = value; }
        }

        public bool RepairFontIssues
        {
            get { return this[CleanseOptionEnu.RepairFontIssues]; }
            set { _optionsDic[CleanseOptionEnu.RepairFontIssues] = value; }
        }

        public bool CleanseContentStreams
        {
            get { return this[CleanseOptionEnu.CleanseContentStreams]; }
            set { _optionsDic[CleanseOptionEnu.CleanseContentStreams] = value; }
        }

        /// <summary>
        /// Returns the instance created in the constructor, so every caller sees the same manager.
        /// </summary>
        public HyperlinkManager HyperlinkMgr => m_oHyperlinkManager;
    }
}
