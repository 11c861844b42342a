/*
 * Reports every ribbon command as available in any Revit context, whatever categories are
 * selected.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

internal class EntitlementCommandAvailability : IExternalCommandAvailability
{
    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
        return true;
    }
}
