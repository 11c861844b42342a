/*
 * Describes one page: its index, rotation, annotations, viewports and spaces, plus X and Y scale
 * through IScaleSource. FindScaleAt returns a PageScaleSnapshot for a point, and GetPageBounds can
 * ignore the page rotation when its flag is true.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IPageModel : IKeyed, IBaseModel, INotifyPropertyChanged, IDisposable, IScaleSource
	{
		int PageIndex { get; }
		int Rotation { get; }
        IAnnotationsCollection Annotations { get; }
        IViewportsCollection Viewports { get; }
		string SpaceTitle { get; }
		IEnumerable<ISpaceModel> Spaces { get; }

		PageScaleSnapshot FindScaleAt(BBPointF point);
		BBRectangleF GetPageBounds(bool pIgnorePageRotation);
	}
}
