// Stand-in for the OCR engine's COM interfaces (ABBYY FineReader Engine, FREngine): the base
// interfaces that 031_ZenneTra's embedded ITextBlock/ITextLanguage name. No members: the
// project's own code calls none of them; the real engine is not on this machine.
namespace FREngine
{
	public interface IBlock { }
	public interface IText { }
	public interface IBaseLanguages { }
}
