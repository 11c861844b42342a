using System;
using System.Drawing;

using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI
{
	/// <summary>
	/// GDI+ implementation of <see cref="IPDFMatrix"/>.
	/// </summary>
	/// <exclude />
	public class PDFMatrixGDI : IPDFMatrix
	{
        private Matrix ATransform;

		/// <summary>
		/// Default constructor
		/// </summary>
		public PDFMatrixGDI()
		{
			this.ATransform = new Matrix();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PDFMatrixGDI(float[] pElements)
		{
			// pElements must hold at least six values in the order m11, m12, m21, m22, dx, dy.
			this.ATransform = new Matrix(pElements[0], pElements[1], pElements[2], pElements[3], pElements[4], pElements[5]);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PDFMatrixGDI(float m11, float m12, float m21, float m22, float m31, float m32)
		{
			this.ATransform = new Matrix(m11, m12, m21, m22, m31, m32);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PDFMatrixGDI(Matrix pMatrix)
		{
			// The matrix is wrapped, not copied; disposing this object disposes the caller's
			// matrix.
			this.ATransform = pMatrix;
		}

		#region IPDFMatrix Members

		/// <summary>
		/// Clone this instance
		/// </summary>
		public IPDFMatrix Clone()
		{
			return new PDFMatrixGDI(this.ATransform.Clone());
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// After Dispose every other member throws, because the field is null.
			this.ATransform.Dispose();
			this.ATransform = null;
		}

        /// <summary>
        /// Transform matrix
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return this.ATransform;
            }
            set
            {
                this.ATransform = value;
            }
        }

		/// <summary>
		/// An array of six elements that represent the elements of this Matrix.
		/// </summary>
		public float[] Elements
		{
			get
			{
				return this.ATransform.Elements;
			}
		}

		/// <summary>
		/// This property is true if this Matrix is the identity Matrix; otherwise, false.
		/// </summary>
		public bool IsIdentity
		{
			get
			{
				return this.ATransform.IsIdentity;
			}
		}

		/// <summary>
		/// This property is true if this Matrix can be inverted; otherwise, false.
		/// </summary>
		public bool IsInvertible
		{
			get
			{
				return this.ATransform.IsInvertible;
			}
		}

		/// <summary>
		/// This method invert this Matrix, if it is invertible.
		/// </summary>
		public void Invert()
		{
			this.ATransform.Invert();
		}

        /// <summary>
        /// Multiplies this Matrix by the matrix specified in the pMatrix parameter
		/// by prepending the specified Matrix.
        /// </summary>
        public void Multiply(IPDFMatrix matrix)
        {
            // The argument must be a PDFMatrixGDI; any other IPDFMatrix gives a null reference
            // exception. GDI+ prepends by default.
            this.ATransform.Multiply((matrix as PDFMatrixGDI).ATransform);
        }

		/// <summary>
		/// Multiplies this Matrix by the matrix specified in the pMatrix parameter in the order specified in the order parameter.
		/// </summary>
		/// <param name="matrix">Matrix to multiply by</param>
		/// <param name="order">Order of the multiplication</param>
		public void Multiply(IPDFMatrix matrix, MatrixOrder order)
		{
            // Like the single-argument overload, this needs a PDFMatrixGDI argument.
            this.ATransform.Multiply((matrix as PDFMatrixGDI).ATransform, order);
		}

		/// <summary>
		/// This method resets this Matrix to the identity matrix.
		/// </summary>
		public void Reset()
		{
			this.ATransform.Reset();
		}
        		 
		/// <summary>
		/// Applies a rotation about the origin to this Matrix by prepending the rotation.
		/// </summary>
		public void Rotate(float angle)
		{
			this.ATransform.Rotate(angle);
		}

		/// <summary>
		/// Applies a rotation about the specified point to this Matrix by prepending the rotation.
		/// </summary>
		/// <param name="angle">Angle of the rotation, in degrees</param>
		/// <param name="point">Center of the rotation</param>
		public void RotateAt(float angle, PointF point)
		{
			this.ATransform.RotateAt(angle, point);
		}

		/// <summary>
		/// Applies the specified scale vector to this Matrix by prepending the scale vector.
		/// </summary>
		public void Scale(float scaleX, float scaleY)
		{
			this.ATransform.Scale(scaleX, scaleY);
		}

        /// <summary>
        /// Multiplies each Point structure of an array by this Matrix.
        /// </summary>
        /// <param name="pts">Points to transform</param>
		/// <seealso cref="Matrix.TransformPoints"/>
        public void TransformPoints(Point[] pts)
        {
            this.ATransform.TransformPoints(pts);
        }
		
		/// <summary>
		/// Multiplies each Point structure of an array by this Matrix.
		/// </summary>
		/// <param name="pts">Points to transform</param>
        /// <seealso cref="Matrix.TransformPoints"/>
		public void TransformPoints(PointF[] pts)
		{
			this.ATransform.TransformPoints(pts);
		}
         		
		/// <summary>
		/// Applies a translation to this Matrix by prepending the translation.
		/// </summary>
		/// <param name="offsetX" type="Single">The x value by which to translate this Matrix.</param>
		/// <param name="offsetY" type="Single">The y value by which to translate this Matrix.</param>
		public void Translate(float offsetX, float offsetY)
		{
			this.ATransform.Translate(offsetX, offsetY);
		}

        /// <summary>
        /// Return the minimum scaled value.
        /// </summary>
        public float GetScale()
        {
            // Elements are m11, m12, m21, m22, dx, dy, so this compares m11 with
            // m22. For example, [2,0,0,3,0,0] gives 2.
            float[] lValues = this.ATransform.Elements;

            float lScaleX = Math.Abs(lValues[0]);
            float lScaleY = Math.Abs(lValues[3]);

            return (lScaleX < lScaleY) ? lScaleX : lScaleY;
        }
      
        #endregion
    }
}
