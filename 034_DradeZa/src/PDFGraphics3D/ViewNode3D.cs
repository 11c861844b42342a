using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// One node entry of a 3D view. A null opacity or visibility means the key is absent, and it is
	/// then left out again when the node is written.
	/// </summary>
	public class ViewNode3D
	{
        #region Create

        /// <summary>
        /// Builds a new ViewNode3D.  Note the dictionary is built from the annotation pAnnotation3D.
        /// </summary>
        /// <param name="pAnnotation3D"></param>
        /// <param name="pDict"></param>
        /// <returns></returns>
        internal static ViewNode3D Create(Annotations.Annotation3D pAnnotation3D, DradeZa.PDFTypes.PDFDictionary pDict)
        {
            // A node is created only when it has a name, or when its visibility flag is present
            // and true. A dictionary whose V is false and that has no N yields null. If V does not
            // resolve to a boolean, the cast gives null and .Value throws.
            if (pDict.ContainsKey(KEY_N) ||
                pDict.ContainsKey(KEY_V) && (pAnnotation3D.Document.GetXRefItem(pDict[KEY_V]) as DradeZa.PDFTypes.PDFBool).Value)
            {
                return new ViewNode3D(pAnnotation3D, pDict);
            }

            return null;
        }

        #endregion //Create

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewNode3D"/> class.
        /// </summary>
        public ViewNode3D()
        {
            m_sName = string.Empty;
            m_fOpacity = null;
            m_bVisible = null;
            m_bHasMatrix = false;
            m_oMatrix = BBMatrix44.Identity;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewNode3D"/> class.
        /// </summary>
        /// <param name="pName">Name of the p.</param>
        /// <param name="pOpacity">The p opacity.</param>
        /// <param name="pVisible">The p visible.</param>
        /// <param name="pMatrix">The p matrix.</param>
        public ViewNode3D(string pName, float? pOpacity, bool? pVisible, BBMatrix44? pMatrix)
        {
            m_sName = pName;
            m_fOpacity = pOpacity;
            m_bVisible = pVisible;
            // The assignment inside the condition records whether a matrix was supplied. When
            // pMatrix is null, m_oMatrix keeps its default value rather than the identity, because
            // this constructor does not chain to the parameterless one.
            if (m_bHasMatrix = pMatrix.HasValue)
            {
                m_oMatrix = pMatrix.Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewNode3D"/> class based on a pdf dictionary.
        /// </summary>
        internal ViewNode3D(Annotations.Annotation3D pAnnotation3D, DradeZa.PDFTypes.PDFDictionary pDict)
            : this()
        {
            // The source dictionary is kept even when the owning document is null and no values
            // are read from it.
            m_oDict = pDict;
            if (pDict != null && pAnnotation3D != null)
            {
                PDFTypes.PDFObject oObject;
                var oDocument = pAnnotation3D.Document;
                if (oDocument == null) return;
                // Each key is read through GetXRefItem so that indirect references resolve. A
                // value that is missing or of the wrong type leaves the default from the
                // parameterless constructor in place.
                if ((oObject = oDocument.GetXRefItem(pDict[KEY_N]) as PDFTypes.PDFString) != null)
                {
                    // The name is a text string, so a Unicode one is decoded here as it was
                    // encoded when saved.
                    m_sName = new DradeZa.PDFTypes.Extended.PDFTextString(oObject as PDFTypes.PDFString).Value;
                }
                if ((oObject = oDocument.GetXRefItem(pDict[KEY_O]) as PDFTypes.PDFNumber) != null)
                {
                    m_fOpacity = (oObject as PDFTypes.PDFNumber).ValueFloat;
                }
                if ((oObject = oDocument.GetXRefItem(pDict[KEY_V]) as PDFTypes.PDFBool) != null)
                {
                    m_bVisible = (oObject as PDFTypes.PDFBool).Value;
                }
                // The array holds 12 numbers: three rows of the 3x3 rotation/scale part, followed
                // by the translation. The fourth column is fixed to 0, 0, 0, 1. For example, [1 0
                // 0 0 1 0 0 0 1 5 6 7] gives the identity with M41..M43 = 5, 6, 7. A shorter
                // array, or a non-numeric entry, fails here.
                if ((oObject = oDocument.GetXRefItem(pDict[KEY_M]) as PDFTypes.PDFArray) != null)
                {
                    PDFTypes.PDFArray oArray = (PDFTypes.PDFArray)oObject;
                    m_oMatrix = new Mirilix.Core.NORTEVEX.BBMatrix44()
                    {
                        M11 = (oArray[0] as PDFTypes.PDFNumber).ValueFloat,
                        M12 = (oArray[1] as PDFTypes.PDFNumber).ValueFloat,
                        M13 = (oArray[2] as PDFTypes.PDFNumber).ValueFloat,
                        M14 = 0,
                        M21 = (oArray[3] as PDFTypes.PDFNumber).ValueFloat,
                        M22 = (oArray[4] as PDFTypes.PDFNumber).ValueFloat,
                        M23 = (oArray[5] as PDFTypes.PDFNumber).ValueFloat,
                        M24 = 0,
                        M31 = (oArray[6] as PDFTypes.PDFNumber).ValueFloat,
                        M32 = (oArray[7] as PDFTypes.PDFNumber).ValueFloat,
                        M33 = (oArray[8] as PDFTypes.PDFNumber).ValueFloat,
                        M34 = 0,
                        M41 = (oArray[9] as PDFTypes.PDFNumber).ValueFloat,
                        M42 = (oArray[10] as PDFTypes.PDFNumber).ValueFloat,
                        M43 = (oArray[11] as PDFTypes.PDFNumber).ValueFloat,
                        M44 = 1
                    };
                    // The flag is set only after all twelve entries have been read, so a failure
                    // partway through the matrix leaves HasNodeMatrix false.
                    m_bHasMatrix = true;
                }
            }
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Builds the new.
        /// </summary>
        /// <returns></returns>
        internal DradeZa.PDFTypes.PDFDictionary BuildNew()
        {
            // Every call builds a fresh dictionary and replaces any one read from the document, so
            // keys this class does not manage are not carried over.
            m_oDict = new PDFTypes.PDFDictionary();
            // N is always written, even when the name is empty. Other code treats a dictionary
            // with N as a valid node.
            m_oDict[KEY_N] = (new DradeZa.PDFTypes.Extended.PDFTextString(m_sName)).Encode();
            if (m_fOpacity.HasValue)
            {
                m_oDict[KEY_O] = new PDFTypes.PDFNumberFloat(m_fOpacity.Value);
            }
            if (m_bVisible.HasValue)
            {
                m_oDict[KEY_V] = new PDFTypes.PDFBool(m_bVisible.Value);
            }
            if (m_bHasMatrix)
            {
                // The order must mirror the reader: column 4 is dropped, and the translation row
                // comes last. Keeping it in step lets a read and write round-trip unchanged.
                PDFTypes.PDFArray oArray = new PDFTypes.PDFArray();
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M11));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M12));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M13));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M21));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M22));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M23));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M31));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M32));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M33));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M41));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M42));
                oArray.Add(new PDFTypes.PDFNumberFloat(m_oMatrix.M43));
                m_oDict[KEY_M] = oArray;
            }
            return m_oDict;
        }

        #endregion //Methods

        #region Member Variables
        /// <summary>
        /// PDF dictionary name for the type of this structure.
        /// </summary>
		private const string KEY_TYPE = "Type";
        /// <summary>
        /// PDF dictionary name for the name of the view.
        /// </summary>
		private const string KEY_N = "N";
        /// <summary>
        /// PDF Dictionary name for the opacity of the view.
        /// </summary>
		private const string KEY_O = "O";
        /// <summary>
        /// PDF Dictionary name for the visibility flag of the view.
        /// </summary>
		private const string KEY_V = "V";
        /// <summary>
        /// PDF dictionary name for the matrix of the view.
        /// </summary>
		private const string KEY_M = "M";

        private DradeZa.PDFTypes.PDFDictionary m_oDict;
		private string m_sName;
		private float? m_fOpacity;
		private bool? m_bVisible;
		private bool m_bHasMatrix;
		private Mirilix.Core.NORTEVEX.BBMatrix44 m_oMatrix;

        #endregion //Member Variables

        #region Properties
        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get { return m_sName; } }

        /// <summary>
        /// Gets the opacity.
        /// </summary>
        public float? Opacity { get { return m_fOpacity; } }

        /// <summary>
        /// Gets the visibility.
        /// </summary>
        public bool? Visible { get { return m_bVisible; } }

        /// <summary>
        /// Gets whether the node has a matrix.
        /// </summary>
        public bool HasNodeMatrix { get { return m_bHasMatrix; } }

        /// <summary>
        /// Gets the node matrix.
        /// </summary>
        public Mirilix.Core.NORTEVEX.BBMatrix44 NodeMatrix { get { return m_oMatrix; } } 
        #endregion //Properties

    }
}
