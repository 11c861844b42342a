using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Fonts;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Font.FontDescriptor;
using DradeZa.Fonts.Type1.Subsset;
using Mirilix.Types.Core;
using DradeZa.Util.CloneManagement;

namespace DradeZa.Fonts
{
	/// <summary>
	/// If any type representation should have the DocObject of something it references updated, this should be implemented
	/// </summary>
	internal interface IDocObjectTrackable
	{
		/// <summary>
		/// Called so that an object referring to another can point at its updated DocObject.
		/// </summary>
		void UpdateDocObject(DocObject pDocObject);
	}
}
