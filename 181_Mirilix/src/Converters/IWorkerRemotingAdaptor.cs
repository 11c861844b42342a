namespace Mirilix.Converters
{
    /// <summary>
    /// This interface is implemented by converter projects.  This class marshals the ConverterFactory to BBC.  Very important class for two reasons.
    /// 1) .net remoting requires a class with a constructor to marshal to BBC, but the methods be implemented with an interface; This calss
    /// provides a template for the creation of that class in the converter project.  2) BBC calls the converter via converter co-class found in the
    /// converter project. This is the code that executes after BBC is done interacting with the converter project
    /// </summary>
    public interface IWorkerRemotingAdaptor
    {
        /// <summary>
        /// Called by BBC during worker loading to retrieve the converter factory
        /// </summary>
        IConverterFactory GetConverterFactory();

        /// <summary>
        /// This is called by BBC during worker shutdown and my be used by the worker to perform cleanup tasks
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Retrieves the volatile edge of the converter
        /// </summary>
        IVolatileEdge VolatileEdge();
    }
}
