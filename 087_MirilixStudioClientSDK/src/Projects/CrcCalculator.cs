/*
 * Computes a StudioCRC for a file or stream with CRC32.CalculateCRCStream. The stream overloads
 * rewind to position 0 before and after hashing, so callers can reuse the stream but must pass a
 * seekable one. The async methods do the work synchronously and return a completed task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public class CrcCalculator : ICrcCalculator
	{
		public async Task<StudioCRC> Calculate(string localPath)
		{
			try
			{
				using(var fs = new FileStream(localPath, FileMode.Open, FileAccess.Read))
				{
					var crc = await Calculate(fs);

					return crc;
				}
			}
			catch(FileNotFoundException ex)
			{
				throw new FileNotFoundException(
					$"CRCCalculator: '{localPath}' not found.",
					ex);
			}
		}

		public async Task<StudioCRC> Calculate(Stream stream)
		{
			stream.Position = 0;
			var crc = new StudioCRC(CRC32.CalculateCRCStream(stream));
			stream.Position = 0;
			var crcResult = await Task.FromResult(crc);
			return crcResult;
		}

		public StudioCRC CalculateNonAsync(string pLocalPath)
		{
			using(var stream = File.Open(pLocalPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return CalculateNonAsync(stream);
			}
		}

		public StudioCRC CalculateNonAsync(Stream pStream)
		{
			pStream.Position = 0;
			var result = new StudioCRC(CRC32.CalculateCRCStream(pStream));
			pStream.Position = 0;
			return result;
		}
	}
}
