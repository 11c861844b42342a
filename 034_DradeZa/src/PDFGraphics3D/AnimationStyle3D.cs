/*
 * Reads an animation style dictionary into a style, a play count and a time multiplier. The public
 * constructor sets the defaults None, 0 and 1.0. The internal constructor chains to it and
 * replaces a field only when its key holds a value of the expected type. Only the style is
 * exposed.
 */
using System;

using DradeZa.Annotations;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics3D
{
  /// <summary>
  /// Animation style dictionary describes the nature of animations. Animations must 
  /// be considered only if suggested by the instance attribute on the 3D annotation.
  /// </summary>
  public class AnimationStyle3D
  {
      private const string KEY_TYPE = "Type";
      private const string KEY_SUBTYPE = "Subtype";
      private const string KEY_PC = "PC";
      private const string KEY_TM = "TM";
      private const string VALUE_SUBTYPE_NONE = "None";
      private const string VALUE_SUBTYPE_LINEAR = "Linear";
      private const string VALUE_SUBTYPE_OSCILLATING = "Oscillating";

      public enum AnimationStyleEnum { None, Linear, Oscillating }

      private Annotation3D m_oAnnotation3D;
      private AnimationStyleEnum m_eAnimationStyle;
      private int m_iPlayCount;
      private float m_fTimeMultiplier;

      public AnimationStyle3D(Annotation3D pAnnotation3D)
      {
        m_oAnnotation3D = pAnnotation3D;
        
        m_eAnimationStyle = AnimationStyleEnum.None;
        m_iPlayCount = 0;
        m_fTimeMultiplier = 1.0f;
      }

      /// <summary>
      /// Nothing is parsed unless there is a dictionary, an annotation and a Document on that
      /// annotation; each value passes through doc.GetXRefItem first.
      /// </summary>
      internal AnimationStyle3D(Annotation3D pAnnotation3D, PDFDictionary pDict):this(pAnnotation3D)
      {
        if (pDict != null && m_oAnnotation3D != null)
        {
          Document doc = m_oAnnotation3D.Document;
          if (doc == null)
            return;

          PDFName pName = doc.GetXRefItem(pDict[KEY_SUBTYPE]) as PDFName;
          if( pName != null )
          {
            // Names other than None, Linear and Oscillating leave the style at None.
            switch (pName.Value)
            {
              case VALUE_SUBTYPE_NONE: m_eAnimationStyle = AnimationStyleEnum.None; break;
              case VALUE_SUBTYPE_LINEAR: m_eAnimationStyle = AnimationStyleEnum.Linear; break;
              case VALUE_SUBTYPE_OSCILLATING: m_eAnimationStyle = AnimationStyleEnum.Oscillating; break;
            }
          }

          // PC is read through ValueInt and TM through ValueFloat; a missing or non-number entry
          // keeps the default count of 0 or multiplier of 1.0.
          PDFNumber pPC = doc.GetXRefItem(pDict[KEY_PC]) as PDFNumber;
          if (pPC != null)
            m_iPlayCount = pPC.ValueInt;

          pPC = doc.GetXRefItem(pDict[KEY_TM]) as PDFNumber;
          if (pPC != null)
            m_fTimeMultiplier = pPC.ValueFloat;          
        }
      }

      //*==--------------------==*
      //*== PUBLIC PROPERTIES ==*
      //*==--------------------==*

      public AnimationStyleEnum AnimationStyle { get { return m_eAnimationStyle; } }
  }
}
