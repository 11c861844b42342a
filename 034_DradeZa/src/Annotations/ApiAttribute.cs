using System;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Marks a member that the annotation object model exposes to callers, with a short
    /// description of it ([Api(Description = "...")]).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ApiAttribute : Attribute
    {
        public string Description { get; set; }
    }
}
