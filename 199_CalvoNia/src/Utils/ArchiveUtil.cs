/*
 * Zips the whole contents of the targetPath directory into a new archive file at
 * resultArchivePath.
 */
namespace CalvoNia.Utils
{
    public static class ArchiveUtil
    {
        public static void GenerateArchive(string targetPath, string resultArchivePath)
        {
            System.IO.Compression.ZipFile.CreateFromDirectory(targetPath, resultArchivePath);
        }
    }
}
