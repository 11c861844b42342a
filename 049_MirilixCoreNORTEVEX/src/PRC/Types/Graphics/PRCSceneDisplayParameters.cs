/*
 * Scene display settings with type code 741: an active flag, lights, an optional camera, an
 * optional rotation centre, clipping planes, line style indices and per-type style pairs. Read
 * consumes these in stream order, using APRCLight.Read, PRCCamera.Read and PRCSurfacePlane.Read
 * for the nested entries. Write emits the same order, with each count and flag placed before the
 * data it governs. Fields whose presence flag is false keep their constructor defaults, and Write
 * uses the same flags to decide what to emit.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	using System;
	using System.Collections.Generic;

	using Mirilix.Core.NORTEVEX.PRC.Types;
	using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
    #endregion

	/// <summary>
	/// Defines the PRCSceneDisplayParameters.
	/// </summary>
	public class PRCSceneDisplayParameters : PRCDataType
	{
		#region Properties
		public PRCContentPRCBase ContentPRCBase { get; private set; }

		public Boolean IsActive { get; private set; }

		public uint LightCount { get; private set; }

		public APRCLight[] Lights { get; private set; }

		public Boolean CameraDefined { get; private set; }

		public PRCCamera Camera { get; private set; }

		public Boolean RotationCenterDefined { get; private set; }

		public BBVector3 RotationCenter { get; private set; }

		public uint ClippingPlaneCount { get; private set; }

		public PRCSurfacePlane[] ClippingPlanes { get; private set; }

		public uint BackgroundLineStyleIndex { get; private set; }

		public uint DefaultLineStyleIndex { get; private set; }

		public uint DefaultStylesPerType { get; private set; }

		public uint[] TypeStylePairs { get; private set; }

		public bool AbsolutePositions { get; private set; }
		#endregion

		#region Base Class
		#region Constructor
		public PRCSceneDisplayParameters()
			: base(741u, true)
		{
			this.ContentPRCBase = null;
			this.IsActive = false;
			this.LightCount = 0u;
			this.Lights = null;
			this.CameraDefined = false;
			this.Camera = null;
			this.RotationCenterDefined = false;
			this.RotationCenter = BBVector3.Zero;
			this.ClippingPlaneCount = 0u;
			this.ClippingPlanes = null;
			this.BackgroundLineStyleIndex = 0u;
			this.DefaultLineStyleIndex = 0u;
			this.DefaultStylesPerType = 0u;
			this.TypeStylePairs = null;
			this.AbsolutePositions = false;
		}
		#endregion

		#region Methods
		#region Internal Methods
		internal static PRCSceneDisplayParameters Read(PRCReader prcReader, bool pReadType = true)
		{
			// PRCMarkupView passes true, so the code is checked here; a caller that has already
			// consumed it would pass false instead.
			if (pReadType && prcReader.ReadUnsignedInteger("SceneDisplayParameters(" + 741 + ")") != 741u)
				return null;

			prcReader.Indent("sceneDisplayParameters");

			// Preparing the object
			PRCSceneDisplayParameters prcSceneDisplayParameters = new PRCSceneDisplayParameters();

			// Reading the data
			prcSceneDisplayParameters.ContentPRCBase = PRCContentPRCBase.Read(prcReader, prcSceneDisplayParameters.IsReferenceable, prcSceneDisplayParameters);
			prcSceneDisplayParameters.IsActive = prcReader.ReadBoolean("IsActive");
			prcSceneDisplayParameters.LightCount = prcReader.ReadUnsignedInteger("LightCount");
			List<APRCLight> lights = new List<APRCLight>();
			for (uint i = 0u; i < prcSceneDisplayParameters.LightCount; ++i)
				lights.Add(APRCLight.Read(prcReader));
			prcSceneDisplayParameters.Lights = lights.ToArray();
			prcSceneDisplayParameters.CameraDefined = prcReader.ReadBoolean("CameraDefined");
			// The camera is read only when the flag is set, and PRCCamera.Read checks its own 742
			// code again.
			if (prcSceneDisplayParameters.CameraDefined)
				prcSceneDisplayParameters.Camera = PRCCamera.Read(prcReader);
			prcSceneDisplayParameters.RotationCenterDefined = prcReader.ReadBoolean("RotationCenterDefined");
			if (prcSceneDisplayParameters.RotationCenterDefined)
				prcSceneDisplayParameters.RotationCenter = prcReader.ReadPoint3D("RotationCenter");
			prcSceneDisplayParameters.ClippingPlaneCount = prcReader.ReadUnsignedInteger("ClippingPlaneCount");
			List<PRCSurfacePlane> clippingPlanes = new List<PRCSurfacePlane>();
			for (uint i = 0u; i < prcSceneDisplayParameters.ClippingPlaneCount; ++i)
				clippingPlanes.Add(PRCSurfacePlane.Read(prcReader, true));
			prcSceneDisplayParameters.ClippingPlanes = clippingPlanes.ToArray();
			// Both line style indices are stored one-based and kept zero-based; Write adds one
			// back.
			prcSceneDisplayParameters.BackgroundLineStyleIndex = prcReader.ReadUnsignedInteger("BackgroundLineStyleIndex+1") - 1u;
			prcSceneDisplayParameters.DefaultLineStyleIndex = prcReader.ReadUnsignedInteger("DefaultLineStyleIndex+1") - 1u;
			prcSceneDisplayParameters.DefaultStylesPerType = prcReader.ReadUnsignedInteger("DefaultStylesPerType");
			List<uint> typeStylePairs = new List<uint>();
			for (uint k = 0u; k < prcSceneDisplayParameters.DefaultStylesPerType; ++k)
			{
				// TypeStylePairs is a flat array: for pair k, element 2k is a type read as is and
				// element 2k+1 is a style index made zero-based. With DefaultStylesPerType 2, the
				// reader labels are [0], [1]-1, [2], [3]-1, and the array has four entries.
				long i = 2L * k;
				typeStylePairs.Add(prcReader.ReadUnsignedInteger("TypeStylePairs[" + i + "]"));
				typeStylePairs.Add(prcReader.ReadUnsignedInteger("TypeStylePairs[" + (i + 1) + "]-1") - 1);
			}
			prcSceneDisplayParameters.TypeStylePairs = typeStylePairs.ToArray();
			prcSceneDisplayParameters.AbsolutePositions = prcReader.ReadBoolean("AbsolutePositions");
			prcReader.Dedent("SceneDisplayParameters");

			return prcSceneDisplayParameters;
		}

		/// <summary>
		/// Write needs Lights, ClippingPlanes and TypeStylePairs to be non-null arrays and, when
		/// its flag is set, a non-null Camera; an instance from Read meets this. Each light's own
		/// Write is called, and for the light kinds shown that call throws NotSupportedException.
		/// </summary>
		internal void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger(741u);
			this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
			pWriter.WriteBoolean(this.IsActive);
			pWriter.WriteUnsignedInteger(this.LightCount);
			foreach (APRCLight paprcLight in this.Lights)
				paprcLight.Write(pWriter);
			pWriter.WriteBoolean(this.CameraDefined);
			if (this.CameraDefined)
				this.Camera.Write(pWriter);
			pWriter.WriteBoolean(this.RotationCenterDefined);
			if (this.RotationCenterDefined)
				pWriter.WritePoint3D(this.RotationCenter);
			pWriter.WriteUnsignedInteger(this.ClippingPlaneCount);
			foreach (PRCSurfacePlane clippingPlane in this.ClippingPlanes)
				clippingPlane.Write(pWriter);
			pWriter.WriteUnsignedInteger(this.BackgroundLineStyleIndex + 1);
			pWriter.WriteUnsignedInteger(this.DefaultLineStyleIndex + 1);
			pWriter.WriteUnsignedInteger(this.DefaultStylesPerType);
			// k steps by two through the flat array. With DefaultStylesPerType 3 it takes 0, 2 and
			// 4 and writes six values, adding one back to each style index.
			for (long k = 0; k < 2L * this.DefaultStylesPerType; k += 2)
			{
				pWriter.WriteUnsignedInteger(this.TypeStylePairs[k]);
				pWriter.WriteUnsignedInteger(this.TypeStylePairs[k + 1] + 1u);
			}
			pWriter.WriteBoolean(this.AbsolutePositions);
		}
		#endregion
		#endregion
		#endregion
	}
}
