namespace Mirilix.Hydra
{
    /// <summary>
    /// Marker attribute with no properties; code that finds it reads nothing from it.
    /// </summary>
    public class HydraGuiControlAttribute : System.Attribute
    {
        public HydraGuiControlAttribute()
        {
        }
    }
}
