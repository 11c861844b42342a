/*
 * Maps a 3D lighting choice between an enum value and the Subtype name of a PDF lighting
 * dictionary, in both directions. The internal constructor reads the Subtype from an existing
 * dictionary, BuildNew writes a fresh dictionary from the current enum value, and Clone copies the
 * setting to another annotation. Reading and BuildNew need the annotation and its Document to
 * touch PDF data; without them the object only holds the enum value.
 */
using System;

using DradeZa.Annotations;
using DradeZa.PDFTypes;


namespace DradeZa.PDFGraphics3D
{

    public class Lighting3D
    {
        #region Constants

        private const string KEY_TYPE = "Type";
        private const string KEY_SUBTYPE = "Subtype";

        //values
        private const string VALUE_SUBTYPE_ARTWORK = "Artwork";
        private const string VALUE_SUBTYPE_NONE = "None";
        private const string VALUE_SUBTYPE_WHITE = "White";
        private const string VALUE_SUBTYPE_DAY = "Day";
        private const string VALUE_SUBTYPE_NIGHT = "Night";
        private const string VALUE_SUBTYPE_HARD = "Hard";
        private const string VALUE_SUBTYPE_PRIMARY = "Primary";
        private const string VALUE_SUBTYPE_BLUE = "Blue";
        private const string VALUE_SUBTYPE_RED = "Red";
        private const string VALUE_SUBTYPE_CUBE = "Cube";
        private const string VALUE_SUBTYPE_CAD = "CAD";
        private const string VALUE_SUBTYPE_HEADLAMP = "Headlamp";

        #endregion

        #region Property Variables

        /// <summary>
        /// Owning annotation; its Document resolves dictionary entries when reading, and BuildNew
        /// returns null without it.
        /// </summary>
        private Annotation3D m_oAnnotation3D;
        /// <summary>
        /// Dictionary last read or built; BuildNew replaces it and Clone either shares or copies
        /// it.
        /// </summary>
        private PDFDictionary m_oDict;
        #endregion
        #region Property Methods

        /// <summary>
        /// Values from Artwork to Headlamp each match one Subtype name above; RedBlue, RedWhite and
        /// Tungsten have no name, so the dictionary-reading constructor never produces them and
        /// BuildNew writes no Subtype entry for them.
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
            Headlamp,
            RedBlue,
            RedWhite,
            Tungsten
        }
        private Lighting3DEnum m_eLighting;
        public Lighting3DEnum LightingType { get { return m_eLighting; } set { m_eLighting = value; } }


        #endregion

        #region Contructors

        public Lighting3D(Annotation3D pAnnotation3D)
        {
            m_oAnnotation3D = pAnnotation3D;
            // Artwork is the default when no mode is given and when a read dictionary has no
            // recognised Subtype.
            m_eLighting = Lighting3DEnum.Artwork;
        }

        public Lighting3D(Annotation3D pAnnotation3D, Lighting3DEnum pMode)
        {
            m_oAnnotation3D = pAnnotation3D;
            m_eLighting = pMode;
        }

        internal Lighting3D(Annotation3D pAnnotation3D, PDFDictionary pDict) : this(pAnnotation3D)
        {
            // The dictionary is kept even when the early returns below skip reading it.
            m_oDict = pDict;

            if ((pDict == null) || (m_oAnnotation3D == null)) { return; }

            Document oDoc = m_oAnnotation3D.Document;
            if (oDoc == null) { return; }

            // An entry that resolves to anything other than a PDFName yields null through the as
            // cast, and any unlisted name falls through the switch, so both keep the Artwork
            // default.
            PDFName oSubtype = oDoc.GetXRefItem(pDict[KEY_SUBTYPE]) as PDFName;
            if (oSubtype != null)
            {
                switch (oSubtype.Value)
                {
                    case VALUE_SUBTYPE_ARTWORK: { m_eLighting = Lighting3DEnum.Artwork; } break;
                    case VALUE_SUBTYPE_NONE: { m_eLighting = Lighting3DEnum.None; } break;
                    case VALUE_SUBTYPE_WHITE: { m_eLighting = Lighting3DEnum.White; } break;
                    case VALUE_SUBTYPE_DAY: { m_eLighting = Lighting3DEnum.Day; } break;
                    case VALUE_SUBTYPE_NIGHT: { m_eLighting = Lighting3DEnum.Night; } break;
                    case VALUE_SUBTYPE_HARD: { m_eLighting = Lighting3DEnum.Hard; } break;
                    case VALUE_SUBTYPE_PRIMARY: { m_eLighting = Lighting3DEnum.Primary; } break;
                    case VALUE_SUBTYPE_BLUE: { m_eLighting = Lighting3DEnum.Blue; } break;
                    case VALUE_SUBTYPE_RED: { m_eLighting = Lighting3DEnum.Red; } break;
                    case VALUE_SUBTYPE_CUBE: { m_eLighting = Lighting3DEnum.Cube; } break;
                    case VALUE_SUBTYPE_CAD: { m_eLighting = Lighting3DEnum.CAD; } break;
                    case VALUE_SUBTYPE_HEADLAMP: { m_eLighting = Lighting3DEnum.Headlamp; } break;
                }
            }
        }

        /// <summary>
        /// Copies the lighting mode to a new object for pAnnotation3D. For the same annotation the
        /// dictionary object is shared by reference, so changes to one are seen through the other;
        /// for a different annotation the dictionary is cloned when present.
        /// </summary>
        internal Lighting3D Clone(Annotation3D pAnnotation3D)
        {
            Lighting3D oL3D = new Lighting3D(pAnnotation3D);
            oL3D.m_eLighting = this.m_eLighting;
            //if flag is set, don't copy dictionary
            if (m_oAnnotation3D == pAnnotation3D) { oL3D.m_oDict = this.m_oDict; }
            //otherwise clone dictionary
            else if (m_oDict != null) { oL3D.m_oDict = this.m_oDict.Clone() as PDFDictionary; }
            return oL3D;
        }

        internal PDFDictionary BuildNew()
        {
            // Clearing first means an early exit leaves no stale dictionary behind: with no
            // annotation the result is null, and with no Document it is null as well.
            m_oDict = null;
            if (m_oAnnotation3D != null)
            {
                if (m_oAnnotation3D.Document == null) { return null; }

                // Only the Subtype entry is written; e.g. Day gives a dictionary whose Subtype is
                // the name Day.
                m_oDict = new PDFDictionary();
                switch (m_eLighting)
                {
                    case Lighting3DEnum.Artwork: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_ARTWORK, false); } break;
                    case Lighting3DEnum.None: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_NONE, false); } break;
                    case Lighting3DEnum.White: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_WHITE, false); } break;
                    case Lighting3DEnum.Day: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_DAY, false); } break;
                    case Lighting3DEnum.Night: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_NIGHT, false); } break;
                    case Lighting3DEnum.Hard: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_HARD, false); } break;
                    case Lighting3DEnum.Primary: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_PRIMARY, false); } break;
                    case Lighting3DEnum.Blue: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_BLUE, false); } break;
                    case Lighting3DEnum.Red: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_RED, false); } break;
                    case Lighting3DEnum.Cube: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_CUBE, false); } break;
                    case Lighting3DEnum.CAD: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_CAD, false); } break;
                    case Lighting3DEnum.Headlamp: { m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_HEADLAMP, false); } break;
                }
            }

            return m_oDict;
        }

        #endregion
    }
}
