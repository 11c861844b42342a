namespace Mirilix.Windows.DynamicPropertiesToolbar.Controls
{
    /// <summary>
    /// One entry of the web tab's favorites list: the address the list shows and navigates to.
    /// </summary>
    public class WebFavoriteItem
    {
        public string URL { get; set; }
    }
}
