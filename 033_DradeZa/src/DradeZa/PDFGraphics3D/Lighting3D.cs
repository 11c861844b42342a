/*
 * Translates the lighting scheme of a 3D annotation between a C# enum and a PDF dictionary whose
 * Subtype entry is a PDF name. The internal constructor reads a dictionary into the enum, and
 * GetPDFDictionary builds a new dictionary from the current enum. Both directions need the owning
 * Annotation3D to be attached to a Document. Without one, reading leaves the default Artwork and
 * writing returns null. Clone rebinds a copy to another annotation and decides whether the stored
 * dictionary is shared or cloned.
 */
using DradeZa.Annotations;
using DradeZa.PDFWrapper;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics3D
{
    public class Lighting3D
    {
        #region Class Definition(s) and Nested Types
        #region Enumerations

        /// <summary>
        /// Each member's name is spelled the same as the PDF name it maps to, and reading matches
        /// those names exactly and case-sensitively. Artwork is the first member and the fallback
        /// wherever no mode is given or none is recognised.
        /// </summary>
        public enum Lighting3DEnum : byte
        {
            Artwork,
            None,
            White,
            Day,
            Night,
            Hard,
            Primary,
            Blue,
            Red,
            Cube,
            CAD,
            Headlamp
        }

        #endregion

        #endregion


        #region Constructors
        /// <summary>
        /// pAnnotation3D may be null, but then GetPDFDictionary returns null because it has no
        /// document to check.
        /// </summary>
        public Lighting3D(Annotation3D pAnnotation3D)
        {
            _annotation3D = pAnnotation3D;
            _lighting3DEnum = Lighting3DEnum.Artwork;
        }

        public Lighting3D(Annotation3D pAnnotation3D, Lighting3DEnum pMode)
        {
            _annotation3D = pAnnotation3D;
            _lighting3DEnum = pMode;
        }


        /// <summary>
        /// Chaining to the one-argument constructor sets the mode to Artwork before pDict is
        /// inspected. A null pDict, a detached annotation, a Subtype that is not a PDFName, or a
        /// name such as "Sunset" all leave Artwork in place, while pDict is still stored.
        /// </summary>
        internal Lighting3D(Annotation3D pAnnotation3D, PDFDictionary pDict)
            : this(pAnnotation3D)
        {
            _PDFDict = pDict;
            if (pDict != null)
            {
                // We need a document to do the translation below.  Unfortunately there are
                // def cases where we are trying to create an annotation 3D without first
                // having the new Annotation3d associated with a document and page.  This happens
                // in the Annotation3d obj wrapper.  Currently there is no way around this because
                // we need the lighting to create the Annotation3d.
                if(_annotation3D != null)
                { 
                    Document document = _annotation3D.Document;
                    if (document != null)
                    {
                        // The Subtype entry passes through the document's GetTypedObject before
                        // the cast. Any result that is not a PDFName becomes null through the as
                        // cast, and the switch is skipped.
                        PDFName lightingName = document.GetTypedObject(pDict["Subtype"]) as PDFName;
                        if (lightingName != null)
                        {
                            // There is no default case, so an unmatched name keeps the Artwork
                            // value set by the chained constructor.
                            switch (lightingName.Value)
                            {
                                case "Artwork":
                                    _lighting3DEnum = Lighting3DEnum.Artwork;
                                    break;

                                case "None":
                                    _lighting3DEnum = Lighting3DEnum.None;
                                    break;

                                case "Day":
                                    _lighting3DEnum = Lighting3DEnum.Day;
                                    break;

                                case "Night":
                                    _lighting3DEnum = Lighting3DEnum.Night;
                                    break;

                                case "Hard":
                                    _lighting3DEnum = Lighting3DEnum.Hard;
                                    break;

                                case "Primary":
                                    _lighting3DEnum = Lighting3DEnum.Primary;
                                    break;

                                case "Blue":
                                    _lighting3DEnum = Lighting3DEnum.Blue;
                                    break;

                                case "Red":
                                    _lighting3DEnum = Lighting3DEnum.Red;
                                    break;

                                case "Cube":
                                    _lighting3DEnum = Lighting3DEnum.Cube;
                                    break;

                                case "CAD":
                                    _lighting3DEnum = Lighting3DEnum.CAD;
                                    break;

                                case "White":
                                    _lighting3DEnum = Lighting3DEnum.White;
                                    break;

                                case "Headlamp":
                                    _lighting3DEnum = Lighting3DEnum.Headlamp;
                                    break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Setting this changes only the enum; any stored dictionary keeps its old Subtype until
        /// GetPDFDictionary rebuilds it.
        /// </summary>
        public Lighting3DEnum LightingType
        {
            get { return _lighting3DEnum; }
            set { _lighting3DEnum = value; }
        }

        #endregion


        #region Private Methods
        /// <summary>
        /// The clone is bound to pAnnotation3D and gets this instance's mode. If pAnnotation3D is
        /// the same object as this instance's annotation, the dictionary reference is shared.
        /// Otherwise a non-null dictionary is replaced by the result of PDFDictionary.Clone, and a
        /// null one stays null.
        /// </summary>
        internal Lighting3D Clone(Annotation3D pAnnotation3D)
        {
            Lighting3D clone = new Lighting3D(pAnnotation3D);
            clone._lighting3DEnum = _lighting3DEnum;

            if (_annotation3D == pAnnotation3D)
            {
                clone._PDFDict = _PDFDict;
            }
            else
            {
                if (_PDFDict != null)
                    clone._PDFDict = _PDFDict.Clone() as PDFDictionary;
            }

            return clone;
        }

        /// <summary>
        /// Gets the PDFDictionary that represents this lighting3dEnum
        /// </summary>
        internal PDFDictionary GetPDFDictionary()
        {
            // Clearing the field first means that a call with no annotation, or with an annotation
            // lacking a document, leaves _PDFDict null and returns null rather than an earlier
            // dictionary.
            _PDFDict = null;
            if (_annotation3D != null)
            {
                Document document = _annotation3D.Document;
                if (document == null)
                    return null;

                // A fresh dictionary is made on every successful call, holding only the Subtype
                // entry. Any other entries of a dictionary passed to the constructor are not
                // carried into it.
                _PDFDict = new PDFDictionary();

                switch (_lighting3DEnum)
                {
                    // We need a document to do the translation below.  Unfortunately there are
                    // def cases where we are trying to create an annotation 3D without first
                    // having the new Annotation3d associated with a document and page.  This happens
                    // in the Annotation3d obj wrapper.  Currently there is no way around this because
                    // we need the lighting to create the Annotation3d.

                    case Lighting3DEnum.Artwork:
                        // Each case writes the name spelled like its enum member, so
                        // Lighting3DEnum.CAD gives Subtype CAD. Every case passes false as the
                        // second PDFName argument.
                        _PDFDict["Subtype"] = new PDFName("Artwork", false);
                        break;
                    case Lighting3DEnum.None:
                        _PDFDict["Subtype"] = new PDFName("None", false);
                        break;
                    case Lighting3DEnum.White:
                        _PDFDict["Subtype"] = new PDFName("White", false);
                        break;
                    case Lighting3DEnum.Day:
                        _PDFDict["Subtype"] = new PDFName("Day", false);
                        break;
                    case Lighting3DEnum.Night:
                        _PDFDict["Subtype"] = new PDFName("Night", false);
                        break;
                    case Lighting3DEnum.Hard:
                        _PDFDict["Subtype"] = new PDFName("Hard", false);
                        break;
                    case Lighting3DEnum.Primary:
                        _PDFDict["Subtype"] = new PDFName("Primary", false);
                        break;
                    case Lighting3DEnum.Blue:
                        _PDFDict["Subtype"] = new PDFName("Blue", false);
                        break;
                    case Lighting3DEnum.Red:
                        _PDFDict["Subtype"] = new PDFName("Red", false);
                        break;
                    case Lighting3DEnum.Cube:
                        _PDFDict["Subtype"] = new PDFName("Cube", false);
                        break;
                    case Lighting3DEnum.CAD:
                        _PDFDict["Subtype"] = new PDFName("CAD", false);
                        break;
                    case Lighting3DEnum.Headlamp:
                        _PDFDict["Subtype"] = new PDFName("Headlamp", false);
                        break;
                }
            }

            return _PDFDict;
        }
        #endregion


		#region Data Members

        /// <summary>
        /// This is the owning annotation, and its Document gates both reading the Subtype and
        /// building a dictionary.
        /// </summary>
        private Annotation3D    _annotation3D   = null;
        /// <summary>
        /// Holds the dictionary passed in, shared or cloned by Clone, or last built, and each
        /// GetPDFDictionary call overwrites it.
        /// </summary>
        private PDFDictionary   _PDFDict        = null;
        private Lighting3DEnum  _lighting3DEnum = Lighting3DEnum.Artwork;

		#endregion
    }
}
