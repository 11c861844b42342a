/*
 * A memberless view model whose only behavior comes from its weak property-change notifier base.
 */
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    public class CompareDocumentsAdvancedViewModel : WeakPropertyChangedNotifier
    {
        public CompareDocumentsAdvancedViewModel()
        {
        }
    }
}
