/*
 * Defines the common contract for the pieces of a custom line style (dash, dot, space, text and
 * vector). It also holds the factories that rebuild a piece from a PDF object, from an XML element
 * plus key, or from a component type. Each piece can encode itself to a PDF object or XML
 * attributes, draw a preview, and write path segments into a PDFContentBuilder through TryWrite.
 * Init and Flush are per-path hooks that do nothing here. The path to draw arrives as
 * LineRunLengthItem lists, where each item carries a measured length and the points that continue
 * the path from the previous item's last point.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics.Line.Components
{
    /// <summary>
    /// Holds one measured piece of a path: its length and the points that extend the path from the
    /// previous end point. DashComponent draws a one-point item as a straight line and a
    /// three-point item as a cubic curve whose last point is the end.
    /// </summary>
    internal class LineRunLengthItem
    {
        public LineRunLengthItem(float pLength, BBPointF[] pPoints)
        {
            Length = pLength;
            Points = pPoints;
        }

        public float Length { get; private set; }
        public BBPointF[] Points { get; private set; }
        /// <summary>
        /// Points must be non-empty; the last entry is the piece's end point in both the one-point
        /// and three-point forms.
        /// </summary>
        public BBPointF LastPoint
        {
            get
            {
                return Points[Points.Length - 1];
            }
        }
    }

    /// <summary>
    /// Base for line components
    /// </summary>
    public abstract class ALineComponent
    {
        #region Constants

        protected const string KEY_WIDTH = "Width";

        #endregion

        #region Abstract Methods

        public abstract string Key { get; }
        public abstract LineStyleCustomComponentEnu Type { get; }

        public abstract float Width { get; }

        internal abstract void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pStartPoint, BBPointF pEndPoint, float pScale);

        /// <summary>
        /// Writes this component over pSegments starting at pStartPoint and reports through
        /// pNewLastPoint where the path now ends, so the next component can start there. pIsFirst,
        /// pIsLast and pClosed let a component handle the join of a closed path.
        /// </summary>
        internal abstract bool TryWrite(PDFContentBuilder pPCB, BBPointF pStartPoint, List<LineRunLengthItem> pSegments,
                                        float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale,
                                        out BBPointF pNewLastPoint);

        internal abstract PDFObject Encode();

        internal abstract void Save(XmlWriter pXmlTextWriter);

        internal abstract ALineComponent Clone();

        #endregion

        #region Static Methods
        /// <summary>
        /// Dash has no case of its own, so it and any value not listed fall through to the dash
        /// description.
        /// </summary>
        public static string GetComponentDescription(LineStyleCustomComponentEnu pType)
        {
            switch (pType)
            {
                case LineStyleCustomComponentEnu.Dot:
                    return Resources.StrLineCompDot;
                case LineStyleCustomComponentEnu.Space:
                    return Resources.StrLineCompSpace;
                case LineStyleCustomComponentEnu.Text:
                    return Resources.StrLineCompText;
                case LineStyleCustomComponentEnu.Vector:
                    return Resources.StrLineCompVector;
            }

            return Resources.StrLineCompDash;
        }

        /// <summary>
        /// A number encodes dash, dot or space by its sign, matching DashComponent.Encode, which
        /// writes its width as a positive number. For example, 0 (within BBMath.IsZero) gives a
        /// dot, 4 gives a 4-wide dash and -2 gives a space of 2.
        /// </summary>
        internal static ALineComponent Parse(PDFObject pObj)
        {
            PDFNumber oNumber = pObj as PDFNumber;
            if (oNumber != null)
            {
                float fLength = oNumber.ValueFloat;
                if (BBMath.IsZero(fLength))
                {
                    return new DotComponent();
                }
                else if (fLength > 0)
                {
                    return new DashComponent(fLength);
                }
                else
                {
                    return new SpaceComponent(-fLength);
                }
            }

            // A non-empty array is a text component when its first entry is a string and a vector
            // component otherwise; an empty array, or any other object type, yields null.
            PDFArray oArray = pObj as PDFArray;
            if(oArray != null && oArray.Length > 0)
            {
                if(oArray[0] is PDFString)
                {
                    return new TextComponent(oArray);
                }
                else
                {
                    return new VectorComponent(oArray);
                }
            }

            return null;
        }

        /// <summary>
        /// pKey is a component key such as DashComponent.Key, and the element supplies that
        /// component's attributes; an unknown key yields null.
        /// </summary>
        internal static ALineComponent Parse(XElement pXel, string pKey)
        {
            switch(pKey)
            {
                case DashComponent.KEY_DASH:
                    return new DashComponent(pXel);
                case "Dot":
                    return new DotComponent();
                case "Space":
                    return new SpaceComponent(pXel);
                case "Text":
                    return new TextComponent(pXel);
                case "Vector":
                    return new VectorComponent(pXel);
            }

            return null;
        }

        /// <summary>
        /// Builds a component with default settings: dashes and spaces are 3 wide, text starts as
        /// "TEXT", and an unlisted type falls back to a 3-wide dash.
        /// </summary>
        internal static ALineComponent Create(LineStyleCustomComponentEnu pType)
        {
            switch (pType)
            {
                case LineStyleCustomComponentEnu.Dash:
                    return new DashComponent(3);
                case LineStyleCustomComponentEnu.Dot:
                    return new DotComponent();
                case LineStyleCustomComponentEnu.Space:
                    return new SpaceComponent(3);
                case LineStyleCustomComponentEnu.Text:
                    return new TextComponent("TEXT");
                case LineStyleCustomComponentEnu.Vector:
                    return new VectorComponent();
            }

            return new DashComponent(3);
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return GetComponentDescription(Type);
            }
        }

        /// <summary>
        /// Length, MinY and MaxY default to 0 for components that take no extent of their own.
        /// </summary>
        public virtual float Length
        {
            get
            {
                return 0;
            }
        }
        public virtual float MinY
        {
            get
            {
                return 0;
            }
        }
        public virtual float MaxY
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region Methods

        public virtual void Init(FormObject pFormObject)
        {

        }

        public virtual void Flush(int pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, BBColor pColor, bool pClosed, float pScale)
        {

        }

        #endregion

        #region Virtual Properties

        internal virtual bool RequiresFillColor
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsVerticallyCentered
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only components that carry text override this; here the getter returns an empty string
        /// and the setter discards the value.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return string.Empty;
            }
            set { }
        }

        #endregion

        #region Abstract Classes

        protected ALineComponent() { }
        #endregion
    }
}
