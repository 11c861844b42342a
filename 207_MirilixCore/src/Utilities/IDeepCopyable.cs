namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// Interface for a Deep Copy method to be guaranteed on a specific object and return the type
	/// This interface is public so DLL's can inherit from it too.
	/// </summary>
	public interface IDeepCopyable<T>
    {
        /// <summary>
        /// a deep copied version of the data as a new instance 
        /// </summary>
        /// <returns>a deep copied version of the data as a new instance </returns>
        T DeepCopy();
    }

}
