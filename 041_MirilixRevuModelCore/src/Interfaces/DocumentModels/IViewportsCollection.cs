/*
 * Observable list of viewports that can create new entries, find one by key, and reorder entries.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Measurements;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

public interface IViewportsCollection : IBaseModel, INotifyPropertyChanged, IEnumerable<IViewportModel>, INotifyCollectionChanged, IList<IViewportModel>
{
    /// <summary>
    /// Reports success as a bool and does not return the created viewport.
    /// </summary>
    bool CreateViewport(string name, BBRectangleF pdfRectangle, Scale xScale, Scale yScale,
        APrecision precision, MeasureUnit areaUnit, MeasureUnit volumeUnit);
    IViewportModel Find(string pKey);
    /// <summary>
    /// Moves the entry at oldIndex to newIndex within the list order.
    /// </summary>
    void Move(int oldIndex, int newIndex);
}
