namespace DradeZa.Dependencies
{
    /// <summary>
    /// What the factory (IFactory.CreateHatchPatternRenderer) makes to show a hatch pattern in the
    /// application's pickers. The engine only hands it out; the application's renderer
    /// (HatchPatternRenderer) draws through its own members, so no member is called through this
    /// interface.
    /// </summary>
    public interface IHatchPatternRenderer
    {
    }
}
