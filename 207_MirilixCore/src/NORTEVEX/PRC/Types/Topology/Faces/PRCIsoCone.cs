/*
 * Reads an iso cone face whose four-curve boundary PRCContentCompressedIsoFace.Read decodes; the
 * cone passes itself so that code can use its surface type and geometry. Each read takes a log
 * number from a static counter starting at 0.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
   public class PRCIsoCone : APRCCompressedFace
   {
      private const uint SurfaceCone = 6;

      public static int m_iIsoConeCount = 0;

      /* Constructor properties */

      #region accessors

      public PRCContentCompressedIsoFace Boundary { get; private set; }

      #endregion

      /* Constructor properties */

      public PRCIsoCone(PRCCompressedShell pShell):base(SurfaceCone, pShell)
      {
         Boundary = null;
      }


      internal static PRCIsoCone Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
      {
         // When pReadType is set, the type is consumed from the stream even if it is not a cone,
         // and null is returned.
         if (pReadType && prcReader.ReadCompressedEntityType() != SurfaceCone)
         {
            return null;
         }

         prcReader.Indent("IsoCone");
         PRCIsoCone isoCone = new PRCIsoCone(pShell);
         isoCone.m_iCount = m_iIsoConeCount++;

         isoCone.Shell = pShell;

         isoCone.Boundary = PRCContentCompressedIsoFace.Read(prcReader, pShell.CyrariaData.BodyData, isoCone);
         prcReader.Dedent("IsoCone " + isoCone.m_iCount);

         return isoCone;
      }
   }
}
