/*
 * Wraps a curve field that is either stored inline or refers by index to a curve read earlier,
 * with the topology context's curve dictionary as the shared table. Inline curves are registered
 * under the next 1-based index as they are read, and GetCurve later resolves either form through
 * the same dictionary.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
  using Mirilix.NORTEVEX.PRC.Types.Topology;

  public class PRCPtrCurve
  {
    #region Properties

    public bool IsReference { get; private set; }

    public APRCCurve ActualEntity { get; private set; }

    public uint EntityId { get; private set; }
    #endregion Properties

    public PRCPtrCurve()
    {
      this.IsReference = false;
      this.ActualEntity = null;
      this.EntityId = 0;
    }

    internal static PRCPtrCurve Read(PRCReader prcReader, PRCTopoContext pCtx)
    {
      var ptrCurve = new PRCPtrCurve();

      prcReader.Indent("PtrCurve");

      // --------------------------------
      ptrCurve.IsReference = prcReader.ReadBoolean("IsReference");
      if (!ptrCurve.IsReference)
      {
        // The index is taken and its slot held before the curve is read, because reading it can add
        // nested curves to the dictionary.
        var index = pCtx.CurveReferenceDictionary.Count + 1;
        pCtx.CurveReferenceDictionary[index] = null;
        ptrCurve.ActualEntity = APRCCurve.Read(prcReader, pCtx);

        if (ptrCurve.ActualEntity != null)
        {
          // A curve that comes back null keeps its slot, left null.
          pCtx.CurveReferenceDictionary[index] = ptrCurve.ActualEntity;
        }
      }
      else
      {
        // A reference carries only this index; the curve itself is resolved through GetCurve.
        ptrCurve.EntityId = prcReader.ReadUnsignedInteger("Index");
        var curve = pCtx.CurveReferenceDictionary[(int)ptrCurve.EntityId];
      }

      prcReader.Dedent("PtrCurve");

      return ptrCurve;
    }

    internal bool IsEmpty()
    {
      // True only for an inline curve whose read returned null; a reference never counts as empty.
      return !this.IsReference && this.ActualEntity == null;
    }

    internal APRCCurve GetCurve(PRCTopoContext pCtx)
    {
      if (this.IsReference)
      {
        var reference = pCtx.CurveReferenceDictionary[(int)this.EntityId];
        return reference;
      }
      else
      {
        return this.ActualEntity;
      }
    }
  }
}
