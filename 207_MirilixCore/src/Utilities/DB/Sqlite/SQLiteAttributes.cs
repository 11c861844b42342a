using System;

namespace Mirilix.Core.Utilities.DB.Sqlite
{
    // The table-mapping attributes that the Studio models (FilingCabinet info classes) put on their
    // properties, in the namespace they name; the layer that maps rows reads them.

    /// <summary>Marks the property that holds a table's primary key.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>Marks a property that is not stored as a column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}
