using Autodesk.Revit.DB;

namespace Mirilix.WelvoDor.U3D
{
   /// <summary>
   /// Extends the BB3D ElementData class to add support for Revit export functionality
   /// </summary>
   public class ElementData : ElementDataBase
   {
      /// <summary>
      /// Constructor for the ElementData class
      /// </summary>
      public ElementData()
         : base()
      {
      }
   }
}
