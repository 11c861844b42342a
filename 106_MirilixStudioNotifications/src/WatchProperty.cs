/*
 * Marks a property with an attribute and reads that property's value by reflection as an int.
 * GetWatchProperty finds the name of the first public marked property, and GetWatchValue reads it
 * by that name.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Mirilix.Studio.Notifications
{
    [AttributeUsage(AttributeTargets.Property)]
    public class WatchProperty : Attribute
    {
        public static int GetWatchValue<T>(T notification)
        {
            var type = notification.GetType();
            var property = GetWatchProperty(type);
            var value = type.GetProperty(property).GetValue(notification);
            // Unboxing requires the stored value to be an int; a null value or another numeric
            // type throws here.
            return (int)value;
        }

        public static string GetWatchProperty(Type type)
        {
            var ps =
                    type.GetProperties()
                    .Where(d => Attribute.IsDefined(d, typeof(WatchProperty)))
                    .Select(d => d.Name).First();
            return ps;
        }
    }
}
