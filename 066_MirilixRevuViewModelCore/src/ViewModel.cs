/*
 * Base for view models that carries a dialog service and a main-thread invoker. Each instance
 * copies the static defaults when constructed, so the setters must run before view models are
 * created. Later calls do not reach existing instances. The explicit ITestableViewModel members
 * let tests replace either service on a single instance.
 */
using System.Windows;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
	public class ViewModel : WeakPropertyChangedNotifier, IViewModel, System.ComponentModel.INotifyPropertyChanged, ITestableViewModel
	{
		private static IDialogService _defaultDialogService;

		private static IMainThreadInvoker _mainThreadInvoker;

		public IDialogService DialogService { get; private set; }

		public IMainThreadInvoker MainThreadInvoker { get; private set; }

		IDialogService ITestableViewModel.DialogService
		{
			get
			{
				return DialogService;
			}
			set
			{
				DialogService = value;
			}
		}

		IMainThreadInvoker ITestableViewModel.MainThreadInvoker
		{
			get
			{
				return MainThreadInvoker;
			}
			set
			{
				MainThreadInvoker = value;
			}
		}

		public ViewModel()
		{
			// Null when no default has been set yet.
			DialogService = _defaultDialogService;
			MainThreadInvoker = _mainThreadInvoker;
		}

		public static void SetDefaultDialogService(IDialogService pDialogService)
		{
			_defaultDialogService = pDialogService;
		}

		public static void SetDefaultMainThreadInvoker(IMainThreadInvoker pMainThreadInvoker)
		{
			_mainThreadInvoker = pMainThreadInvoker;
		}
	}
}
