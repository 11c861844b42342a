namespace Mirilix.Core.Registration.Dependencies
{
  ///<summary>This class holds the instance that implements the registration factory.</summary>
  public abstract class RegistrationFactory
  {
    /// <summary>
    /// Protected so the type cannot be instantiated; it only holds the static Worker that the rest
    /// of the library reads.
    /// </summary>
    protected RegistrationFactory() { }

    /// <summary>
    /// This property returns an instance of IRegistrationFactory
    /// </summary>
    /// <pre>IRegistrationFactory should be created - <see cref="Create"/> </pre>
    public static IRegistrationFactory Worker { get; private set; }

		/// <summary>
    /// This method should be called once at the beginning of the app initialization.
    /// </summary>
    /// <param name="pFactory">This parameter contains implemented registration factory</param>
    public static void Create(IRegistrationFactory pFactory)
    {
			// Overwrites any earlier factory without a check, and nothing guards against null.
			// Code that reads Worker before this call sees null.
			Worker = pFactory;
		}
	}
}
