/*
 * A multi-select view model that raises property-change notifications, must be disposed, and
 * exposes one annotation as FirstAnnotation.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System;
using System.ComponentModel;


namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
  public interface IMultiSelectViewModel : INotifyPropertyChanged, IDisposable
  {
    IAnnotationModel FirstAnnotation { get; }
  }
}
