using System.Linq;
using System.Web.Mvc;

namespace Mirilix.Studio.AdminPortal.HtmlHelpers
{
    public static class ExtMethod
    {
        /// <summary>
        /// Gets the model state error.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <param name="key">The key.</param>
        public static string GetModelStateError(this ViewDataDictionary viewData, string key)
        {
            var retVal = string.Empty;
            // Returns only the first error message for the key, and an empty string when the field
            // is valid.
            if (!viewData.ModelState.IsValidField(key))
                retVal = viewData.ModelState[key].Errors.First().ErrorMessage;
            return retVal;
        }
    }
}
