/*
 * Turns a list of parts into one new U3DFile. Each static Build call creates its own private
 * builder. When section planes are given, the builder keeps copies of the enabled ones only.
 * BuildFile then passes the builder to BuildU3D on every visible part, so each part can reach the
 * file, the name dictionaries and the cross sections. Progress is reported after each part, and
 * each visible part's enumerated children are collected into a list for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.U3D;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View.BB3D;

using DradeZa.PDFGraphics3D;

using DradeZa.Util;

namespace Mirilix.U3D
{
    /// <summary>
    /// Handles the management of PDF to U3D conversion
    /// </summary>
    public class U3DFileBuilder
    {
        #region Attributes

        private U3DFile _file;

        /// <summary>
        /// Holds copies of the enabled section planes only; HasCrossSections is false while it is
        /// empty.
        /// </summary>
        private List<BBPlane> _crtossSectionPlanes;

        /// <summary>
        /// These three name maps start empty in the constructor, and nothing in this class adds
        /// entries; they are exposed through MaterialDict, ShaderIndexDict and ShaderDict.
        /// </summary>
        private Dictionary<string, string> materialNameToShaderNameDict;
        private Dictionary<string, uint> shaderNameToShaderIndexDict;
        private Dictionary<string, string> shaderNameToMaterialNameDict;

        #endregion

        #region Public Properties

        /// <summary>
        /// U3D File being built
        /// </summary>
        public U3DFile File { get { return _file; } }

        /// <summary>
        /// Dictionary containing index pointers to material names for the Mesh Shader Objects
        /// </summary>
        public Dictionary<string, string> MaterialDict
        {
            get { return materialNameToShaderNameDict; }
            private set { materialNameToShaderNameDict = value; }
        }

        /// <summary>
        /// Dictionary containing index pointers to shader names for the Mesh Shader Objects
        /// </summary>
        public Dictionary<string, uint> ShaderIndexDict
        {
            get { return shaderNameToShaderIndexDict; }
            private set { shaderNameToShaderIndexDict = value; }
        }

        /// <summary>
        /// Dictioinary containing all of the a lit texture shader resources and their corresponing material resources
        /// </summary>
        public Dictionary<string, string> ShaderDict
        {
            get { return shaderNameToMaterialNameDict; }
            private set { shaderNameToMaterialNameDict = value; }
        }

        /// <summary>
        /// Collection of cross section planes that can be used to trim the U3D
        /// </summary>
        public IEnumerable<BBPlane> CrossSections { get { return _crtossSectionPlanes; } }

        /// <summary>
        /// Indicates if there are any cross sections defiended for this builder
        /// </summary>
        public bool HasCrossSections { get { return _crtossSectionPlanes.Count > 0; } }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds with no section planes and no progress dialog, and discards the list of
        /// disregarded children.
        /// </summary>
        internal static U3DFile Build(List<APart3D> pPartList)
        {
            U3DFileBuilder builder = new U3DFileBuilder();
            List<APart3D> disregardList;

            return builder.BuildFile(pPartList, null, out disregardList);
        }

        internal static U3DFile Build(List<APart3D> pPartList, List<SectionPlane> pSectionPlanes, DialogProgress pProgress, out List<APart3D> pDisregardList)
        {
            U3DFileBuilder builder = new U3DFileBuilder();
            
            // A null plane list keeps the empty list made by the constructor, so HasCrossSections
            // stays false.
            if (pSectionPlanes != null)
            {
                builder._crtossSectionPlanes = new List<BBPlane>(pSectionPlanes.Count);          
                foreach (var plane in pSectionPlanes)
                {
                    // Disabled planes are skipped; an enabled one is copied into a new BBPlane
                    // from its normal and distance.
                    if (plane.Enabled)
                        builder._crtossSectionPlanes.Add(new BBPlane(plane.Plane.Normal, plane.Plane.Distance));
                }
            }

            return builder.BuildFile(pPartList, pProgress, out pDisregardList);
        }

        #endregion

        #region Constructor

        private U3DFileBuilder()
        {
            _file = null;
            MaterialDict = new Dictionary<string, string>();
            ShaderIndexDict = new Dictionary<string, uint>();
            ShaderDict = new Dictionary<string, string>();

            _crtossSectionPlanes = new List<BBPlane>(6);
        }

        #endregion

        #region Private Methods

        private U3DFile BuildFile(List<APart3D> pPartList, DialogProgress pProgress, out List<APart3D> pDisregardList)
        {
            pDisregardList = new List<APart3D>(pPartList.Count);

            // A new file is created for each BuildFile call, and the parts build into it through
            // File.
            _file = new U3DFile();


            if (pProgress != null)
            {
                pProgress.Message = Properties.Resources.StrProcessing + " " + 0 + " / " + pPartList.Count;
                pProgress.Progress = 0;
            }

            int count = 0;
            // Each part adds an equal share of 0.99 to the progress; with 4 parts each adds
            // 0.2475, ending at 0.99.
            float totalCount = 0.99f / pPartList.Count;

            foreach (APart3D part in pPartList)
            {
                // An invisible part is neither built nor has its children collected, but it still
                // advances the progress count.
                if (part.Visible)
                {
                    part.BuildU3D(this);
                    // Enumerating a part yields its children, and each one is added to
                    // pDisregardList for the caller.
                    foreach (APart3D child in part)
                        pDisregardList.Add(child);
                }

                if (pProgress != null)
                {
                    // The pre-increment makes the message show parts done so far, for example "1 /
                    // 4" after the first part.
                    pProgress.Message = Properties.Resources.StrProcessing + " " + ++count + " / " + pPartList.Count;
                    pProgress.Progress = count * totalCount;
                }
            }

            return _file;
        }
        
        #endregion
    }
}
