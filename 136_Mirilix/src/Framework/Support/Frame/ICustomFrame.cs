// ICustomFrame's callers are the two framed forms of this folder (FormCustomFrame, FormToolWindowFrame: "class ... :
// FormActivationBase, ICustomFrame", each with a public CustomFrame property) and NonClientControlHook, which reads
// only CustomFrame to decide whether a hooked control passes its non-client hit tests on to the form. Only that
// member is declared.
namespace Mirilix.Framework.Support.Frame
{
	/// <summary>
	/// A form that may draw its own frame (caption and borders) instead of the system one.
	/// </summary>
	public interface ICustomFrame
	{
		/// <summary>
		/// True while the form draws its own frame.
		/// </summary>
		bool CustomFrame { get; }
	}
}
