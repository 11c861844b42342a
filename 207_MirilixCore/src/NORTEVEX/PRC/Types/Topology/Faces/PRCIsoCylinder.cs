/*
 * Reads an iso cylinder face: after an optional type check, it numbers the face from a static
 * counter and decodes its boundary with PRCContentCompressedIsoFace.Read, passing itself for the
 * normal and curve building.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
   public class PRCIsoCylinder : APRCCompressedFace
   {
      private const uint SurfaceCylinder = 3;

      public static int m_iIsoCylinderCount = 0;

      /* Constructor properties */

      #region accessors

      public PRCContentCompressedIsoFace Boundary { get; private set; }

      #endregion

      /* Constructor properties */

      public PRCIsoCylinder(PRCCompressedShell pShell):base(SurfaceCylinder, pShell)
      {
         Boundary = null;
      }


      internal static PRCIsoCylinder Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
      {
         // With pReadType false, no type is read here; otherwise a non-cylinder type is consumed
         // and null is returned.
         if (pReadType && prcReader.ReadCompressedEntityType() != SurfaceCylinder)
         {
            return null;
         }

         prcReader.Indent("IsoCylinder");
         PRCIsoCylinder isoCylinder = new PRCIsoCylinder(pShell);
         isoCylinder.m_iCount = m_iIsoCylinderCount++;

         isoCylinder.Boundary = PRCContentCompressedIsoFace.Read(prcReader, pShell.CyrariaData.BodyData, isoCylinder);
         prcReader.Dedent("IsoCylinder");

         return isoCylinder;
      }
   }
}
