/*
 * Read-only record of a page number, an x/y position and a filename. The constructor stores them
 * without checks, and getter-only properties expose them.
 */
namespace Mirilix.Distillery
{
   public class FileAttachmentItem
   {

      private int _page;
      private float _x;
      private float _y;
      private string _filename;

      public FileAttachmentItem(int page, float x, float y, string filename)
      {
         _page = page;
         _x = x;
         _y = y;
         _filename = filename;
      }

      public int Page { get { return _page; } }
      public float X { get { return _x; } }
      public float Y { get { return _y; } }
      public string Filename { get { return _filename; } }

   }
}
