using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Marks a request property that may be carried in a message header although the request
    /// class is no data contract.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class CanUseMessageHeaderNoDataContractAttribute : Attribute
    {
    }
}
