/*
 * Adds a read-write "name" property to an extendable host object, backed by the user name in the
 * application preferences.
 */
extern alias v8;
using v8::Mirilix.JavaScript;
using DradeZa;
using System;

namespace Mirilix.Windows.JavaScript
{
    public class JSIdentityExtender : IJSExtender
    {
        public object Extend( object baseObject )
        {
            var extendable = baseObject as ExtendableDynamicHostObject;

            // Only extendable host objects can receive the property; anything else throws.
            if ( !( baseObject is ExtendableDynamicHostObject ) )
            {
                throw new ArgumentException( "baseObject" );
            }

            extendable.AddExtensionProperty( "name",
                () => APreferences.Keg.UserName,
                name =>
                {
                    // Assigning a non-string from script throws instead of changing the stored
                    // user name.
                    if ( name is string )
                    {
                        APreferences.Keg.UserName = (string)name;
                    }
                    else
                    {
                        throw new JSError( JSErrorEnum.InvalidSetError );
                    }
                } );

            return baseObject;
        }
    }
}
