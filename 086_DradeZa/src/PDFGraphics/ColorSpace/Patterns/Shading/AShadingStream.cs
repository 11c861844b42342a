using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Base of the mesh shadings (types 4 to 7, ISO 32000-1, 8.7.4.5.5 to 8.7.4.5.8): the vertex data is packed in
    /// the stream with BitsPerCoordinate, BitsPerComponent and BitsPerFlag bits each and mapped through Decode.
    /// The stream is parsed on first fill; the triangles are painted by a TriangleRenderer.
    /// </summary>
    internal abstract class AShadingStream : AShading
    {
        /// <summary>
        /// The largest side, in pixels, of the image a mesh is painted into.
        /// </summary>
        public const int MAX_IMAGE_LENGTH = 1024;

        protected const string KEY_BITSPERCOORDINATE = "BitsPerCoordinate";
        protected const string KEY_BITSPERCOMPONENT = "BitsPerComponent";
        protected const string KEY_BITSPERFLAG = "BitsPerFlag";
        protected const string KEY_DECODE = "Decode";
        protected const string KEY_VERTICESPERROW = "VerticesPerRow";

        protected int m_iBitsPerCoordinate;
        protected int m_iBitsPerComponent;
        protected int m_iBitsPerFlag;
        protected DecodeDomain m_oXDomain;
        protected DecodeDomain m_oYDomain;
        /// <summary>
        /// One domain per colour value read for a vertex: one (the parametric t) when there is a Function,
        /// else one per colour-space component.
        /// </summary>
        protected DecodeDomain[] m_oComponentDomains;
        protected AFunction m_oFunction;
        protected AFunction[] m_oFunctions;

        /// <summary>
        /// Number of complete vertices or patches read from the stream.
        /// </summary>
        protected int m_iValidRecords;
        /// <summary>
        /// True when the stream ended inside a vertex or patch (that record is dropped).
        /// </summary>
        protected bool m_bTruncated;

        private BitStreamReader m_oLastReader;
        private bool m_bStreamParsed;
        private readonly object m_oParseLock = new object();

        protected AShadingStream(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
            : base(pPtrResolver, pResourceResolver, pDict, pStream)
        {
        }

        protected override void Parse()
        {
            base.Parse();

            m_iBitsPerCoordinate = ReadInt(KEY_BITSPERCOORDINATE, 8);
            m_iBitsPerComponent = ReadInt(KEY_BITSPERCOMPONENT, 8);
            m_iBitsPerFlag = ReadInt(KEY_BITSPERFLAG, 8);

            PDFObject functionObj = Resolve(m_oDict[KEY_FUNCTION]);
            m_oFunction = null;
            m_oFunctions = null;
            if (functionObj is PDFArray)
            {
                var functionArray = functionObj as PDFArray;
                m_oFunctions = new AFunction[functionArray.Length];
                for (int i = 0; i < functionArray.Length; ++i)
                    m_oFunctions[i] = AFunction.FromPDFObject(m_oPtrResolver, functionArray[i]);
            }
            else if (functionObj != null)
            {
                m_oFunction = AFunction.FromPDFObject(m_oPtrResolver, functionObj);
            }

            int componentCount = (m_oFunction != null || m_oFunctions != null) ? 1 : (m_oColorSpace != null ? m_oColorSpace.ComponentCount : 1);
            var decode = Resolve(m_oDict[KEY_DECODE]) as PDFArray;
            m_oXDomain = DecodeAt(decode, 0);
            m_oYDomain = DecodeAt(decode, 1);
            m_oComponentDomains = new DecodeDomain[componentCount];
            for (int i = 0; i < componentCount; i++)
                m_oComponentDomains[i] = DecodeAt(decode, 2 + i);
        }

        private int ReadInt(string pKey, int pDefault)
        {
            var number = Resolve(m_oDict[pKey]) as PDFNumber;
            return number != null ? number.ValueInt : pDefault;
        }

        private DecodeDomain DecodeAt(PDFArray pDecode, int pPair)
        {
            if (pDecode == null || pDecode.Length < 2 * pPair + 2)
                return new DecodeDomain(0f, 1f);
            return new DecodeDomain(((PDFNumber)Resolve(pDecode[2 * pPair])).ValueFloat, ((PDFNumber)Resolve(pDecode[2 * pPair + 1])).ValueFloat);
        }

        /// <summary>
        /// Reads the vertices or patches of the stream.
        /// </summary>
        protected abstract void ParseStream();

        private static uint MaxValue(int pBits)
        {
            return pBits >= 32 ? uint.MaxValue : (uint)((1UL << pBits) - 1);
        }

        /// <summary>
        /// Reads the edge flag that starts a vertex (type 4) or a patch (types 6 and 7); each starts on a byte boundary.
        /// </summary>
        protected byte ReadEdgeFlag(BitStreamReader pReader)
        {
            m_oLastReader = pReader;
            pReader.Align();
            return (byte)pReader.ReadBits(m_iBitsPerFlag);
        }

        /// <summary>
        /// Reads one x, y pair, mapped through the first two Decode ranges.
        /// </summary>
        protected BBVector2 ReadCoordinate(BitStreamReader pReader)
        {
            m_oLastReader = pReader;
            uint max = MaxValue(m_iBitsPerCoordinate);
            float x = m_oXDomain.Interpolate(pReader.ReadBits(m_iBitsPerCoordinate), max);
            float y = m_oYDomain.Interpolate(pReader.ReadBits(m_iBitsPerCoordinate), max);
            return new BBVector2(x, y);
        }

        /// <summary>
        /// Reads colour value pIndex of a vertex, mapped through its Decode range.
        /// </summary>
        protected float ReadComponent(BitStreamReader pReader, int pIndex)
        {
            m_oLastReader = pReader;
            return m_oComponentDomains[pIndex].Interpolate(pReader.ReadBits(m_iBitsPerComponent), MaxValue(m_iBitsPerComponent));
        }

        /// <summary>
        /// A vertex or patch was read whole: the next one starts on a byte boundary.
        /// </summary>
        protected void OnValidStream()
        {
            m_iValidRecords++;
            if (m_oLastReader != null)
                m_oLastReader.Align();
        }

        /// <summary>
        /// The stream ended inside a vertex or patch.
        /// </summary>
        protected void OnEndOfStream()
        {
            m_bTruncated = true;
        }

        /// <summary>
        /// The colour of a vertex's colour values: through the Function(s) when there are any, then the colour space.
        /// </summary>
        protected BBColor Calculate(float[] pComponents)
        {
            float[] values;
            if (m_oFunction != null)
            {
                values = m_oFunction.Calculate(new float[] { pComponents[0] });
            }
            else if (m_oFunctions != null)
            {
                values = new float[m_oFunctions.Length];
                for (int i = 0; i < m_oFunctions.Length; ++i)
                    values[i] = m_oFunctions[i].Calculate(new float[] { pComponents[0] })[0];
            }
            else
            {
                values = pComponents;
            }
            return m_oColorSpace.ParseColor(values);
        }

        /// <summary>
        /// Parses the stream on first use, and sizes the image the mesh is painted into: pScaler device pixels
        /// per unit of pBounds, at most MAX_IMAGE_LENGTH pixels a side. False when there is nothing to paint.
        /// </summary>
        protected bool InitFill(APDFGraphics g, ref BBRectangleF pBounds, out int pScaledWidth, out int pScaledHeight, out float pScaler)
        {
            pScaledWidth = 0;
            pScaledHeight = 0;
            pScaler = 0f;

            lock (m_oParseLock)
            {
                if (!m_bStreamParsed)
                {
                    m_bStreamParsed = true;
                    if (m_oStream != null)
                        ParseStream();
                }
            }

            if (m_oColorSpace == null || m_iValidRecords == 0 || pBounds.Width <= 0 || pBounds.Height <= 0)
                return false;

            var pts = new BBPointF[3]
            {
                new BBPointF(pBounds.X, pBounds.Y),
                new BBPointF(pBounds.X + pBounds.Width, pBounds.Y),
                new BBPointF(pBounds.X, pBounds.Y + pBounds.Height)
            };
            GraphicUtil.TransformPoints(g.TransformElements, pts);
            float scaleX = GraphicUtil.LineLength(pts[0], pts[1]) / pBounds.Width;
            float scaleY = GraphicUtil.LineLength(pts[0], pts[2]) / pBounds.Height;
            pScaler = Math.Max(scaleX, scaleY);
            pScaler = Math.Min(pScaler, MAX_IMAGE_LENGTH / Math.Max(pBounds.Width, pBounds.Height));
            if (pScaler <= 0f || float.IsNaN(pScaler) || float.IsInfinity(pScaler))
                return false;

            pScaledWidth = Math.Min(MAX_IMAGE_LENGTH, Math.Max(1, (int)Math.Ceiling(pBounds.Width * pScaler)));
            pScaledHeight = Math.Min(MAX_IMAGE_LENGTH, Math.Max(1, (int)Math.Ceiling(pBounds.Height * pScaler)));
            return true;
        }

        /// <summary>
        /// Mesh shadings have no start and end colours.
        /// </summary>
        internal override List<BBColor> GetColors()
        {
            return new List<BBColor>();
        }

        internal override void SetColors(IDocumentEditor pEditor, BBColor pColorStart, BBColor pColorEnd)
        {
        }
    }
}
