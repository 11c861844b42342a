/*
 * Models one cutting plane of a 3D view: its center, a three-slot orientation in degrees in which
 * a null slot picks the base axis, and display settings for the plane and its intersection.
 * Objects come either from the public constructor, which makes both visible, or from a PDF
 * dictionary through the internal constructor, which starts from the private constructor's
 * defaults and overrides each key it finds. BuildNew writes a new dictionary that leaves out most
 * values equal to those defaults, so an omitted key falls back to the same value on reading.
 * GetNormal turns the orientation into the plane's normal vector.
 */
using System;
using System.Collections.Generic;

using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics3D
{
  /// <summary>
  /// This class stores information for a 3D Cross Section (CrossSection3D)
  /// referring to a 3D Annotation (Annotation3D).
  /// Currently 3D prc supports only 1 CrossSection3D per 3D View. Since a view
  /// might have several CrossSection3D it is stored as an array.
  /// </summary>
  public class CrossSection3D
  {
      private const string KEY_TYPE = "Type";
      private const string KEY_C = "C";
      private const string KEY_O = "O";
      private const string KEY_PO = "PO";
      private const string KEY_PC = "PC";
      private const string KEY_PV = "PV";
      private const string KEY_IV = "IV";
      private const string KEY_IC = "IC";
      private const string KEY_IS = "IS";
      private const string KEY_ST = "ST";
      private const string KEY_SC = "SC";

      //*====================*
      //* PRIVATE FIELDS     *
      //*====================*

      private PDFDictionary m_oDict;
      /// <summary>
      /// Center of the cutting plane; BuildNew skips the C key when it is zero, and parsing leaves
      /// it at zero when C is absent.
      /// </summary>
      private BBVector3 m_oCuttingPlaneCenter;
      /// <summary>
      /// Rotation angles in degrees around X, Y and Z; the first null slot picks the base normal in
      /// GetNormal, and BuildNew writes a null slot as PDF null.
      /// </summary>
      private float?[] m_oOrientationOfCutting;
      /// <summary>
      /// Set during parsing when any orientation angle is at or beyond ±180 degrees; BuildNew does
      /// not write it.
      /// </summary>
      private bool m_bPlaneFlipped;
      private int m_iIndex;

      private float m_fOpacity;
      private bool m_bPlaneVisible;
      private BBColor m_oPlaneColor;
      private bool m_bIntersectionVisible;
      private BBColor m_oIntersectionColor;
      private bool m_bShowTransparent;
      private bool m_bIngnoreSelected;
      private bool m_bAddSectionCaps;

      //*======================*
      //* PUBLIC PROPERTIES    *
      //*==--------------------*

      public BBVector3 Center { get { return m_oCuttingPlaneCenter; } }
      public bool PlaneFlipped { get { return m_bPlaneFlipped; } }
      public int Index { get { return m_iIndex; } }

      //*==---------------==*
      //*== INTERNAL API ==*
      //*==---------------==*

      private CrossSection3D(int pIndex)
      {
        m_bPlaneFlipped = false;
        m_oCuttingPlaneCenter = BBVector3.Zero;
        // Default orientation (0, 0, null), which GetNormal maps to the -Z base normal with no
        // rotation.
        m_oOrientationOfCutting = new float?[] { 0, 0, null };

        m_iIndex = pIndex;
        // BuildNew omits keys whose values equal these defaults (0.5 opacity, white plane, visible
        // plane, hidden intersection, this intersection color, selected parts not ignored), but it
        // compares against literals, so the two places must stay in step.
        m_fOpacity = 0.5f;
        m_oPlaneColor = BBColor.White;
        m_bIntersectionVisible = false;
        m_bPlaneVisible = true;
        m_oIntersectionColor = BBColor.FromArgb(0, 255, 0);
        m_bIngnoreSelected = false;
        m_bShowTransparent = false;
        m_bAddSectionCaps = false;
      }

      /// <summary>
      /// Create a new CrossSection
      /// </summary>
      /// <param name="pCenter">Center of the Cuttingplane</param>
      /// <param name="pOrientation">Orientation of the CuttingPlane (0,0,null) is XAxis, (0,null,0) is YAxis, (null, 0, 0) is ZAxis</param>
      /// <param name="pIndex">Index of the cutting plane</param>
      public CrossSection3D(BBVector3 pCenter, float?[] pOrientation, int pIndex ):
        this(pIndex)
      {
        m_oCuttingPlaneCenter = pCenter;
        
        // Copied into a new three-slot array, so later changes to the caller's array do not reach
        // this section. Array.CopyTo throws if pOrientation has more than three entries, and
        // leaves the trailing slots null if it has fewer.
        m_oOrientationOfCutting = new float?[3];
        pOrientation.CopyTo(m_oOrientationOfCutting, 0);

        // The public constructor overrides the defaults with a lower opacity, its own plane color
        // and a visible intersection, so BuildNew writes PO, PC and IV for such a section.
        m_fOpacity = 0.35f;
        m_oPlaneColor = BBColor.FromArgb(191,219,255);
        m_bIntersectionVisible = true;
        m_oIntersectionColor = BBColor.Red;
      }

      internal CrossSection3D(Document pDoc, PDFDictionary pDict, int pIndex):
        this( pIndex )
      {
        m_oDict = pDict;

        // Nothing is read unless there is both a dictionary and a document; otherwise the private
        // defaults stand.
        if (pDict != null && pDoc != null)
        {
          Document doc = pDoc;
          if (doc == null)
            return;

          PDFArray pArray = doc.GetXRefItem(pDict[KEY_C]) as PDFArray;
          // The center is read only from a three-element C array; a non-number entry leaves that
          // coordinate at 0.
          if( pArray != null && pArray.Length == 3)
          {
            PDFNumber pNumber = doc.GetXRefItem(pArray[0]) as PDFNumber;
            if (pNumber != null)
              m_oCuttingPlaneCenter.X = pNumber.ValueFloat;
            pNumber = doc.GetXRefItem(pArray[1]) as PDFNumber;
            if (pNumber != null)
              m_oCuttingPlaneCenter.Y = pNumber.ValueFloat;
            pNumber = doc.GetXRefItem(pArray[2]) as PDFNumber;
            if (pNumber != null)
              m_oCuttingPlaneCenter.Z = pNumber.ValueFloat;
          }

          m_bPlaneFlipped = false;
          // Each orientation slot takes the number at the same index, or null if that entry is not
          // a number. For example, [null 0 180] gives (null, 0, 180) and sets PlaneFlipped. An
          // empty array leaves the default (0, 0, null). A missing O key gives (null, 0, 0), the
          // -X base normal.
          pArray = doc.GetXRefItem(pDict[KEY_O]) as PDFArray;
          if (pArray != null)
          {
            for (int n=0; n < 3; n++)
            {
              foreach(PDFObject pO in  pArray)
              {
                PDFNumber pNumber = doc.GetXRefItem(pArray[n]) as PDFNumber;
                if (pNumber != null)
                {
                  m_oOrientationOfCutting[n] = pNumber.ValueFloat;
                  if (pNumber.ValueFloat >= 180 || pNumber.ValueFloat <= -180)
                    m_bPlaneFlipped = true;
                }
                else
                  m_oOrientationOfCutting[n] = null;
              }
            }
          }
          else
            m_oOrientationOfCutting = new float?[] { null, 0, 0 };
          
          PDFNumber pPO = doc.GetXRefItem(pDict[KEY_PO]) as PDFNumber;
          if (pPO != null)
            m_fOpacity = pPO.ValueFloat;

          // Plane and intersection colors come from RenderMode3D.ParseColorArray; only its first
          // color is used, and a null or empty result keeps the default.
          BBColor[] pColor = RenderMode3D.ParseColorArray(doc, pDict, KEY_PC);
          if (pColor != null && pColor.Length > 0)
            m_oPlaneColor = pColor[0];

          PDFBool pBool = doc.GetXRefItem(pDict[KEY_PV]) as PDFBool;
          if (pBool != null)
            m_bPlaneVisible = pBool.Value;

          pBool = doc.GetXRefItem(pDict[KEY_IV]) as PDFBool;
          if (pBool != null)
            m_bIntersectionVisible = pBool.Value;

          pColor = RenderMode3D.ParseColorArray(doc, pDict, KEY_IC);
          if (pColor != null && pColor.Length > 0)
            m_oIntersectionColor = pColor[0];

          pBool = doc.GetXRefItem(pDict[KEY_ST]) as PDFBool;
          if (pBool != null)
            m_bShowTransparent = pBool.Value;

          pBool = doc.GetXRefItem(pDict[KEY_IS]) as PDFBool;
          if (pBool != null)
            m_bIngnoreSelected = pBool.Value;

          pBool = doc.GetXRefItem(pDict[KEY_SC]) as PDFBool;
          if (pBool != null)
            m_bAddSectionCaps = pBool.Value;
        }
      }

      internal CrossSection3D Clone()
      {
        // Built with the private constructor and then given every field; the orientation gets its
        // own array, and the dictionary is cloned rather than shared.
        CrossSection3D cut=new CrossSection3D(m_iIndex);

        cut.m_oDict = m_oDict == null ? null : (m_oDict.Clone()) as PDFDictionary;
        cut.m_oCuttingPlaneCenter = m_oCuttingPlaneCenter;
        cut.m_oOrientationOfCutting = new float?[3];
        cut.m_oOrientationOfCutting[0] = m_oOrientationOfCutting[0];
        cut.m_oOrientationOfCutting[1] = m_oOrientationOfCutting[1];
        cut.m_oOrientationOfCutting[2] = m_oOrientationOfCutting[2];
        cut.m_bPlaneFlipped = m_bPlaneFlipped;
        cut.m_fOpacity = m_fOpacity;
        cut.m_bPlaneVisible = m_bPlaneVisible;
        cut.m_oPlaneColor = m_oPlaneColor;
        cut.m_bIntersectionVisible = m_bIntersectionVisible;
        cut.m_oIntersectionColor = m_oIntersectionColor;
        cut.m_bShowTransparent = m_bShowTransparent;
        cut.m_bIngnoreSelected = m_bIngnoreSelected;
        cut.m_bAddSectionCaps = m_bAddSectionCaps;
        return cut;
      }

      /// <summary>
      /// Replaces m_oDict with a fresh dictionary built only from the current fields, so keys in
      /// the dictionary this section was parsed from are not carried over.
      /// </summary>
      internal PDFDictionary BuildNew()
      {
        // reset
        m_oDict = null;
        m_oDict = new PDFDictionary();

        if (m_oCuttingPlaneCenter != BBVector3.Zero)
        {
          PDFArray pArray = new PDFArray();
          pArray.Add((float)m_oCuttingPlaneCenter.X);
          pArray.Add((float)m_oCuttingPlaneCenter.Y);
          pArray.Add((float)m_oCuttingPlaneCenter.Z);
          m_oDict[KEY_C] = pArray;
        }

        // orthogonal rotation
        if (m_oOrientationOfCutting != null && m_oOrientationOfCutting.Length == 3)
        {
          // O is omitted only for (null, 0, 0), the value parsing assigns when O is absent. For
          // example, (0, 0, null) is written as [0 0 null], because null compares unequal to 0.
          if (m_oOrientationOfCutting[0] != null || m_oOrientationOfCutting[1] != 0 || m_oOrientationOfCutting[2] != 0)
          {
            PDFArray pO = new PDFArray();
            pO.Add(m_oOrientationOfCutting[0] == null ? PDFNull.PDF_NULL : new PDFNumberFloat((float)m_oOrientationOfCutting[0]));
            pO.Add(m_oOrientationOfCutting[1] == null ? PDFNull.PDF_NULL : new PDFNumberFloat((float)m_oOrientationOfCutting[1]));
            pO.Add(m_oOrientationOfCutting[2] == null ? PDFNull.PDF_NULL : new PDFNumberFloat((float)m_oOrientationOfCutting[2]));
            m_oDict[KEY_O] = pO;
          }
        }

        // PO is written only when the opacity differs from 0.5; for example, the public
        // constructor's 0.35 is written.
        if (m_fOpacity != 0.5f)
          m_oDict[KEY_PO] = new PDFNumberFloat(m_fOpacity);

        // Colors are compared by ToArgb and written as [/DeviceRGB r g b], with each channel
        // divided by 255, e.g. 255 becomes 1.0.
        if (m_oPlaneColor.ToArgb() != BBColor.White.ToArgb())
        {
          //cutPlaneColor
          PDFArray pC = new PDFArray();
          pC.Add(new PDFName("DeviceRGB"));
          pC.Add(m_oPlaneColor.R / 255.0f);
          pC.Add(m_oPlaneColor.G / 255.0f);
          pC.Add(m_oPlaneColor.B / 255.0f);
          m_oDict[KEY_PC] = pC;
        }

        // These booleans are written only when they differ from the parse defaults: PV when false,
        // IV when true, IS when true.
        if (!m_bPlaneVisible)
          m_oDict[KEY_PV] = new PDFBool(false);

        if (m_bIntersectionVisible)
          m_oDict[KEY_IV] = new PDFBool(true);

        if (m_oIntersectionColor.ToArgb() != BBColor.FromArgb(0, 255, 0).ToArgb())
        {
          //cutIntersectionColor
          PDFArray pIC = new PDFArray();
          pIC.Add(new PDFName("DeviceRGB"));
          pIC.Add(m_oIntersectionColor.R / 255.0f);
          pIC.Add(m_oIntersectionColor.G / 255.0f);
          pIC.Add(m_oIntersectionColor.B / 255.0f);
          m_oDict[KEY_IC] = pIC;
        }

        // ST and SC are always written, even when false.
        m_oDict[KEY_ST] = new PDFBool(m_bShowTransparent);
        m_oDict[KEY_SC] = new PDFBool(m_bAddSectionCaps);

        if (m_bIngnoreSelected)
          m_oDict[KEY_IS] = new PDFBool(true);

        return m_oDict;
      }

      /// <summary>
      /// Starts from the base normal chosen by the first null orientation slot (slot 0 gives -X,
      /// slot 1 gives -Y, slot 2 gives -Z). It rotates that normal about the other two axes by
      /// their angles converted from degrees, e.g. 90 becomes π/2, and then normalizes it. With no
      /// null slot, the identity leaves (-1, 0, 0). A null in a second slot makes its .Value throw
      /// InvalidOperationException.
      /// </summary>
      public BBVector3 GetNormal()
      {
        BBVector3 vNormal = new BBVector3(-1.0, 0.0, 0.0);
        BBMatrix44 mRotationMatrix = BBMatrix44.Identity;

        // create rotation matrix as x-rot * y-rot * z-rot
        // NOTE:if one axis is not set then we don't need to rotate on it's normal axis
        // because flipping on a axis normal is still the initial vector.
        float fDegreeToRadians = (float)Math.PI / 180.0f;
        if (m_oOrientationOfCutting[0] == null)
        {
          vNormal = new BBVector3(-1.0, 0.0, 0.0);
          mRotationMatrix = BBMatrix44.RotationY(m_oOrientationOfCutting[1].Value * fDegreeToRadians) *
                            BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * fDegreeToRadians);
        }
        else if (m_oOrientationOfCutting[1] == null)
        {
          vNormal = new BBVector3(0.0, -1.0, 0.0);
          mRotationMatrix = BBMatrix44.RotationX(m_oOrientationOfCutting[0].Value * fDegreeToRadians) *
                            BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * fDegreeToRadians);
        }
        else if (m_oOrientationOfCutting[2] == null)
        {
          vNormal = new BBVector3(0.0, 0.0, -1.0);
          mRotationMatrix = BBMatrix44.RotationX(m_oOrientationOfCutting[0].Value * fDegreeToRadians) *
                            BBMatrix44.RotationY(m_oOrientationOfCutting[1].Value * fDegreeToRadians);
        }

        vNormal = BBVector3.TransformCoordinate(vNormal, ref mRotationMatrix);
        vNormal.Normalize();
        return vNormal;
      }

      public BBColor GetPlaneColor()
      {
        // A hidden plane reports Transparent, and SetPlaneColor treats Transparent as a request to
        // hide, so visibility travels through the color in both directions.
        if (m_bPlaneVisible)
          return m_oPlaneColor;
        return BBColor.Transparent;
      }

      public void SetPlaneColor(BBColor pColor)
      {
        // Transparent only hides the plane and keeps the stored color; any other color makes the
        // plane visible again and stores the new color.
        if (pColor == BBColor.Transparent)
        {
          m_bPlaneVisible = false;
          return;
        }
        else
          m_bPlaneVisible = true;

        if (pColor != m_oPlaneColor)
          m_oPlaneColor = pColor;
      }

      public BBColor GetIntersectionColor()
      {
        if (m_bIntersectionVisible)
          return m_oIntersectionColor;
        return BBColor.Transparent;
      }

      public void SetIntersectionColor(BBColor pColor)
      {
        // Same rule as SetPlaneColor: Transparent hides the intersection and keeps its stored
        // color.
        if (pColor == BBColor.Transparent)
         {
          m_bIntersectionVisible = false;
          return;
        }
        else
          m_bIntersectionVisible = true;

        if (pColor != m_oIntersectionColor)
          m_oIntersectionColor = pColor;
      }

      public float GetOpacityPercent()
      {
        return m_fOpacity * 100.0f;
      }

      /// <summary>
      /// Clamps the value to 0–100 and stores it as a fraction. For example, 150 becomes 1.0, -5
      /// becomes 0, and 35 becomes 0.35, which GetOpacityPercent returns as 35.
      /// </summary>
      public void SetOpacityPercent( float pOpacity )
      {
        if (pOpacity > 100.0f)
          pOpacity = 100.0f;
        else if (pOpacity < 0.0f)
          pOpacity = 0.0f;

        m_fOpacity = pOpacity / 100.0f;
      }

      public bool GetIgnoreSelectedParts()
      {
        return m_bIngnoreSelected;
      }

      public void SetIgnorSelectedParts(bool pIgnorSelectedParts)
      {
        m_bIngnoreSelected = pIgnorSelectedParts;
      }

      public bool GetShowClippedAsTransparent()
      {
        return m_bShowTransparent;
      }

      public void SetShowClippedAsTransparent(bool pShowTransparent)
      {
        m_bShowTransparent = pShowTransparent;
      }

      public bool GetAddSectionCaps()
      {
        return m_bAddSectionCaps;
      }

      public void SetAddSectionCaps(bool pAddSectionCaps)
      {
        m_bAddSectionCaps = pAddSectionCaps;
      }

      public float? GetOrientation(int pAxisIndex)
      {
        // Index 0 is X, 1 is Y and 2 is Z, matching the rotation axes in GetNormal; any other
        // index throws IndexOutOfRangeException, and a null result means that axis supplies the
        // base normal.
        return m_oOrientationOfCutting[pAxisIndex];
      }
  }
}
