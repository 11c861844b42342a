using System;

namespace Mirilix.Converters
{
    /// <summary>
    /// IVolatileEdge is used to exchange volatile information information about the converter, such as
    /// file types and converter property settings.  Not used in all converters.
    /// </summary>
    public interface IVolatileEdge
    {
        /// <summary>
        /// Is this string the starting node for transactions on this converter;  A Volatile Edge is a node in an tree like structure used to transfer information about converter setting.
        /// A converter may make additional virtual child nodes from a start node for communicating with the installed stores or remoting host machine names.  BBC needs to know when it is
        /// interacting with such a node vs. the durable or singular node the converter returns.
        /// </summary>
        /// <param name="name">The volatile edge to query</param>
        /// <returns>True if the edge is a start node</returns>
        bool IsStartNode(String name);

        /// <summary>
        /// Is this string the ending node for transactions on this converter;  A Volatile Edge is a node in an tree like structure used to transfer information about converter setting.
        /// A converter may make additional virtual child nodes from a start node for communicating with the installed stores or remoting host machine names.  BBC needs to know when it is
        /// interacting with such a node vs. the durable or singular node the converter returns.
        /// </summary>
        /// <param name="name">The volatile edge to query</param>
        /// <returns>True if the edge is an end node</returns>
        bool IsEndNode(String name);

        /// <summary>
        /// If the converter returned nodes that it created then this method returns the total number of nodes found by the call to the StartNode()
        /// method.
        /// </summary>
        int Weight { get; }
    }
}
