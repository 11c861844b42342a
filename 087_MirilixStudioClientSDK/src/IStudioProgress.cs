/*
 * Progress with a settable float, a read-only pause flag and Cancel, plus PropertyChanged from
 * INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace Mirilix.Studio.Client.SDK
{
	public interface IStudioProgress : INotifyPropertyChanged
	{
		float Progress { get; set; }
		bool IsPaused { get; }
		void Cancel();
	}
}
