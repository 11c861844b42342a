/*
 * Holds a float range and linearly maps unsigned integer samples onto it.
 */
namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    internal struct DecodeDomain
    {
        public float Min;
        public float Max;
        public DecodeDomain(float pMin, float pMax)
        {
            Min = pMin;
            Max = pMax;
        }
        /// <summary>
        /// Value 128 of max 255 over 0..1 gives about 0.502; a zero max yields infinity or NaN, not
        /// an exception.
        /// </summary>
        public float Interpolate(uint pValue, uint pMaxValue)
        {
            return Min + ((float)pValue * (Max - Min) / (float)pMaxValue);
        }
    }
}
