/*
 * Holds a per-axis linear mapping of surface UV values, with an option to exchange the two axes,
 * plus a domain. Read fills a new instance from a PRCReader in a fixed order: an optional swap
 * flag, the domain, then the u/v A and B coefficients. Write emits the same values in the same
 * order, so both must be called with the same swap flag. Parameterize applies the mapping,
 * Unparameterize inverts it, and the Max/Min helpers apply it to the domain corners.
 */
using System;
using System.Linq;
using Mirilix.PRC.Sets;

using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface {
	/// <summary>
	/// PRC SurfaceUVParameterization class
	/// </summary>
	public class PRCSurfaceUVParameterization {
		private bool isSwapUV = false;
		private PRCDomain domain = null;
		/// <summary>
		/// Each axis maps as A * value + B, where A scales and B offsets.
		/// </summary>
		private Double uCoeffA;
		private Double vCoeffA;
		private Double uCoeffB;
		private Double vCoeffB;

		/// <summary>
		/// the swap UV
		/// </summary>
		public bool swapUV {
			get { return isSwapUV; }
			private set { isSwapUV = value; }
		}
		/// <summary>
		/// the domain
		/// </summary>
		public PRCDomain Domain {
			get { return domain; }
			private set { domain = value; }
		}
		/// <summary>
		/// the parameterization on u coefficient a
		/// </summary>
		public Double ParameterizationOnUCoeffA {
			get { return uCoeffA; }
			private set { uCoeffA = value; }
		}
		/// <summary>
		/// the parameterization on v coefficient a
		/// </summary>
		public Double ParameterizationOnVCoeffA {
			get { return vCoeffA; }
			private set { vCoeffA = value; }
		}
		/// <summary>
		/// the parameterization on u coefficient b
		/// </summary>
		public Double ParameterizationOnUCoeffB {
			get { return uCoeffB; }
			private set { uCoeffB = value; }
		}
		/// <summary>
		/// the parameterization on v coefficient b
		/// </summary>
		public Double ParameterizationOnVCoeffB {
			get { return vCoeffB; }
			private set { vCoeffB = value; }
		}

		/// <summary>
		/// Initializes the class
		/// </summary>
		public PRCSurfaceUVParameterization() { }

		internal static PRCSurfaceUVParameterization Read(PRCReader prcReader, bool readSwapUV = true) {
			PRCSurfaceUVParameterization parameterization = new PRCSurfaceUVParameterization();

			prcReader.Indent("SurfaceUVParameterization");

			// When the flag is not part of the data, nothing is read for it and the mapping stays
			// unswapped; Write must then be called with writeSwapUV false to produce matching
			// output.
			if (readSwapUV) parameterization.swapUV = prcReader.ReadBoolean("SwapUV");
			else parameterization.swapUV = false;

			parameterization.Domain = PRCDomain.ᐁ(prcReader);
			parameterization.ParameterizationOnUCoeffA = prcReader.ReadDouble("ParameterizationOnUCoeffA");
			parameterization.ParameterizationOnVCoeffA = prcReader.ReadDouble("ParameterizationOnVCoeffA");
			parameterization.ParameterizationOnUCoeffB = prcReader.ReadDouble("ParameterizationOnUCoeffB");
			parameterization.ParameterizationOnVCoeffB = prcReader.ReadDouble("ParameterizationOnVCoeffB");

			prcReader.Dedent("SurfaceUVParameterization");

			return parameterization;
		}

		internal void Write(PRCWriter prcWriter, bool writeSwapUV = true) {
			if (writeSwapUV) prcWriter.ᐁ(swapUV);

			Domain.ᐁ(prcWriter);

			prcWriter.ᐁ(ParameterizationOnUCoeffA);
			prcWriter.ᐁ(ParameterizationOnVCoeffA);
			prcWriter.ᐁ(ParameterizationOnUCoeffB);
			prcWriter.ᐁ(ParameterizationOnVCoeffB);
		}

		/// <summary>
		/// Example without swap: uCoeffA 2, uCoeffB 1 and input U 3 give U 7. With swap, the u
		/// result lands in V and the v result lands in U.
		/// </summary>
		internal UVPair Parameterize(UVPair uv) {
			UVPair result = new UVPair();

			if (!swapUV) {
				result.U = this.uCoeffA * uv.U + this.uCoeffB;
				result.V = this.vCoeffA * uv.V + this.vCoeffB;
			} else {
				result.V = this.uCoeffA * uv.U + this.uCoeffB;
				result.U = this.vCoeffA * uv.V + this.vCoeffB;
			}

			return result;
		}

		/// <summary>
		/// Solves each mapping for its input, so applying this to the result of Parameterize gives
		/// the input back. For example, 7 with A 2 and B 1 gives (7 - 1) / 2 = 3. Under swap, the
		/// input's V is solved with the u coefficients. A zero A coefficient gives infinity or NaN,
		/// not an exception.
		/// </summary>
		internal UVPair Unparameterize(UVPair uv) {

			if(!swapUV) return new UVPair((uv.U - this.uCoeffB) / this.uCoeffA, (uv.V - this.vCoeffB) / this.vCoeffA);
			else return new UVPair((uv.V - this.uCoeffB) / this.uCoeffA, (uv.U - this.vCoeffB) / this.vCoeffA);
		}

		/// <summary>
		/// Domain is null until Read sets it. With a negative A coefficient, the mapped Max lies
		/// below the mapped Min on that axis.
		/// </summary>
		internal UVPair ParameterizedMax() {
			return this.Parameterize(this.domain.Max);
		}
		internal UVPair ParameterizedMin() {
			return this.Parameterize(this.domain.Min);
		}
	}
}
