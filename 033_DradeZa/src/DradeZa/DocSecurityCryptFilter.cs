/*
 * Reads a crypt filter dictionary once, in the constructor, and caches three values: the method
 * from CFM, the authentication event from AuthEvent and the key length from Length. Each entry
 * goes through m_oDoc.ovo and counts only if it has the expected PDF type. The read-only
 * properties return the cached values, so later edits to the dictionary are not seen.
 */
using DradeZa.PDFTypes;

namespace DradeZa
{
  internal class DocSecurityCryptFilter
  {
    internal enum AuthEventEnum
    {
      DocOpen,
      EFOpen
    }

    internal enum CFMEnum
    {
      None,
      V2,
      AESV2,
      AESV3
    }

    private Document m_oDoc;
    private PDFDictionary m_oDict;

    private CFMEnum m_eCFM;
    private AuthEventEnum m_eAuthEvent;
    /// <summary>
    /// -1 stands for a Length entry that is absent or is not a number.
    /// </summary>
    private int m_iLength = -1;

    internal DocSecurityCryptFilter(Document pDoc, PDFDictionary pDict)
    {
      m_oDoc = pDoc;
      m_oDict = pDict;
      InternalInit();
    }

    private void InternalInit()
    {
      var lValue = m_oDoc.ovo(m_oDict["CFM"]) as PDFName;

      if (lValue != null)
      {
        switch (lValue.Value)
        {
          case "None": m_eCFM = DocSecurityCryptFilter.CFMEnum.None; break;
          case "V2": m_eCFM = DocSecurityCryptFilter.CFMEnum.V2; break;
          case "AESV2":
            m_eCFM = DocSecurityCryptFilter.CFMEnum.AESV2;
            break;
          case "AESV3":
            m_eCFM = DocSecurityCryptFilter.CFMEnum.AESV3;
            break;
          // Unknown method names fall back to None, the same as an absent CFM.
          default: m_eCFM = DocSecurityCryptFilter.CFMEnum.None; break;
        }
      }
      else
      {
        m_eCFM = DocSecurityCryptFilter.CFMEnum.None;
      }

      lValue = m_oDoc.ovo(m_oDict["AuthEvent"]) as PDFName;

      if (lValue != null)
      {
        switch (lValue.Value)
        {
          case "DocOpen": m_eAuthEvent = DocSecurityCryptFilter.AuthEventEnum.DocOpen; break;
          // An unrecognised name matches no case and sets nothing, so the field keeps its default
          // DocOpen, the first enum member.
          case "EFOpen": m_eAuthEvent = DocSecurityCryptFilter.AuthEventEnum.EFOpen; break;
        }
      }
      else
      {
        m_eAuthEvent = DocSecurityCryptFilter.AuthEventEnum.DocOpen;
      }

      var lLength = m_oDoc.ovo(m_oDict["Length"]) as PDFNumber;

      if (lLength != null)
      {
        m_iLength = lLength.ValueInt;
      }
      else
      {
        m_iLength = -1;
      }
    }


    internal CFMEnum CFM
    {
      get { return m_eCFM; }
    }

    internal AuthEventEnum AuthEvent
    {
      get { return m_eAuthEvent; }
    }

    internal int Length
    {
      get { return m_iLength; }
    }
  }
}
