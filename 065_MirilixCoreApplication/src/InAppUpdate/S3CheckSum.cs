/*
 * Verifies a downloaded file against an S3-style ETag. Without a hyphen, the ETag is compared to
 * the file's plain hex digest. With one, the file is split into chunks that are hashed
 * concurrently. The chunk digests are concatenated in order, hashed again, and the chunk count is
 * appended after a hyphen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace Mirilix.Core.Application.InAppUpdate {
	public static class S3CheckSum {
		public static async Task<bool> VerifyMd5Hash(string downloadFilePath, string input) {
			var eTag = await CalculateETag(downloadFilePath, input, "md5");
			// The comparison is case-sensitive, so the expected value must be lowercase hex as
			// produced by HashToString.
			return eTag.Equals(input);
		}

		public static byte[] GetHash(this byte[] array, HashAlgorithm algorithm) {
			return algorithm.ComputeHash(array);
		}

		private static async Task<string> CalculateETag(string path, string input, string hashName) {
			if (input.Contains("-")) {
				// The chunk count is the text after the last hyphen; int.Parse throws if it is not
				// numeric.
				var numberOfChunks = int.Parse(input.Substring(input.LastIndexOf('-') + 1));
				return await CalculateMultipartETag(path, numberOfChunks, hashName);
			}

			using (var hashAlgorithm = HashAlgorithm.Create(hashName)) {
				if (hashAlgorithm == null) {
					throw new ArgumentException("must pass valid hash name", nameof(hashName));
				}
				using (var filestream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1024 * 1024 * 16)) {
					return HashToString(hashAlgorithm.ComputeHash(filestream));
				}
			}
		}

		private static async Task<string> CalculateMultipartETag(string path, int chunkCount, string hashName) {
			var length = new System.IO.FileInfo(path).Length;
			// The size is rounded to whole megabytes and is at least 1 MB. For example, a 20 MB
			// file with count 3 gives 6.67, rounded to 7 MB, which yields chunks of 7, 7 and 6.
			var estimatedChunkSizeInMB = Math.Max(1, Convert.ToInt32(length / (1024f * 1024f) / chunkCount));
			var chunkSize = estimatedChunkSizeInMB * 1024 * 1024;

			var taskList = new List<Task<byte[]>>();
			long offset = 0;

			var semaphore = new SemaphoreSlim(10, 10);
			while (offset < length) {
				var nextChunk = (int)Math.Min(length - offset, chunkSize);

				await semaphore.WaitAsync();
				taskList.Add(ComputeHashAsync(path, offset, nextChunk, hashName));
				semaphore.Release();
				// The offset advances by the full chunk size, so the last chunk is the shorter
				// remainder.
				offset += chunkSize;
			}


			// WhenAll keeps the results in submission order, which the concatenated digest depends
			// on.
			var md5s = await Task.WhenAll(taskList);

			IEnumerable<byte> etagBytes = new byte[] { };
			var j = 0;
			// Null results from empty reads are skipped and not counted in the suffix.
			foreach (byte[] bytes in md5s.Where(bytes => bytes != null)) {
				etagBytes = etagBytes.Concat(bytes);
				j++;
			}

			using (var hashAlgorithm = HashAlgorithm.Create(hashName)) {
				if (hashAlgorithm == null) {
					throw new ArgumentException("must pass valid hash name", nameof(hashName));
				}
				return HashToString(hashAlgorithm.ComputeHash(etagBytes.ToArray())) + "-" + j;
			}
		}

		private static async Task<byte[]> ComputeHashAsync(string path, long offset, int chunkSize, string hashName) {
			using (var hashAlgorithm = HashAlgorithm.Create(hashName)) {
				if (hashAlgorithm == null) {
					throw new ArgumentException("must pass valid hash name", nameof(hashName));
				}
				using (var stream = File.OpenRead(path)) {
					var buffer = new byte[chunkSize];
					stream.Seek(offset, SeekOrigin.Begin);
					var readBytes = await stream.ReadAsync(buffer, 0, chunkSize);
					if (readBytes > 0) {
						var result = hashAlgorithm.ComputeHash(buffer);
						hashAlgorithm.Dispose();
						return result;
					}
				}
			}

			return null;
		}

		private static string HashToString(byte[] input) {
			// Turns "AB-CD" into "abcd".
			return BitConverter.ToString(input).Replace("-", "").ToLower();
		}

		private static string CleanETag(string input) {
			// Keeps only letters, digits, spaces and hyphens.
			return Regex.Replace(input, @"[^a-zA-Z0-9 -]", "");
		}
	}
}
