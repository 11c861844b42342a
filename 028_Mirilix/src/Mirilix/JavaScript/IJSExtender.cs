/*
 * Declares a single method that takes one object and returns an object.
 */
namespace Mirilix.JavaScript
   {
   public interface IJSExtender
      {
      object Extend(object baseObject);
      }
   }
