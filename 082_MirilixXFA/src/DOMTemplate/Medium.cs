/*
 * Describes a print medium: stock name, long and short sheet dimensions, orientation, paper trays
 * and an optional imaging bounding box. AvailableMediumArea decides from the bounding box whether
 * the whole sheet or only part of it is usable. MediumCoords parses that box into four floats, but
 * only in the partial case. The Long and Short getters share a size check, and the IMedium region
 * forwards every interface member to the public getter, so the interface calls throw in the same
 * cases.
 */
namespace Mirilix.XFA.DOMTemplate
{
	using System;
	using Mirilix.XFA.Common;
	using Mirilix.XFA.DOMAbstractFactory;
	using Mirilix.XFA.Interfaces;

	using System.Linq;

    [DOMXFAName("medium")]
    internal class Medium : TemplateElement, IMedium
    {
        [XFAXMLProperty("imagingBBox")]
        private CData imagingBBox;

        /// <summary>
        /// Both dimensions default to 0, so with nothing set Long equals Short.
        /// </summary>
        [XFAXMLProperty("long")]
        private Measurement _long = 0;

        [XFAXMLProperty("orientation")]
        private Orientation orientation;
        
        [XFAXMLProperty("short")]
        private Measurement _short = 0;

        /// <summary>
        /// Defaults to the stock name "letter"; the trays and orientation start unset.
        /// </summary>
        [XFAXMLProperty("stock")]
        private CData stock = (CData)"letter";

        [XFAXMLProperty("trayIn")]
        private TrayIn trayin;

        [XFAXMLProperty("trayOut")]
        private TrayOut trayOut;
        
        public Medium(TemplateElement parent)
            : base(parent)
        {
        }

        public Medium()
            : this(null)
        {
        }

        public CData ImagingBBox
        {
            get { return this.imagingBBox; }
        }

        /// <summary>
        /// Requires long to be at least short. Equal sizes (a square sheet) are accepted; swapped
        /// sizes throw InvalidOperationException.
        /// </summary>
        public Measurement Long
        {
            get
            {
                if (!(this._short <= this._long))
                    throw new InvalidOperationException();

                return this._long;
            }
        }

        public Orientation Orientation
        {
            get { return this.orientation; }
        }

        /// <summary>
        /// The same check as Long, so callers must be ready for it to throw.
        /// </summary>
        public Measurement Short
        {
            get
            {
                if (!(this._short <= this._long))
                    throw new InvalidOperationException();

                return this._short;
            }
        }

        public CData Stock
        {
            get { return this.stock; }
        }

        public TrayIn TrayIn
        {
            get { return this.trayin; }
        }

        public TrayOut TrayOut
        {
            get { return this.trayOut; }
        }

        /// <summary>
        /// Returns null whenever AvailableMediumArea is Full, which includes a null box, so the
        /// ToString call below only runs on a non-null box.
        /// </summary>
        public Tuple<float, float, float, float> MediumCoords
        {
            get
            {
                if (this.AvailableMediumArea != AvailableMediumArea.Partial)
                    return null;

                // Splits on commas and parses each part with XFAUtil.NFI. float.Parse allows
                // surrounding white space, so "0, 0, 8.5, 11" gives (0, 0, 8.5, 11). A part that
                // is not a number throws FormatException when ToList runs, before the count is
                // checked.
                var split = this.imagingBBox.ToString().Split(',');

                var values = split.Select(s => float.Parse(s, XFAUtil.NFI)).ToList();

                // Exactly four parts are required: "0,0,8" has three and throws ArgumentException.
                if (values.Count != 4)
                    throw new ArgumentException("Invalid Medium ImagingBox");

                return new Tuple<float, float, float, float>(values[0], values[1], values[2], values[3]);
            }
        }

        public AvailableMediumArea AvailableMediumArea 
        {
            get 
            {
                // Any non-null box other than the literal "none" counts as Partial, so an empty or
                // malformed box is still Partial and MediumCoords then fails when parsing it.
                if (this.ImagingBBox != null && this.ImagingBBox.ToString() != "none")
                    return AvailableMediumArea.Partial;

                return AvailableMediumArea.Full;
            }
        }

        #region IMedium

        AvailableMediumArea IMedium.AvailableMediumArea
        {
            get { return this.AvailableMediumArea; }
        }

        string IMedium.ImagingBBox
        {
            get { return this.ImagingBBox; }
        }

        Measurement IMedium.Long
        {
            get { return this.Long; }
        }

        Tuple<float, float, float, float> IMedium.MediumCoords
        {
            get { return this.MediumCoords; }
        }

        Orientation IMedium.Orientation
        {
            get { return this.Orientation; }
        }

        Measurement IMedium.Short
        {
            get { return this.Short; }
        }

        string IMedium.Stock
        {
            get { return this.Stock; }
        }

        TrayIn IMedium.TrayIn
        {
            get { return this.TrayIn; }
        }

        TrayOut IMedium.TrayOut
        {
            get { return this.TrayOut; }
        }

        #endregion IMedium
    }
}
