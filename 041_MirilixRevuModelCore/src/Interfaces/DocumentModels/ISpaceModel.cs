/*
 * Describes a titled space with a bounding box, fill color and opacity, nested child spaces and a
 * selection flag; FullTitle and FullTitleWithPage are read-only forms of the title.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface ISpaceModel : IKeyed, IFillColorable, IBaseModel, INotifyPropertyChanged, IFillOpacitable
	{
		BBRectangleF BBox { get; }
		string Title { get; set; }
		string FullTitle { get; }
		string FullTitleWithPage { get; }
		bool Selected { get; set; }
		IEnumerable<ISpaceModel> Children { get; }
	}
}
