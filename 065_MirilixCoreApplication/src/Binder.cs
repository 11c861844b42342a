/*
 * Gives IViewModel instances a Bind extension method taking two property names.
 */
using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application
{
    public static class Binder
    {
        public static void Bind(this IViewModel pThis, string pVMProperty, string pViewProperty)
		{		
		}
    }
}
