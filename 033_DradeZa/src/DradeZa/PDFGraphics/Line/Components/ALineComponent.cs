using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Mirilix.Properties;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line.Components
{
    // Per PDF Spec, the line style components cannot contain CTMs themselves (e.g., the Text component).  If they
    // contain them, there's unknown behavior.  
    public abstract class ALineComponent : ICloneable
    {
        protected const string KEY_WIDTH = "Width";

        // Returns the identifier for the component.  This is used for XML serialization
        public abstract string Key { get; }

        // Returns the user-friendly name of the component
        public string Name
        {
            get { return GetComponentDescription(Type); }
        }

        // Returns the user-friendly description of a component type.
        public static string GetComponentDescription(LineStyleCustomComponentEnu pType)
        {
            switch (pType)
            {
                case LineStyleCustomComponentEnu.Dash:
                    return Resources.StrLineCompDash;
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

        // Returns the concrete type of the item.
        public abstract LineStyleCustomComponentEnu Type { get; }
        
        // Returns the width of the component
        public abstract float Width { get; }

        // Gets the min Y value of the element for autocad-styling lines
        public virtual float MinY { get { return 0f; } }

        // Gets the max Y value of the element for autocad-styling lines
        public virtual float MaxY { get { return 0f; } }


        /// <summary>
        /// For a number, 0 is a dot, a positive value is a dash of that length, and a negative
        /// value is a space of its absolute length, so -2 gives a 2-unit space. For an array, a
        /// leading string means text; anything else means a vector.
        /// </summary>
        internal static ALineComponent Create(PDFObject pDash)
        {
            PDFNumber dashNumber = pDash as PDFNumber;
            if (dashNumber != null)
            {
                float dashLength = dashNumber.ValueFloat;
                // Compared with a tolerance, so values very close to zero are also read as a dot.
                if (PDFUtil.CompareFloat(dashLength, 0f))
                    return new DotComponent();
                if (dashLength > 0f)
                    return new DashComponent(dashLength);
                return new SpaceComponent(-dashLength);
            }
            PDFArray arr = pDash as PDFArray;
            // An empty array or an unknown object kind gives null, and callers must handle it.
            if (arr != null && arr.Length > 0)
            {
                PDFString text = arr[0] as PDFString;
                if (text != null)
                    return new TextComponent(arr);
                return new VectorComponent(arr);
            }
            return null;
        }

        internal static ALineComponent Create(XmlNode pNode, string pKey)
        {
            switch (pKey)
            {
                case "Dash":
                    return new DashComponent(pNode);
                case "Dot":
                    return new DotComponent();
                case "Space":
                    return new SpaceComponent(pNode);
                case "Text":
                    return new TextComponent(pNode);
                case "Vector":
                    return new VectorComponent(pNode);
            }

            return null;
        }

        /// <summary>
        /// Default components: a dash of 3, a space of 3, and text "TEXT". An unknown type falls
        /// back to a dash of 3.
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


        // Initialize the component for a new drawing
        public virtual void Init(FormObject pFormObject)
        {
        }

        // Flush the buffers (where appropriate, i.e., the dash and space components) and draw the item
        public virtual void Flush(Page pPage, FormObject pFormObject, PDFContentBuilder pPCB, Color pColor, bool pClosed, float pScale)
        {
        }


        // For drawing a preview in the UI.  Specifies the context to draw the preview too, a new Pen (with current color and line width) to draw
        // the line with (only for the dash and space elements), plus the start and end points to draw the preview line between.
        internal abstract void DrawPreview(System.Drawing.Graphics pGraphics, Pen pPen, PointF pStartPoint, PointF pEndPoint, float pScale);

        // Evauate if the line can contain a fill color.  For example, the dot line component cannot match the color of the line
        // and cannot draw anything offset, so it always draws in the stroking color area only
        internal virtual bool RequiresFillColor { get { return false; } }

        // Tries to write the line style component to the stream.  The last segment is in the PDF user space, plus it specifies the bezier curves as
        // they'll be output to the PDF Stream directly.  The return value indicates "tag closed" functionality.  In the case that the component
        // completely drew the path, it returns true, in which case the LineWriter just bails wholesale.  Otherwise, it returns false, in which 
        // case the encoder handles the segments after.  We only pay attention to it in the last segment as otherwise it's pointless.
        // Returns the last point (so it knows where to start at next) plus the new angle
        internal abstract bool TryWrite(
            PDFContentBuilder pPCB, 
            PointF pStartPoint,
            List<LineRunLengthItem> pSegments, 
            float pAngle, 
            bool pIsFirst,
            bool pIsLast, 
            bool pClosed,
            float pScale,
            out PointF pNewLastPoint
        );

        internal abstract PDFObject Encode();

        internal abstract void Save(XmlTextWriter pXmlTextWriter);


        public object Clone()
        {
            return CloneData();
        }

        // Abstract clone method
        protected abstract ALineComponent CloneData();
    }
}
