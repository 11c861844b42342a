/*
 * Its only check is non-null, so empty and whitespace strings pass; Default is a shared instance.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class StringValidator : IValidator<string>
    {
        public static readonly StringValidator Default = new StringValidator();

        public virtual bool TryValidate(string pValue, out string pError)
        {
            if (pValue == null)
            {
                pError = "String cannot be null.";
                return false;
            }
         
            pError = null;
            return true;
        }
    }
}
