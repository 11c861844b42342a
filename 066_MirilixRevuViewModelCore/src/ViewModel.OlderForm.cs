using System.Linq.Expressions;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
	/// <summary>
	/// Base for all view models; services are copied from static defaults when the model is
	/// constructed.
	/// </summary>
	public class ViewModel :
		WeakPropertyChangedNotifier,
		IViewModel,
		ITestableViewModel
	{
		private static IDialogService _defaultDialogService;
		private static IMainThreadInvoker _mainThreadInvoker;

		/// <summary>
		/// Creates a new view model.
		/// </summary>
		public ViewModel()
		{
			// Defaults must be set before any view model is created; later changes to the defaults
			// do not reach existing instances.
			DialogService = _defaultDialogService;
			MainThreadInvoker = _mainThreadInvoker;
		}

		/// <summary>
		///     Sets the default dialog service to be used when instantiating a view model.
		/// </summary>
		/// <param name="pDialogService">An instance of a IDialogService.</param>
		public static void SetDefaultDialogService(IDialogService pDialogService)
		{
			_defaultDialogService = pDialogService;
		}

		/// <summary>
		/// Sets the default thread that should be used for UI safe dispatching.
		/// </summary>
		public static void SetDefaultMainThreadInvoker(IMainThreadInvoker pMainThreadInvoker)
		{
			_mainThreadInvoker = pMainThreadInvoker;
		}

		/// <summary>
		///     Returns the instance of the dialog service.
		/// </summary>
		public IDialogService DialogService { get; private set; }

		/// <summary>
		/// Manages invokes to the UI thread.
		/// </summary>
		public IMainThreadInvoker MainThreadInvoker { get; private set; }

		/// <summary>
		/// Explicit interface members let tests replace the services that are otherwise read-only
		/// after construction.
		/// </summary>
		IDialogService ITestableViewModel.DialogService
		{
			get => DialogService;
			set => DialogService = value;
		}
		IMainThreadInvoker ITestableViewModel.MainThreadInvoker
		{
			get => MainThreadInvoker;
			set => MainThreadInvoker = value;
		}
	}
}
