/*
 * Three sort orders: alphabetical, by date, or by ID.
 */
namespace Mirilix.Core.Application.ViewModels.Studio {
    public enum StudioSortType {
        Alphabetically,
        Date,
        ID
    }
}
