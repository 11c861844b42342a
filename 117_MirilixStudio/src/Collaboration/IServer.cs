using System.Collections.Generic;
using System.Net;

namespace Mirilix.Studio.Collaboration
{
    /// <summary>
    /// Defines a server for handling commands and events from clients
    /// </summary>
    public interface IServer
    {
        /// <summary>
        /// Occurs when a client connection is closed.
        /// </summary>
        event SocketHandler OnExit;
        /// <summary>
        /// Occurs when an error occurs.
        /// </summary>
        event HandlerSocketError OnError;
        /// <summary>
        /// Gets or sets the FIPS enabled datagram encryption key.
        /// </summary>
        /// <value>
        /// The FIPS enabled datagram encryption key.
        /// </value>
        string UdpEncryptionKey { get; set; }
        /// <summary>
        /// Begins listening on the specified port.
        /// </summary>
        void Listen();
        /// <summary>
        /// Stops listening on the specified port.
        /// </summary>
        void ShutDown();
        /// <summary>
        /// Finds the associated <see cref="EndPoint"/> of the datagram connection with the specified token
        /// </summary>
        /// <param name="pToken">The unique token of the connection to send the datagram to.</param>
        /// <returns>EndPoint associated with the connection. If no connection is found, returns null.</returns>
        EndPoint FindUdpEndPoint(int pToken);
        /// <summary>
        /// Removes the datagram connection for this token, the same kind of token that
        /// FindUdpEndPoint looks up.
        /// </summary>
        void RemoveUdpConnection(int token);
        /// <summary>
        /// Registers a command with the server.
        /// </summary>
        /// <param name="pKey">Name of command.</param>
        /// <param name="pHandler">Method to be run when the command is received.</param>
        void RegisterCommand(string pKey, HandlerCommand pHandler);
        /// <summary>
        /// Unregisters a command with the server.
        /// </summary>
        /// <param name="pKey">Name of the command.</param>
        void UnregisterCommand(string pKey);
        /// <summary>
        /// Registers a datagram command with the server.
        /// </summary>
        /// <param name="pKey">Name of command.</param>
        /// <param name="pHandler">Method to be run when the command is received.</param>
        void RegisterUdpCommand(string pKey, HandlerUdpCommand pHandler);
        /// <summary>
        /// Unregisters a datagram command with the server.
        /// </summary>
        /// <param name="pKey">Name of the command.</param>
        void UnregisterUdpCommand(string pKey);
        /// <summary>
        /// Registers an event with the server.
        /// </summary>
        /// <param name="pKey">Name of the event.</param>
        /// <param name="pHandler">Method to be run when the event is received.</param>
        void RegisterEvent(string pKey, HandlerEvent pHandler);
        /// <summary>
        /// Sends the given values to the given endpoint along with the given Key.
        /// </summary>
        /// <param name="pEndPoint">Connection to respond to.</param>
        /// <param name="pCommand">The command to respond to the endpoint with.</param>
        /// <param name="pData">Dictionary of strings with keys and values.</param>
        void Send(EndPoint pEndPoint, string pCommand, Dictionary<string, string> pData);
        /// <summary>
        /// Sends the given values to the given endpoint along with the given Key.
        /// </summary>
        /// <param name="pEndPoint">Connection to respond to.</param>
        /// <param name="pCommand">The command to respond to the endpoint with.</param>
        /// <param name="pData">Strings to be sent.</param>
        void Send(EndPoint pEndPoint, string pCommand, params string[] pData);
        /// <summary>
        /// Sends the given values to the given endpoint, via a Datagram, along with the given key.
        /// </summary>
        /// <param name="pEndPoint">Connection to respond to.</param>
        /// <param name="pCommand">The command to respond to the endpoint with.</param>
        /// <param name="pData">Strings to be sent.</param>
        void SendUdp(EndPoint pEndPoint, string pCommand, params string[] pData);
        /// <summary>
        /// Sends the given values to the given endpoint, via a datagram, along with the given key.
        /// </summary>
        /// <param name="pEndPoint">Connection to respond to.</param>
        /// <param name="pCommand">The command to respond to the endpoint with.</param>
        /// <param name="pData">Dictionary of strings to be sent.</param>
        void SendUdp(EndPoint pEndPoint, string pCommand, Dictionary<string, string> pData);
    }

    /// <summary>
    /// Represents a method to handle the exiting of a socket.
    /// </summary>
    /// <param name="pSocket">EndPoint of the socket to close.</param>
    public delegate void SocketHandler(EndPoint pSocket);
    /// <summary>
    /// Represents a method to handle responding to a command.
    /// </summary>
    /// <param name="pEndPoint">Endpoint to send the response to.</param>
    /// <param name="pData">Data associated with the command.</param>
    public delegate void HandlerCommand(EndPoint pEndPoint, Dictionary<string, string> pData);
    /// <summary>
    /// Represents a method to handle responding to an event.
    /// </summary>
    /// <param name="pData">Data associated with the event.</param>
    public delegate void HandlerEvent(Dictionary<string, string> pData);
    /// <summary>
    /// Represents a method to handle responding to a datagram command.
    /// </summary>
    /// <param name="pEndPoint">Endpoint to send the response to.</param>
    /// <param name="pData">Data associated with the command.</param>
    public delegate void HandlerUdpCommand(EndPoint pEndPoint, Dictionary<string, string> pData);
    /// <summary>
    /// Represents a method to handle responding to a reliable connection's response.
    /// </summary>
    /// <param name="pData">Data associated with response.</param>
    public delegate void HandlerRCommand(Dictionary<string, string> pData);
    /// <summary>
    /// Represents a method to handle errors that occure on a socket.
    /// </summary>
    /// <param name="pEndPoint">EndPoint of the erroring socket.</param>
    /// <param name="pString">Error message.</param>
    public delegate void HandlerSocketError(EndPoint pEndPoint, string pString);
    /// <summary>
    /// Represents a method to handle logging events that occure in the server.
    /// </summary>
    /// <param name="pMessage">Message to be logged.</param>
    public delegate void HandlerString(string pMessage);
}
