using System;

namespace DradeZa.Forms.Signature
{
    public interface ISignatureTimeStamp
    {
        /// <summary>
        /// Gets a value indicating whether or not the TimeStamp is valid..
        /// </summary>
        DigitalSignature.TimeStampStatus Status { get; }

        DateTime SigningTime { get; }

        /// <summary>
        /// String form next to SigningTime; use SigningTime when a DateTime is needed.
        /// </summary>
        string SigningTimeFormatted { get; }

        /// <summary>
        /// Gets the status message.
        /// </summary>
        string StatusMessage { get; }
        string Authority { get; }
    }
}
