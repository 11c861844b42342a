/*
 * Immutable set of values for one stamp: the source file name, page, x/y position, opacity, blend
 * mode, rotation and scale. The constructor copies them in, and getters read them back.
 */
namespace Mirilix.Distillery
{
   public class StampItem
   {

      private string _fileName;
      private int _page;
      private float _x;
      private float _y;
      private float _opacity;
      /// <summary>
      /// The blend mode is kept as a plain int; this class gives no meaning to its values.
      /// </summary>
      private int _blendMode;
      private float _rotation;
      private float _scale;

      /// <summary>
      /// Arguments are stored without range checks, so any opacity, rotation or scale passes
      /// through unchanged.
      /// </summary>
      public StampItem(string fileName, int page, float x, float y,
         float opacity, int blendMode, float rotation, float scale)
      {

         _fileName = fileName;
         _page = page;
         _x = x;
         _y = y;
         _opacity = opacity;
         _blendMode = blendMode;
         _rotation = rotation;
         _scale = scale;
      }

      public string FileName { get { return _fileName; } }
      public int Page { get { return _page; } }
      public float X { get { return _x; } }
      public float Y { get { return _y; } }
      public float Opacity { get { return _opacity; } }
      public int BlendMode { get { return _blendMode; } }
      public float Rotation { get { return _rotation; } }
      public float Scale { get { return _scale; } }
   }
}
