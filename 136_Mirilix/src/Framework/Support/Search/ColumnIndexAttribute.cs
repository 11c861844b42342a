/*
 * Attribute for properties that stores the integer passed to its constructor in the public
 * ColumnIndex field.
 */
using System;

namespace Mirilix.Framework.Support.Search
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnIndexAttribute : Attribute
    {
        public int ColumnIndex;

        public ColumnIndexAttribute(int pIndex)
        {
            ColumnIndex = pIndex;
        }
    }
}
