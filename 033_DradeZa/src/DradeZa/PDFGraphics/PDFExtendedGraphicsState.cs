using System;
using System.Collections.Generic;
using Mirilix.Utilities.Redline;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Defines a collection of graphics state parameters resources.
    /// </summary>
    public class PDFExtendedGraphicsState
    {
        #region Private fields

        /// <summary>
        /// Stays null until AddToResources runs, so a state built from an existing dictionary has
        /// no resource name.
        /// </summary>
        private PDFName resourceName;
        private PDFDictionary dictionary;

        #endregion

        #region Constructor

        /// <summary>
        /// A new state starts with only the Type entry; keys left out fall back to the defaults the
        /// getters return.
        /// </summary>
        internal PDFExtendedGraphicsState()
        {
            resourceName = null;
            dictionary = new PDFDictionary();
            dictionary["Type"] = new PDFName("ExtGState");
        }

        /// <summary>
        /// Wraps an existing dictionary by reference, so setters write straight into it.
        /// </summary>
        internal PDFExtendedGraphicsState(PDFDictionary pDict)
        {
            dictionary = pDict;
        }

        /// <summary>
        /// Asks the owner for a unique name with the "gs" prefix, registers the dictionary under it
        /// and keeps that name for later operators.
        /// </summary>
        internal PDFName AddToResources(DocObject pDocObject)
        {
            var name = pDocObject.GenerateUniqueResourceName(DocObject.Subtype.ExternalGraphicsState, "gs");
            pDocObject.ᐁ(DocObject.Subtype.ExternalGraphicsState, name, dictionary);
            resourceName = new PDFName(name);
            return resourceName;
        }

        #endregion  

        #region Internal Interface

        internal PDFName ResourceName
        {
            get
            {
                return resourceName;
            }
        }

        internal PDFDictionary Dictionary
        {
            get
            {
                return dictionary;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the alpha constant, shape or opacity, for stroke operations in the transparency model (LW 5.1)
        /// </summary>
        public float AlphaStroke
        {
            get
            {
                PDFNumber number;
                // A missing or non-numeric CA entry reads as fully opaque, 1.0.
                number = dictionary["CA"] as PDFNumber;
                if (number != null)
                {
                    return number.ValueFloat;
                }
                return 1.0f;
            }
            set
            {
                dictionary["CA"] = new PDFNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the alpha constant, shape or opacity, for fill operations in the transparency model (LW 5.1)
        /// </summary>
        public float AlphaFill
        {
            get
            {
                PDFNumber number;
                // Lowercase "ca" is the fill key and uppercase "CA" the stroke key, so the case
                // must be kept.
                number = dictionary["ca"] as PDFNumber;
                if (number != null)
                {
                    return number.ValueFloat;
                }
                return 1.0f;
            }
            set
            {
                dictionary["ca"] = new PDFNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the BlendMode for stroke operations in both transparency and non-transparency modes. (LW 5.1)
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get
            {
                PDFName name;
                // The stored name is matched case-sensitively against the enum member names, and a
                // missing entry reads as Normal.
                name = dictionary["BM"] as PDFName;
                if (name != null)
                {
                    return (BlendModeEnum)(Enum.Parse(typeof(BlendModeEnum), name.Value));
                }
                return BlendModeEnum.Normal;
            }
            set
            {
                // Writes the enum member name as the name value, so the names must match the
                // format's blend mode names exactly.
                dictionary["BM"] = new PDFName(Enum.GetName(typeof(BlendModeEnum), value));
            }
        }

        #endregion
    }
}
