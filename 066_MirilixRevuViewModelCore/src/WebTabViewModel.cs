/*
 * Document tab model for a web page. The given URL serves as both header and tooltip, no icon is
 * supplied, and opening or closing the tab does nothing. Later changes to the header or tooltip
 * raise notifications.
 */
using System.ComponentModel;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
	public class WebTabViewModel : ViewModel, IDocumentTabViewModel, IViewModel, INotifyPropertyChanged
	{
		private string _tooltip;

		private string _header;

		public string Header
		{
			get
			{
				return _header;
			}
			set
			{
				if (_header != value)
				{
					_header = value;
					RaisePropertyChanged("Header");
				}
			}
		}

		public string ToolTip
		{
			get
			{
				return _tooltip;
			}
			set
			{
				if (_tooltip != value)
				{
					_tooltip = value;
					RaisePropertyChanged("ToolTip");
				}
			}
		}

		public string Icon => null;

		public WebTabViewModel(string url)
		{
			Header = url;
			ToolTip = url;
		}

		public void OnTabOpened()
		{
		}

		public void OnTabClosed()
		{
		}
	}
}
