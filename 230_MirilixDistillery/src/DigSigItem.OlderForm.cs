/*
 * Holds one item's page number, two x/y coordinate pairs, a name and a description. The
 * constructor stores these values once, and the getter-only properties return them unchanged.
 */
namespace Mirilix.Distillery
{
   public class DigSigItem
   {

      private int _page;
      private float _x1;
      private float _y1;
      private float _x2;
      private float _y2;
      private string _name;
      private string _description;

      /// <summary>
      /// The constructor does no checks. Null strings, a negative page, or an x2 smaller than x1
      /// are stored exactly as passed, and nothing can change them afterwards.
      /// </summary>
      public DigSigItem(int page, float x1, float y1, float x2, float y2,
         string name, string description)
      {
         _page = page;
         _x1 = x1;
         _y1 = y1;
         _x2 = x2;
         _y2 = y2;
         _name = name;
         _description = description;
      }

      public int Page { get { return _page; } }
      public float X1 { get { return _x1; } }
      public float Y1 { get { return _y1; } }
      public float X2 { get { return _x2; } }
      public float Y2 { get { return _y2; } }
      public string Name { get { return _name; } }
      public string Description { get { return _description; } }

   }
}
