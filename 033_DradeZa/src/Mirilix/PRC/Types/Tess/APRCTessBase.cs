using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics3D;
using DradeZa.Annotations;
using DradeZa.Util;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Tess {
	/// <summary>
	/// PRC APRCTessBase class
	/// </summary>
	public abstract class APRCTessBase : PRCDataType {
		/// true if the coordinates have been calculated
		private bool isCalculated = false;
		/// the coordinates count
		private uint coordinatesCount;
		/// the coordinates/positions
		private double[] coordinates;

		/// <summary>
		/// true if the coordinates have been calculated
		/// </summary>
		public bool IsCalculated {
			get { return isCalculated; }
			protected set { isCalculated = value; }
		}
		/// <summary>
		/// the coordinates count
		/// </summary>
		public uint CoordinatesCount {
			get { return coordinatesCount; }
			protected set { coordinatesCount = value; }
		}
		/// <summary>
		/// the coordinates
		/// </summary>
		public double[] Coordinates {
			get { return coordinates; }
			protected set { coordinates = value; }
		}

		/// <summary>
		/// Initializes the class
		/// </summary>
		/// <param name="type">the type</param>
		public APRCTessBase(uint type)
			: base(type, false) {
			IsCalculated = false;
			CoordinatesCount = 0;
			Coordinates = null;
		}

		/// <summary>
		/// read the base data
		/// </summary>
		/// <param name="prcReader">the PRC reader</param>
		protected void ReadBase(PRCReader prcReader) {
			FileStructure = prcReader.CurrentFileStructure;
			IsCalculated = prcReader.ReadBoolean();
			CoordinatesCount = prcReader.ReadUnsignedInteger();
			List<double> coordinateList = new List<double>();
			for (uint i = 0; i < CoordinatesCount; i++) {
				coordinateList.Add(prcReader.ReadDouble());
			}
			Coordinates = coordinateList.ToArray();
		}
		/// <summary>
		/// write the base data
		/// </summary>
		/// <param name="pWriter">the PRC writer</param>
		protected void WriteBase(PRCWriter pWriter) {
			pWriter.ᐁ(IsCalculated);
			pWriter.WriteUnsignedInteger((UInt32)CoordinatesCount);
			for (int i = 0; i < CoordinatesCount; i++) {
				pWriter.ᐁ((Double)Coordinates[i]);
			}
		}

		/// <summary>
		/// build a part
		/// </summary>
		/// <param name="pDevice">the device</param>
		/// <param name="pAnnotation3D">the 3D annotation</param>
		/// <param name="pParentName">the parent name</param>
		/// <param name="pParentTransform">the parent transform</param>
		/// <param name="pVisibility">the visibility</param>
		/// <param name="pShaders">the shaders</param>
		/// <returns>the APart3D</returns>
		internal abstract APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, string pParentName, Matrix pParentTransform, ModelVisible pVisibility, List<Shader3D> pShaders = null);

		internal abstract void Write(PRCWriter pWriter);

		/// <summary>
		/// read a tessellation of the type given in the data
		/// </summary>
		/// <param name="prcReader">the PRC reader</param>
		/// <returns>the tessellation, or null for an unknown type</returns>
		internal static APRCTessBase ReadTess(PRCReader prcReader) {
			UInt32 tessType = prcReader.ReadUnsignedInteger("TessType");

			switch (tessType) {
				case 175:
					PDFUtil.Report.MsgSilent("Tess3DWire");
					return PRCTess3DWire.ᐁ(prcReader, false);
				case 176:
					PDFUtil.Report.MsgSilent("TessMarkup");
					return PRCTessMarkup.ᐁ(prcReader, false);
				case 172:
					PDFUtil.Report.MsgSilent("Tess3D");
					return PRCTess3D.ᐁ(prcReader, false);
				case 173:
					PDFUtil.Report.MsgSilent("Tess3DCompressed");
					return PRCTess3DCompressed.Read(prcReader, false);
				default:
					prcReader.WriteString("no tess of type " + tessType + ", returning null");
					return null;
			}
		}
	}
}
