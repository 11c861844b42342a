/*
 * Holds the activation and deactivation settings of a 3D annotation, read once from a PDF
 * dictionary into enum and bool fields. The annotation-only constructor sets in-memory defaults.
 * The dictionary constructor chains to it and then overwrites a field only when its key holds a
 * name or boolean of the expected type, so absent keys keep those defaults. CreateDefaultDict
 * supplies a minimal starter dictionary. Only Transparent can be changed from outside, and its
 * setter writes the new value back into the loaded dictionary.
 */
using DradeZa.Annotations;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics3D
{
  /// <summary>
  /// 3D activation dictionary describes circumstances under which a 3D artwork shall be 
  /// activated (begin animation, user interaction) and deactivated.
  /// </summary>
  public class Activation3D
  {
      /// <summary>
      /// PDF dictionary keys; the VALUE_ constants below are the names each key accepts, and the
      /// dictionary constructor maps them onto the enums.
      /// </summary>
      private const string KEY_A = "A";
      private const string KEY_AIS = "AIS";
      private const string KEY_D = "D";
      private const string KEY_DIS = "DIS";
      private const string KEY_TB = "TB";
      private const string KEY_NP = "NP";
      private const string KEY_TRANSPARENT = "Transparent";
      private const string VALUE_A_PO = "PO";
      private const string VALUE_A_PV = "PV";
      private const string VALUE_A_XA = "XA";
      private const string VALUE_D_PC = "PC";
      private const string VALUE_D_PI = "PI";
      private const string VALUE_D_XD = "XD";
      private const string VALUE_AIS_I = "I";
      private const string VALUE_AIS_L = "L";
      private const string VALUE_DIS_I = "I";
      private const string VALUE_DIS_L = "L";
      private const string VALUE_DIS_U = "U";

      public enum ActivationEnum { PageOpen, PageVisible, Explicitly }
      public enum ActivationActionEnum { Instantiated, Live, Uninstantiated }
      public enum DeactivationEnum { PageClose, PageInvisible, Explicitly }

      /// <summary>
      /// Dictionary this object was loaded from; it stays null when built by the annotation-only
      /// constructor, so Transparent changes then stay in memory only.
      /// </summary>
      private PDFDictionary m_oDictionary;
      private Annotation3D m_oAnnotation3D;

      private ActivationEnum m_eActivateOn;
      private ActivationActionEnum m_eActivationAction;
      private DeactivationEnum m_eDeactivateOn;
      private ActivationActionEnum m_eDeactivationAction;
      private bool m_bDisplayToolbar;
      private bool m_bDisplayProperties;
      private bool m_bTransparent;
      
      //*==--------------------==*
      //*== PUBLIC PROPERTIES ==*
      //*==--------------------==*

      private ActivationEnum ActivateOn { get { return m_eActivateOn; } }
      private ActivationActionEnum ActivationAction { get { return m_eActivationAction; } }
      private DeactivationEnum DeactivateOn { get { return m_eDeactivateOn; } }
      private ActivationActionEnum DeactivationAction { get { return m_eDeactivationAction; } }
      private bool DisplayToolbar { get { return m_bDisplayToolbar; } }
      private bool DisplayProperties { get { return m_bDisplayProperties; } }

      public bool Transparent
      {
        get { return m_bTransparent; }
        set
        {
          // Only a real change reaches the dictionary, so assigning the current value never calls
          // Document.Edit or rewrites the key.
          if (m_bTransparent != value)
          {
            m_bTransparent = value;
            if (m_oDictionary != null)
            {
              if (m_oAnnotation3D.Document != null)
                m_oAnnotation3D.Document.Edit(m_oDictionary);
              // The value is stored as a PDFBool even when false, so the key stays present rather
              // than being removed.
              m_oDictionary[KEY_TRANSPARENT] = new PDFBool(m_bTransparent);
            }
          }
        }
      }

      /// <summary>
      /// Sets only A = PV and AIS = I; once loaded, this gives PageVisible and Instantiated, and
      /// the constructor defaults for every other key.
      /// </summary>
      internal static PDFDictionary CreateDefaultDict()
      {
        PDFDictionary p3DActivation = new PDFDictionary();
        p3DActivation[KEY_A] = new PDFName(VALUE_A_PV, false);
        p3DActivation[KEY_AIS] = new PDFName(VALUE_AIS_I, false);
        return p3DActivation;
      }

      /// <summary>
      /// These are the defaults used whenever a key is missing: explicit activation into the live
      /// state, deactivation to uninstantiated when the page becomes invisible, toolbar shown,
      /// properties hidden, not transparent.
      /// </summary>
      internal Activation3D(Annotation3D pAnnotation3D)
      {
        m_oAnnotation3D = pAnnotation3D;
        m_eActivateOn = ActivationEnum.Explicitly;
        m_eActivationAction = ActivationActionEnum.Live;
        m_eDeactivateOn = DeactivationEnum.PageInvisible;
        m_eDeactivationAction = ActivationActionEnum.Uninstantiated;
        m_bDisplayToolbar = true;
        m_bDisplayProperties = false;
        m_bTransparent = false;
      }

      internal Activation3D(Annotation3D pAnnotation3D, PDFDictionary pDict):this(pAnnotation3D)
      {
        // A null dictionary or annotation leaves every default in place and m_oDictionary null.
        if (pDict != null && m_oAnnotation3D != null)
        {          
          // Stored before the document check, so the Transparent setter can still write into this
          // dictionary even when no Document is available.
          m_oDictionary = pDict;

          // Each value passes through doc.GetXRefItem before its type is checked; without a
          // Document nothing is parsed.
          Document doc = m_oAnnotation3D.Document as Document;
          if (doc == null)
            return;

          // load property values from pdf

          PDFName pName;

          pName = doc.GetXRefItem(pDict[KEY_A]) as PDFName;
          if (pName != null)
          {
            // Any name other than PO or PV, including XA, gives Explicitly; a missing or non-name
            // value keeps the constructor default, which is also Explicitly.
            switch (pName.Value)
            {
              case VALUE_A_PO: m_eActivateOn = ActivationEnum.PageOpen; break;
              case VALUE_A_PV: m_eActivateOn = ActivationEnum.PageVisible; break;
              case VALUE_A_XA:
              default: m_eActivateOn = ActivationEnum.Explicitly; break;
            }
          }

          pName = doc.GetXRefItem(pDict[KEY_AIS]) as PDFName;
          if (pName != null)
          {
            switch (pName.Value)
            {
              case VALUE_AIS_I: m_eActivationAction = ActivationActionEnum.Instantiated; break;
              case VALUE_AIS_L:
              default: m_eActivationAction = ActivationActionEnum.Live; break;
            }
          }

          pName = doc.GetXRefItem(pDict[KEY_D]) as PDFName;
          if (pName != null)
          {
            // There is no default branch, so an unrecognised name keeps PageInvisible from the
            // constructor.
            switch (pName.Value)
            {
              case VALUE_D_PC: m_eDeactivateOn = DeactivationEnum.PageClose; break;
              case VALUE_D_PI: m_eDeactivateOn = DeactivationEnum.PageInvisible; break;
              case VALUE_D_XD: m_eDeactivateOn = DeactivationEnum.Explicitly; break;
            }
          }

          pName = doc.GetXRefItem(pDict[KEY_DIS]) as PDFName;
          if (pName != null)
          {
            // An unrecognised name falls to Uninstantiated, the same as the constructor default.
            switch (pName.Value)
            {
              case VALUE_DIS_I: m_eDeactivationAction = ActivationActionEnum.Instantiated; break;
              case VALUE_DIS_L: m_eDeactivationAction = ActivationActionEnum.Live; break;
              case VALUE_DIS_U:
              default: m_eDeactivationAction = ActivationActionEnum.Uninstantiated; break;
            }
          }

          PDFBool pBool = doc.GetXRefItem(pDict[KEY_TB]) as PDFBool;
          if (pBool != null)
          {
            m_bDisplayToolbar = pBool.Value;
          }

          pBool = doc.GetXRefItem(pDict[KEY_NP]) as PDFBool;
          if (pBool != null)
          {
            m_bDisplayProperties = pBool.Value;
          }

          // Unlike TB and NP, a missing or non-boolean Transparent entry is reset to false
          // explicitly, which matches the constructor default.
          pBool = doc.GetXRefItem(pDict[KEY_TRANSPARENT]) as PDFBool;
          if (pBool != null)
          {
            m_bTransparent = pBool.Value;
          }
          else
          {
            m_bTransparent = false;
          }
        }
      }
  }
}
