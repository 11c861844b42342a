/*
 * Holds a camera read from a PRC stream and writes it back in the same field order. Read checks
 * the type code 742 and returns null on any other value. It then reads the shared content block,
 * the projection flag, three points and six doubles between Indent and Dedent calls on the reader.
 * Write emits the code and the same fields in the same sequence, so the two methods must change
 * together.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	using System;

	using Mirilix.Core.NORTEVEX.PRC.Types;
    #endregion

	/// <summary>
	/// Defines the PRCCamera.
	/// </summary>
	public class PRCCamera : PRCDataType
	{
		#region Properties
		public PRCContentPRCBase ContentPRCBase { get; private set; }

		public Boolean IsOrthographic { get; private set; }

		public BBVector3 Position { get; private set; }

		public BBVector3 LookAt { get; private set; }

		public BBVector3 UpVector { get; private set; }

		public double FOVx { get; private set; }

		public double FOVy { get; private set; }

		public double Ratio { get; private set; }

		public double NearClippingDistance { get; private set; }

		public double FarClippingDistance { get; private set; }

		public double ZoomFactor { get; private set; }
		#endregion

		#region Base Class
		#region Constructor
		public PRCCamera()
			: base(742u, true)
		{
			this.ContentPRCBase = null;
			this.IsOrthographic = false;
			this.Position = BBVector3.Zero;
			this.LookAt = BBVector3.Zero;
			this.UpVector = BBVector3.Zero;
			this.FOVx = 0.0;
			this.FOVy = 0.0;
			this.Ratio = 0.0;
			this.NearClippingDistance = 0.0;
			this.FarClippingDistance = 0.0;
			this.ZoomFactor = 0.0;
		}
		#endregion

		#region Methods
		#region Internal Methods
		internal static PRCCamera Read(PRCReader prcReader)
		{
			// The label goes to the reader along with the value. On a mismatch the code has
			// already been consumed when null is returned.
			if (prcReader.ReadUnsignedInteger("Camera(" + 742 + ")") != 742u)
				return null;

			prcReader.Indent("Camera");
			PRCCamera prcCamera = new PRCCamera();
			// ContentPRCBase.Read receives the camera itself and its referenceable flag, which the
			// base constructor set to true.
			prcCamera.ContentPRCBase = PRCContentPRCBase.Read(prcReader, prcCamera.IsReferenceable, prcCamera);
			prcCamera.IsOrthographic = prcReader.ReadBoolean("IsOrthographic");
			prcCamera.Position = prcReader.ReadPoint3D("Position");
			prcCamera.LookAt = prcReader.ReadPoint3D("LookAt");
			prcCamera.UpVector = prcReader.ReadPoint3D("UpVector");
			prcCamera.FOVx = prcReader.ReadDouble("FOVx");
			prcCamera.FOVy = prcReader.ReadDouble("FOVy");
			prcCamera.Ratio = prcReader.ReadDouble("Ratio");
			prcCamera.NearClippingDistance = prcReader.ReadDouble("NearClippingDistance");
			prcCamera.FarClippingDistance = prcReader.ReadDouble("FarClippingDistance");
			prcCamera.ZoomFactor = prcReader.ReadDouble("ZoomFactor");
			prcReader.Dedent("Camera");

			return prcCamera;
		}

		internal void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger(742u);
			// ContentPRCBase stays null on a camera built with the parameterless constructor and
			// never read, so Write needs an instance that came from Read.
			this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
			pWriter.WriteBoolean(this.IsOrthographic);
			pWriter.WritePoint3D(this.Position);
			pWriter.WritePoint3D(this.LookAt);
			pWriter.WritePoint3D(this.UpVector);
			pWriter.WriteDouble(this.FOVx);
			pWriter.WriteDouble(this.FOVy);
			pWriter.WriteDouble(this.Ratio);
			pWriter.WriteDouble(this.NearClippingDistance);
			pWriter.WriteDouble(this.FarClippingDistance);
			pWriter.WriteDouble(this.ZoomFactor);
		}
		#endregion
		#endregion
		#endregion
	}
}
