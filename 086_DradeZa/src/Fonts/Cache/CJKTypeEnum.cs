namespace DradeZa.Fonts.Cache
{
   /// <summary>
   /// Cjk type enum
   /// </summary>
   public enum CJKTypeEnum
   {
      /// <summary>
      /// Script not identified as any of the CJK scripts below.
      /// </summary>
      Unknown = 0,

      ChineseSimplified = 1,

      ChineseTraditional = 2,

      Japanese = 3,

      Korean = 4
   }
}
