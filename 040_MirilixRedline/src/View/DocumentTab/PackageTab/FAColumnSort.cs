/*
 * Names the column a package file list sorts by, or none.
 */
namespace Mirilix.Redline.View.DocumentTab.PackageTab {
    #region ENUMERATIONS

    public enum FAColumnSort {
        none,
        filename,
        description,
        size,
        modified,
    };

    #endregion
}
