using System.Threading;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// A progress view model with cancel support, however, it does not have any UI elements.
	/// </summary>
	public interface IProgressNoUIViewModel
	{
		/// <summary>
		/// Gets or sets the progress, range 0 - 100
		/// </summary>
		double Progress { get; set; }

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		string Message { get; set; }

		/// <summary>
		/// Gets or sets the secondary message.
		/// </summary>
		string SecondaryMessage { get; set; }

		/// <summary>
		/// The message that will be shown on the progress bar
		/// </summary>
		string ProgressBarMessage { get; set; }

		/// <summary>
		/// Gets the cancellation token.
		/// </summary>
		CancellationToken CancellationToken { get; }

		/// <summary>
		/// Closes the progress UI.
		/// </summary>
		void CloseProgress();
	}
}
