/*
 * Reads and writes per-vertex colours, where each channel is stored as one byte and kept in memory
 * as a float from 0 to 1. The number of colours is not in the stream; the caller passes it to
 * read, and write emits no count. After the first colour, each entry starts with a flag that, when
 * true, repeats the previous colour, so runs of identical colours take one flag each.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCVertexColors
    {
        public bool IsRGBA { get; private set; }
        public bool IsOptimized { get; private set; }
        public BBColor4[] ColorData { get; private set; }

        public PRCVertexColors()
        {
            IsRGBA = false;
            IsOptimized = false;
            ColorData = null;
        }

        /// <summary>
        /// Keeps a reference to the given array, and both flags stay false, so write emits three
        /// channels per colour and drops alpha.
        /// </summary>
        public PRCVertexColors(BBColor4[] pColors)
        {
            IsRGBA = false;
            IsOptimized = false;
            ColorData = pColors;
        }

        internal static PRCVertexColors read(PRCReader reader, uint dataSize)
        {
            reader.Indent("VertexColors");
            PRCVertexColors result = new PRCVertexColors();
            result.IsRGBA = reader.ReadBoolean("IsRGBA");
            result.IsOptimized = reader.ReadBoolean("IsOptimized");
            // When the optimized flag is set, nothing more is read and ColorData stays null.
            if (!result.IsOptimized)
            {
                List<BBColor4> colors = new List<BBColor4>();
                for (uint iColor = 0; iColor < dataSize; iColor++)
                {
                    // The first colour has no repeat flag, so the flag is read only from the
                    // second colour on.
                    if (iColor > 0 && reader.ReadBoolean("sameAsPrevious"))
                    {
                        colors.Add(colors[colors.Count - 1]);
                    }
                    else
                    {
                        BBColor4 color = new BBColor4();
                        // Bytes are divided by 255, so 0 gives 0.0 and 255 gives 1.0; e.g. 127
                        // gives about 0.498.
                        color.Red = (float)reader.ReadCharacter("Color[" + iColor + "].Red") / 255.0f;
                        color.Green = (float)reader.ReadCharacter("Color[" + iColor + "].Green") / 255.0f;
                        color.Blue = (float)reader.ReadCharacter("Color[" + iColor + "].Blue") / 255.0f;
                        if (result.IsRGBA)
                        {
                            color.Alpha = (float)reader.ReadCharacter("Color[" + iColor + "].Alpha") / 255.0f;
                        }
                        else
                        {
                            // Without an alpha byte the colour is fully opaque.
                            color.Alpha = 1.0f;
                        }
                        colors.Add(color);
                    }
                }
                result.ColorData = colors.ToArray();
            }
            reader.Dedent("VertexColors");
            return result;
        }

        internal void write(PRCWriter writer)
        {
            writer.writeBoolean(IsRGBA);
            writer.writeBoolean(IsOptimized);
            // With IsOptimized false but no colours, only the two flags are written.
            if (!IsOptimized && ColorData != null && ColorData.Length > 0)
            {
                // The float-to-byte cast truncates, so 0.5 becomes 127 (127.5 rounded down), which
                // reads back as about 0.498; 0.0 and 1.0 round-trip exactly.
                writer.WriteByte((byte)(ColorData[0].Red * 255.0f));
                writer.WriteByte((byte)(ColorData[0].Green * 255.0f));
                writer.WriteByte((byte)(ColorData[0].Blue * 255.0f));
                if (IsRGBA)
                {
                    writer.WriteByte((byte)(ColorData[0].Alpha * 255.0f));
                }
                for (int i = 1; i < ColorData.Length; i++)
                {
                    // Whatever the == comparison of these colours reports decides whether the
                    // repeat flag replaces the channel bytes, matching the check in read.
                    if (ColorData[i] == ColorData[i - 1])
                    {
                        writer.writeBoolean(true);
                    }
                    else
                    {
                        writer.writeBoolean(false);
                        writer.WriteByte((byte)(ColorData[i].Red * 255.0f));
                        writer.WriteByte((byte)(ColorData[i].Green * 255.0f));
                        writer.WriteByte((byte)(ColorData[i].Blue * 255.0f));
                        if (IsRGBA)
                        {
                            writer.WriteByte((byte)(ColorData[i].Alpha * 255.0f));
                        }
                    }
                }
            }
        }
    }
}
