/*
 * A directional light reads the shared light fields, then a direction as three doubles X, Y and Z,
 * then an intensity double.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
  using System;

  public class PRCDirectionalLight : APRCLight
  {
    #region Properties

    public BBVector3 Direction { get; private set; }

    public double Intensity { get; private set; }
    #endregion Properties

    public PRCDirectionalLight()
        : base((uint)PRCTypeCodes.PRCDirectionalLight)
    {
      this.Direction = BBVector3.Zero;
      this.Intensity = 0;
    }

    internal static PRCDirectionalLight Read(PRCReader prcReader)
    {
      var l = new PRCDirectionalLight();
      l.ReadBase(prcReader);
      // These reads carry no labels and open no Indent block, unlike the camera and material
      // readers.
      var x = prcReader.ReadDouble();
      var y = prcReader.ReadDouble();
      var z = prcReader.ReadDouble();
      l.Direction = new BBVector3(x, y, z);
      l.Intensity = prcReader.ReadDouble();
      return l;
    }

    internal override void Write(PRCWriter pWriter)
    {
      throw new NotImplementedException();
    }
  }
}
