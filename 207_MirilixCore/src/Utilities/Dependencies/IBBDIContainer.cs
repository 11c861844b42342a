/*
 * Registers instances or types and resolves them by type.
 */
namespace Mirilix.Core.Utilities.Dependencies
{
    public interface IBBDIContainer
	{
		T Resolve<T>();
		bool IsRegistered<T>();
		void RegisterInstance<TInterface>(TInterface instance);
		void RegisterType<T>() where T : class, new();
		/// <summary>
		/// TTo must be a class that derives from TFrom and has a parameterless constructor.
		/// </summary>
		void RegisterType<TFrom,TTo>()
			where TTo : class, TFrom, new();
		void Reset();
	}
}
