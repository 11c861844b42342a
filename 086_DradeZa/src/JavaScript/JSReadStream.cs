/*
 * Gives script hex-encoded reads over a stream: read returns up to count bytes as two lowercase
 * hex digits per byte, reading at most 81920 bytes at a time. It disposes the stream once a Read
 * returns 0, after which read returns an empty string. Close disposes the stream early from host
 * code, and GetBytes copies what remains into an array.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.ClearScript;


namespace DradeZa.JavaScript
{
	public class JSReadStream
	{
		private Stream m_oStream;

		internal JSReadStream(Stream pStream)
		{
			this.m_oStream = pStream;
		}

		public string read(int count)
		{
			if (this.m_oStream != null)
			{
				if (count < 0)
				{
					throw new ArgumentOutOfRangeException("count");
				}
				const int chunkSize = 81920;
				byte[] buffer = new byte[Math.Min(count, chunkSize)];
				StringBuilder stringBuilder = new StringBuilder();
				// Starting at -1 lets the loop run at least once. With count 0 the loop does not
				// run, so bytesRead stays -1 and the stream is not closed.
				int bytesRead = -1;
				int totalRead = 0;
				while (bytesRead != 0 && totalRead < count)
				{
					bytesRead = this.m_oStream.Read(buffer, 0, Math.Min(buffer.Length, count - totalRead));
					for (int i = 0; i < bytesRead; i++)
					{
						string hex = Convert.ToString(buffer[i], 16);
						// A byte below 16 gives one digit, so a 0 is put first: 10 becomes "a" and
						// is written as "0a", keeping two digits per byte.
						if (hex.Length == 1)
						{
							stringBuilder.Append('0');
						}
						stringBuilder.Append(hex);
					}
					totalRead += bytesRead;
				}
				if (bytesRead == 0)
				{
					this.m_oStream.Dispose();
					this.m_oStream = null;
				}
				return stringBuilder.ToString();
			}
			return string.Empty;
		}

		[ScriptMember(ScriptAccess.None)]
		public void Close()
		{
			if (this.m_oStream != null)
			{
				this.m_oStream.Dispose();
				this.m_oStream = null;
			}
		}

		internal byte[] GetBytes()
		{
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				this.m_oStream.CopyTo(memoryStream);
				result = memoryStream.ToArray();
			}
			return result;
		}
	}
}
