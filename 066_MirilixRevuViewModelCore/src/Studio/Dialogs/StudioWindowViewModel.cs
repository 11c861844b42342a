/*
 * Serves as a base for OK dialogs that need the project online: the sealed OK handler runs
 * ExecuteWhenOnline through ProjectViewModel.GoOnlineAndExecute. Subclasses override
 * ExecuteWhenOnline, whose default closes with the base OK and returns the shared completed task.
 */
using System.Threading.Tasks;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
   public class StudioWindowViewModel : WindowViewModel
   {
      protected IStudioProjectViewModel ProjectViewModel { get; }

      protected StudioWindowViewModel(IStudioProjectViewModel spvm)
      {
         ProjectViewModel = spvm;
      }

      protected virtual Task ExecuteWhenOnline(object arg)
      {
         base.OnOkExecute(arg);
         return _completedTask;
      }

      protected sealed override async void OnOkExecute(object arg)
      {
         await ProjectViewModel.GoOnlineAndExecute(() => ExecuteWhenOnline(arg));
      }

      protected static readonly Task _completedTask = Task.FromResult(true);
   }
}
