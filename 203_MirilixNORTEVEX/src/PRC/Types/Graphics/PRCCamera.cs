/*
 * Reads and writes a camera: the type code, the shared content base, a projection flag, three
 * points for position, target and up direction, then six doubles from field of view to zoom
 * factor. Write emits the fields in the same order Read consumes them, so the two must change
 * together to keep a written camera readable.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using Mirilix.NORTEVEX.PRC.Types.Topology;

  public class PRCCamera : PRCDataType
  {
    #region Properties

    public PRCContentPRCBase ContentPRCBase { get; private set; }

    public bool IsOrthographic { get; private set; }

    public BBVector3 Position { get; private set; }

    public BBVector3 LookAt { get; private set; }

    public BBVector3 UpVector { get; private set; }

    public double FOVx { get; private set; }

    public double FOVy { get; private set; }

    public double Ratio { get; private set; }

    public double NearClippingDistance { get; private set; }

    public double FarClippingDistance { get; private set; }

    public double ZoomFactor { get; private set; }
    #endregion Properties

    /// <summary>
    /// The constructor zeroes every field and leaves ContentPRCBase null until Read fills it.
    /// </summary>
    public PRCCamera()
        : base((uint)PRCTypeCodes.PRCCamera, true)
    {
      this.ContentPRCBase = null;
      this.IsOrthographic = false;
      this.Position = BBVector3.Zero;
      this.LookAt = BBVector3.Zero;
      this.UpVector = BBVector3.Zero;
      this.FOVx = 0;
      this.FOVy = 0;
      this.Ratio = 0;
      this.NearClippingDistance = 0;
      this.FarClippingDistance = 0;
      this.ZoomFactor = 0;
    }

    internal static PRCCamera Read(PRCReader prcReader)
    {
      // The code is always consumed; a mismatch returns null without reading further.
      var r = prcReader.ReadUnsignedInteger("Camera(" + (uint)PRCTypeCodes.PRCCamera + ")");
      if (r != (uint)PRCTypeCodes.PRCCamera)
      {
        return null;
      }

      prcReader.Indent("Camera");
      var c = new PRCCamera();
      c.ContentPRCBase = PRCContentPRCBase.Read(prcReader, c.IsReferenceable, c);
      c.IsOrthographic = prcReader.ReadBoolean("IsOrthographic");
      c.Position = prcReader.ReadPoint3D("Position");
      c.LookAt = prcReader.ReadPoint3D("LookAt");
      c.UpVector = prcReader.ReadPoint3D("UpVector");
      c.FOVx = prcReader.ReadDouble("FOVx");
      c.FOVy = prcReader.ReadDouble("FOVy");
      c.Ratio = prcReader.ReadDouble("Ratio");
      c.NearClippingDistance = prcReader.ReadDouble("NearClippingDistance");
      c.FarClippingDistance = prcReader.ReadDouble("FarClippingDistance");
      c.ZoomFactor = prcReader.ReadDouble("ZoomFactor");
      prcReader.Dedent("Camera");
      return c;
    }

    internal void Write(PRCWriter pWriter)
    {
      // Unlike Read, which checks the code, Write always emits it first, so a written camera reads
      // back through Read.
      pWriter.WriteUnsignedInteger((uint)PRCTypeCodes.PRCCamera);
      // Write expects ContentPRCBase to be set, as Read sets it; a camera made with the
      // constructor alone still has it null here.
      this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
      pWriter.Write(this.IsOrthographic);
      pWriter.Write(this.Position);
      pWriter.Write(this.LookAt);
      pWriter.Write(this.UpVector);
      pWriter.Write(this.FOVx);
      pWriter.Write(this.FOVy);
      pWriter.Write(this.Ratio);
      pWriter.Write(this.NearClippingDistance);
      pWriter.Write(this.FarClippingDistance);
      pWriter.Write(this.ZoomFactor);
    }
  }
}
