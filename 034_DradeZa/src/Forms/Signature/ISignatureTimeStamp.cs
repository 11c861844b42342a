using System;

namespace DradeZa.Forms.Signature
{
	/// <summary>
	/// Provides a read only timestamp for a PDF Signature.
	/// </summary>
	public interface ISignatureTimeStamp
	{
		DigitalSignature.TimeStampStatus Status { get; }
		/// <summary>
		/// SigningTime is only meaningful when Status reports a valid timestamp.
		/// </summary>
		DateTime SigningTime { get; }
		string SigningTimeFormatted { get; }
		string StatusMessage { get; }
		string Authority { get; }
	}
}
