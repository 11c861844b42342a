/*
 * Represents the background of a 3D view as a color plus an extended-area flag, read from and
 * written back to a PDF dictionary. The dictionary constructor parses the color through its named
 * color space, defaulting to DeviceRGB, into a BBColor. The Color property can then be changed in
 * memory, and BuildNew produces a fresh dictionary from the current fields. Clone copies the
 * fields and either shares or clones the dictionary, depending on the target annotation.
 */
using System;
using System.Collections.Generic;

using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Patterns;

using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics3D
{
  /// <summary>
  /// This class describes the 3D View background
  /// </summary>
  public class Background3D
  {
      private const string KEY_TYPE = "Type";
      private const string KEY_SUBTYPE = "Subtype";
      private const string KEY_CS = "CS";
      private const string KEY_C = "C";
      private const string KEY_EA = "EA";

      private Annotation3D m_oAnnotation3D;
      private PDFDictionary m_oDict;
      private BBColor m_oColor;
      private bool m_bExtendedArea;

      public Background3D(Annotation3D pAnnotation3D) : base()
      {
        m_oAnnotation3D = pAnnotation3D;
        m_oColor = BBColor.White;
        m_bExtendedArea = false;
      }

      internal Background3D(Annotation3D pAnnotation3D, PDFDictionary pDict):this(pAnnotation3D)
      {
        m_oDict = pDict;
        Parse(pDict);
      }

      internal Background3D Clone( Annotation3D pAnnotation3D )
      {
        Background3D bg = new Background3D(pAnnotation3D);
        bg.m_oColor = m_oColor;
        bg.m_bExtendedArea = m_bExtendedArea;
        // The same annotation shares the dictionary object, while a different annotation gets its
        // own cloned dictionary.
        if (m_oAnnotation3D == pAnnotation3D)
          bg.m_oDict = m_oDict;
        else if (m_oDict != null)
          bg.m_oDict =  m_oDict.Clone() as PDFDictionary;
        return bg;
      }

      //*==--------------------==*
      //*== PUBLIC PROPERTIES ==*
      //*==--------------------==*

      public Mirilix.Core.Graphics.BBColor Color
      {
        get { return m_oColor; }
        set { m_oColor = value; }
      }

      public bool ExtendedArea { get { return m_bExtendedArea; } }

      //*==---------------==*
      //*== INTERNAL API ==*
      //*==---------------==*
      private void Parse(PDFDictionary pDict)
      {
        if (pDict != null && m_oAnnotation3D != null)
        {
          Document doc = m_oAnnotation3D.Document;
          if (doc == null)
            return;

          PDFName pName = doc.GetXRefItem(pDict[KEY_SUBTYPE]) as PDFName;
          // The color is read only when Subtype is missing or SC, and any other subtype keeps
          // white; EA is read in every case.
          if (pName == null || pName.Value == "SC") // part of the old specification: / or "Solid color"
          {
            // only solid color is supported
            PDFName pCS = doc.GetXRefItem(pDict[KEY_CS]) as PDFName;
            if (pCS == null)
              pCS = new PDFName("DeviceRGB");
            AColorSpace colorspace = AColorSpace.FromPDFName(doc, null, pCS);

            PDFArray pColor = doc.GetXRefItem(pDict[KEY_C]) as PDFArray;
            if (pColor != null)
            {
              List<float> fColor = new List<float>();
              // Components are collected as floats in array order and handed to the color space's
              // ParseColor.
              foreach( PDFNumber pNum in  pColor)
                fColor.Add(pNum.ValueFloat);
              m_oColor = colorspace.ParseColor(fColor.ToArray());
            }

          }
          PDFBool pBool = doc.GetXRefItem(pDict[KEY_EA]) as PDFBool;
          if (pBool != null)
            m_bExtendedArea = pBool.Value;
        }
      }

      /// <summary>
      /// Clears m_oDict first, so when there is no annotation or Document the method returns null
      /// and keeps no earlier dictionary.
      /// </summary>
      internal PDFDictionary BuildNew()
      {        
        // reset
        m_oDict = null;

        if (m_oAnnotation3D != null)
        {
          Document doc = m_oAnnotation3D.Document;
          if (doc == null)
            return null;

          m_oDict = new PDFDictionary();
          m_oDict[KEY_SUBTYPE] = new PDFName("SC");

          // Writes the color as RGB channels scaled from 0–255 to 0–1 (e.g. R 255 becomes 1.0)
          // with no CS key, so Parse reads it back through its DeviceRGB default.
          PDFArray pColor = new PDFArray();
          pColor.Add(m_oColor.R / 255.0f);
          pColor.Add(m_oColor.G / 255.0f);
          pColor.Add(m_oColor.B / 255.0f);
          m_oDict[KEY_C] = pColor;
          
          // EA is written only when true; a missing key is read back by Parse as false.
          if(m_bExtendedArea)
            m_oDict[KEY_EA] = new PDFBool(true);
        }
        return m_oDict;
      }
  }
}
