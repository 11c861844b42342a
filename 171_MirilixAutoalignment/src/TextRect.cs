/*
 * String with its box corners, sent to native code together with the string length.
 */
namespace Mirilix.Autoalignment
{
    public struct TextRect
    {
        public string text;
        public float x1;
        public float y1;
        public float x2;
        public float y2;

        /// <summary>
        /// Arguments map in order to text, x1, y1, x2, y2.
        /// </summary>
        public TextRect(string str, float v1, float v2, float v3, float v4) {
            text = str;
            x1 = v1;
            y1 = v2;
            x2 = v3;
            y2 = v4;
        }
    }
}
