namespace Mirilix.Studio.Client.SDK
{
	using System;
	using System.Globalization;

	/// <summary>
	/// A file's CRC32 as the Studio server and the client compare it. The server sends it either as an
	/// int (project items) or as its string form, eight lowercase hex digits (session documents, markups).
	/// </summary>
	public class StudioCRC : IEquatable<StudioCRC>
	{
		private readonly int value;

		public StudioCRC(int pCRC)
		{
			this.value = pCRC;
		}

		public StudioCRC(string pCRC)
		{
			if (pCRC == null)
			{
				throw new ArgumentNullException(nameof(pCRC));
			}

			this.value = unchecked((int)uint.Parse(pCRC.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}

		public int AsInt => this.value;

		public string AsString => unchecked((uint)this.value).ToString("x8", CultureInfo.InvariantCulture);

		public bool Equals(StudioCRC other) => other != null && this.value == other.value;

		public override bool Equals(object obj) => this.Equals(obj as StudioCRC);

		public override int GetHashCode() => this.value;
	}
}
