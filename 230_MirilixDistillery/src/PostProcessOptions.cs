/*
 * Holds the same PDF version choice and six post-processing switches that the post-process dialog
 * exposes, so the choices can be stored and passed on without the form. The constructor sets the
 * version to 1.5, and every switch starts as false.
 */
using System;

namespace Mirilix.Distillery
{
    /// <summary>
    /// Container to store all the PDF post-processing options.
    /// </summary>
    public class PostProcessOptions
    {
        public PostProcessOptions()
        {
            this.Version = PDFVersion.v1_5;
        }

        #region Accessors

        public PDFVersion Version
        {
            get;
            set;
        }

        public bool ProcessWipeouts
        {
            get;
            set;
        }

        public bool FixStripedImage
        {
            get;
            set;
        }

        public bool CombineAdjacentImages
        {
            get;
            set;
        }

        public bool OptimizeSolidImage
        {
            get;
            set;
        }

        public bool RemoveTextClipping
        {
            get;
            set;
        }

        public bool SimplifyClippingPaths
        {
            get;
            set;
        }

        #endregion //Accessors

    }
}
