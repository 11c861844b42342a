// AFont, ITrueTypeEncoding and IType1Encoding name it as the common base of a font's character
// encodings; no caller reads a member through it (they cast to IType1Encoding / ITrueTypeEncoding),
// so it carries none.
namespace Mirilix.Fonts
{
    public interface IEncoding
    {
    }
}
