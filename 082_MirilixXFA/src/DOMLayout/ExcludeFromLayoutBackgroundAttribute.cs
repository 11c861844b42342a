/*
 * Marker attribute for classes. Exclude returns true when an object's runtime type, or a base
 * class it inherits from, carries this mark, and returns false for null.
 */
using System;

namespace Mirilix.XFA.DOMLayout
{
  [AttributeUsage( AttributeTargets.Class)]
  class ExcludeFromLayoutBackgroundAttribute : Attribute
  {
    static public bool Exclude(object instance)
    {
      if( instance == null)
        return false;

      object[] customAttributes = instance.GetType().GetCustomAttributes(true);

      foreach(Object customAttribute in customAttributes)
        if(customAttribute is ExcludeFromLayoutBackgroundAttribute)
          return true;

      return false;
    }    
  }
}
