/*
 * Parses endpoint strings, turning any value with the "C:" prefix into a SignalREndPoint and
 * leaving every other form to the base encoder.
 */
using System;
using System.Net;
using Mirilix.Studio.Collaboration;

namespace Mirilix.Studio
{
    public class SignalRTransportEncoder: TransportEncoder
    {
        public EndPoint ParseEndPoint(string value)
        {
            if (value.StartsWith("C:"))
            {
                return new SignalREndPoint(value.Substring(2));
            }
            else
            {
                return base.ParseEndPoint(value);
            }
        }
    }
}
