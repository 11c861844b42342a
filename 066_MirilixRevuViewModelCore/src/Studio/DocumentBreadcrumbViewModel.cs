/*
 * Presents one directory view model as a breadcrumb. Text, Command and Icon read the directory's
 * Name, OpenCommand and Icon result on every access, while IsFirst and IsEnabled are fixed at
 * construction. The directory's PropertyChanged notifications are re-raised under this class's
 * property names.
 */
using System.ComponentModel;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
	public class DocumentBreadcrumbViewModel : ViewModel, IBreadcrumbViewModel
	{
		private readonly IDirectoryViewModel _directoryViewModel;

		public DocumentBreadcrumbViewModel(IDirectoryViewModel directoryViewModel,
			bool isFirst = false,
			bool isEnabled = true)
		{
			IsFirst = isFirst;
			IsEnabled = isEnabled;
			_directoryViewModel = directoryViewModel;
			_directoryViewModel.PropertyChanged += DirectoryViewModelOnPropertyChanged;
		}

		public string Text
		{
			get { return _directoryViewModel.Name; }
		}

		public IBBCommand Command
		{
			get { return _directoryViewModel.OpenCommand; }
		}


		public bool IsFirst { get; }

		public bool IsEnabled { get; }

		public string Icon
		{
			get { return _directoryViewModel.Icon?.Result; }
		}

		private void DirectoryViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// Only Name and OpenCommand are mapped to Text and Command. Any other directory
			// property change, including Icon, raises nothing here.
			switch (propertyChangedEventArgs.PropertyName)
			{
				case "Name":
					RaisePropertyChanged("Text");
					break;
				case "OpenCommand":
					RaisePropertyChanged("Command");
					break;
			}
		}
	}
}
