using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## VertexColors  class represents the color of vertices for a PRC object.
    ///     </para>
    /// </summary>
    public class PRCVertexColors
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCVertexColors" /> class.
        /// </summary>
        public PRCVertexColors()
        {
            IsRGBA = false;
            IsOptimized = false;
            ColorData = null;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="PRCVertexColors" /> class.
        /// </summary>
        /// <param name="pColors">The colors data.</param>
        public PRCVertexColors(BBColor4[] pColors)
        {
            IsRGBA = false;
            IsOptimized = false;
            ColorData = pColors;
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is RGBA.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is RGBA; otherwise, <c>false</c>.
        /// </value>
        public bool IsRGBA { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is optimized.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is optimized; otherwise, <c>false</c>.
        /// </value>
        public bool IsOptimized { get; private set; }


        /// <summary>
        ///     Gets the color data.
        /// </summary>
        /// <value>
        ///     The color data.
        /// </value>
        public BBColor4[] ColorData { get; private set; }


        /// <summary>
        ///     Read the Vertex Colors from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <param name="pPointCount">The Count</param>
        /// <returns> A new Vertex Colors</returns>
        internal static PRCVertexColors Read(PRCReader prcReader, uint pPointCount)
        {
            prcReader.Indent("VertexColors");

            PRCVertexColors vertexColors = new PRCVertexColors();

            int i;

            vertexColors.IsRGBA = prcReader.ReadBoolean("IsRGBA");
            vertexColors.IsOptimized = prcReader.ReadBoolean("IsOptimized");

            if (!vertexColors.IsOptimized) //not optimized colors
            {
                vertexColors.ColorData = new BBColor4[pPointCount];
                for (i = 0; i < pPointCount; i++)
                {
                    if (i > 0 && prcReader.ReadBoolean("sameAsPrevious"))
                    {
                        vertexColors.ColorData[i] = vertexColors.ColorData[i - 1];
                        continue;
                    }

                    vertexColors.ColorData[i].Red = (float) prcReader.ReadCharacter("Color[" + i + "].Red") / 255f;
                    vertexColors.ColorData[i].Green = (float) prcReader.ReadCharacter("Color[" + i + "].Green") / 255f;
                    vertexColors.ColorData[i].Blue = (float) prcReader.ReadCharacter("Color[" + i + "].Blue") / 255f;

                    // last color have the alpha included
                    if (vertexColors.IsRGBA)
                        vertexColors.ColorData[i].Alpha = (float) prcReader.ReadCharacter("Color[" + i + "].Alpha") /
                                                          255f;
                    else
                        vertexColors.ColorData[i].Alpha = 1.0f;
                }
            }

            prcReader.Dedent("VertexColors");

            return vertexColors;
        }

        /// <summary>
        ///     Write the Vertex Color to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(IsRGBA);
            pWriter.WriteBoolean(IsOptimized);
            if (!IsOptimized && ColorData != null && ColorData.Length > 0)
            {
                pWriter.WriteByte((byte) (ColorData[0].Red * 255));
                pWriter.WriteByte((byte) (ColorData[0].Green * 255));
                pWriter.WriteByte((byte) (ColorData[0].Blue * 255));
                if (IsRGBA)
                    pWriter.WriteByte((byte) (ColorData[0].Alpha * 255));
                for (int i = 1; i < ColorData.Length; i++)
                {
                    if (ColorData[i] == ColorData[i - 1])
                    {
                        // Same PRCColor as previous index
                        pWriter.WriteBoolean(true);
                        continue;
                    }

                    pWriter.WriteBoolean(false);
                    pWriter.WriteByte((byte) (ColorData[i].Red * 255));
                    pWriter.WriteByte((byte) (ColorData[i].Green * 255));
                    pWriter.WriteByte((byte) (ColorData[i].Blue * 255));
                    if (IsRGBA)
                        pWriter.WriteByte((byte) (ColorData[i].Alpha * 255));
                }
            }
        }
    }
}
