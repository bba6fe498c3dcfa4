using System.IO;
using System.IO.Compression;

namespace ObroTix
{
    /// <summary>
    /// Gzip of one page file for WorldnoteFile: the page goes to "name.gz" beside it and comes
    /// back as bytes; a failure leaves the bytes null. Unzipping returns 0 on success.
    /// </summary>
    internal static class CSharpZip
    {
        public static void CompressFileToGz(FileInfo fiSource, out byte[] bCompressed)
        {
            bCompressed = null;
            try
            {
                string sGzName = fiSource.FullName + ".gz";
                using (FileStream fsIn = fiSource.OpenRead())
                using (FileStream fsOut = File.Create(sGzName))
                using (GZipStream gzOut = new GZipStream(fsOut, CompressionMode.Compress))
                {
                    fsIn.CopyTo(gzOut);
                }
                bCompressed = File.ReadAllBytes(sGzName);
            }
            catch
            {
            }
        }

        public static int DecompressGzToFile(Stream sCompressed, string sFileName)
        {
            try
            {
                using (GZipStream gzIn = new GZipStream(sCompressed, CompressionMode.Decompress, true))
                using (FileStream fsOut = File.Create(sFileName))
                {
                    gzIn.CopyTo(fsOut);
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }
}
