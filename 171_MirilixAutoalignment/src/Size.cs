/*
 * Page width and height, sent to native code and used for Y flipping.
 */
namespace Mirilix.Autoalignment
{
    public struct Size
    {
        public float width;
        public float height;

        public Size(float w, float h) {
            width = w;
            height = h;
        }
    }
}
