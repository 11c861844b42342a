/*
 * Reads and writes per-vertex colors for a PRC mesh, keeping each channel as a float in 0..1 while
 * the stream holds one value per channel scaled to 0..255. Read gets the vertex count from its
 * caller because the color count is never written. Write emits the two flags, then the first color
 * in full and, for each later color, a flag saying whether it repeats the previous one. An
 * optimized block carries no color data at all, so ColorData stays null after reading it.
 */
using System.Collections.Generic;

using Mirilix.PRC.Content.FileStructure;

using SlimDX;

namespace Mirilix.PRC.Content.Data
{
    public class PRCVertexColors
    {
        public bool IsRGBA { get; private set; }
        public bool IsOptimized { get; private set; }
        public Color4[] ColorData { get; private set; }

        public PRCVertexColors()
        {
            this.IsRGBA = false;
            this.IsOptimized = false;
            this.ColorData = null;
        }

        /// <summary>
        /// Wraps existing colors with both flags false, so Write emits them in full as RGB without
        /// alpha.
        /// </summary>
        public PRCVertexColors(Color4[] pColors)
        {
            this.IsRGBA = false;
            this.IsOptimized = false;
            this.ColorData = pColors;
        }

        internal static PRCVertexColors Read(PRCReader r, uint pVertexCount)
        {
            r.Indent("VertexColors");

            PRCVertexColors b = new PRCVertexColors();
            b.IsRGBA = r.ReadBoolean("IsRGBA");
            b.IsOptimized = r.ReadBoolean("IsOptimized");

            if (!b.IsOptimized)
            {
                List<Color4> colors = new List<Color4>();

                for (int i = 0; i < pVertexCount; ++i)
                {
                    // The first vertex has no sameAsPrevious flag, matching Write, which writes
                    // color 0 unconditionally; a later vertex reuses colors[i - 1] when its flag
                    // is true.
                    if (i > 0 && r.ReadBoolean("sameAsPrevious"))
                    {
                        colors.Add(colors[i - 1]);
                    }
                    else
                    {
                        Color4 color = new Color4();
                        // Each channel is divided by 255, so a stored 255 becomes 1.0 and 51
                        // becomes 0.2.
                        color.Red = (float)r.ReadCharacter("Color[" + i + "].Red") / 255.0f;
                        color.Green = (float)r.ReadCharacter("Color[" + i + "].Green") / 255.0f;
                        color.Blue = (float)r.ReadCharacter("Color[" + i + "].Blue") / 255.0f;

                        if (b.IsRGBA)
                        {
                            color.Alpha = (float)r.ReadCharacter("Color[" + i + "].Alpha") / 255.0f;
                        }
                        else
                        {
                            // RGB data carries no alpha, so the color is made fully opaque.
                            color.Alpha = 1f;
                        }

                        colors.Add(color);
                    }

                }

                b.ColorData = colors.ToArray();
            }

            r.Dedent("VertexColors");

            return b;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(this.IsRGBA);
            pWriter.WriteBoolean(this.IsOptimized);

            // Nothing beyond the two flags is written when the block is optimized or ColorData is
            // null or empty.
            if (!this.IsOptimized && this.ColorData != null && this.ColorData.Length > 0)
            {
                // Casting to byte truncates, so 0.5f * 255 = 127.5 is written as 127.
                pWriter.WriteByte((byte)(this.ColorData[0].Red * 255.0f));
                pWriter.WriteByte((byte)(this.ColorData[0].Green * 255.0f));
                pWriter.WriteByte((byte)(this.ColorData[0].Blue * 255.0f));
                if (this.IsRGBA)
                    pWriter.WriteByte((byte)(this.ColorData[0].Alpha * 255.0f));

                for (int i = 1; i < this.ColorData.Length; i++)
                {
                    // A color equal to its predecessor is stored as a single true flag instead of
                    // three or four channel bytes.
                    if (this.ColorData[i] == this.ColorData[i - 1])
                    {
                        pWriter.WriteBoolean(true);
                    }
                    else
                    {
                        pWriter.WriteBoolean(false);
                        pWriter.WriteByte((byte)(this.ColorData[i].Red * 255.0f));
                        pWriter.WriteByte((byte)(this.ColorData[i].Green * 255.0f));
                        pWriter.WriteByte((byte)(this.ColorData[i].Blue * 255.0f));
                        if (this.IsRGBA)
                            pWriter.WriteByte((byte)(this.ColorData[i].Alpha * 255.0f));
                    }
                }
            }
        }

    }


}
