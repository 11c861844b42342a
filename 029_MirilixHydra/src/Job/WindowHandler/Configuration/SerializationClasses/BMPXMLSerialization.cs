/*
 * Wraps a Bitmap so it can be turned into bytes and back. The BMPBytes getter encodes the held
 * bitmap as JPEG at quality 75, and the setter decodes bytes into a new Bitmap that the Bitmap
 * property returns. Width and Height are filled only by the constructor that takes a bitmap. The
 * setter leaves them unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;

namespace Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses
{
	public class BMPXMLSerialization
	{
		public int Width;
		public int Height;
		private Bitmap bitmapObject;

		public BMPXMLSerialization()
		{
			bitmapObject = null;
		}

		public BMPXMLSerialization(Bitmap bmpToSerialize)
		{
			this.bitmapObject = bmpToSerialize;
			this.Width = bmpToSerialize.Width;
			this.Height = bmpToSerialize.Height;
		}

		public byte[] BMPBytes
		{
			get
			{
				MemoryStream memStream;
				byte[] bitmapInBytes;
				ImageCodecInfo myImageCodecInfo;
				Encoder myEncoder;
				EncoderParameter myEncoderParameter;
				EncoderParameters myEncoderParameters;


				memStream = new MemoryStream();

				myImageCodecInfo = null;
				ImageCodecInfo[] encoders;
				encoders = ImageCodecInfo.GetImageEncoders();
				for (int j = 0; j < encoders.Length; ++j)
				{
					// Takes the first installed encoder whose codec name contains JPEG, so the
					// bytes are JPEG data whatever the class name says.
					if (encoders[j].CodecName.IndexOf("JPEG") != -1)
					{
						myImageCodecInfo = encoders[j];
						break;
					}
				}

				myEncoder = Encoder.Quality;


				myEncoderParameters = new EncoderParameters();
				myEncoderParameter = new EncoderParameter(myEncoder, (long)75);
				myEncoderParameters.Param[0] = myEncoderParameter;
				bitmapObject.Save(memStream, myImageCodecInfo, myEncoderParameters);

				int length;
				// The whole encoded image is copied out of the stream into an array of exactly its
				// length, starting from position 0.
				length = Convert.ToInt32(memStream.Length);
				bitmapInBytes = new byte[length];
				memStream.Position = 0;
				memStream.Read(bitmapInBytes, 0, length);
				memStream.Close();

				return bitmapInBytes;
			}

			set
			{
				// The stream is left open because a GDI+ Bitmap built from a stream reads from it
				// for as long as the bitmap lives.
				MemoryStream BMPtream = new MemoryStream(value);
				bitmapObject = new Bitmap(BMPtream);
			}
		}

		[XmlIgnore]
		public Bitmap Bitmap
		{
			get
			{
				return bitmapObject;
			}
		}
	}
}
