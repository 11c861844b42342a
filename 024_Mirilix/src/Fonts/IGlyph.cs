/*
 * A glyph outline that can be cloned and disposed, exposed as a serialized path string.
 */
namespace Mirilix.Fonts {
	public interface IGlyph {
		IGlyph Clone();
		void Dispose();

		bool CenterGlyph { get; set; }
		string SerializedPath { get; }
	}
}
