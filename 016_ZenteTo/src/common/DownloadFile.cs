/*
 * Downloads a URL's whole response into memory, then writes it to a local file, creating the
 * target directory if needed and replacing any existing file. DownloadSaveFile prepares the path,
 * has Download fill a MemoryStream, rewinds it and copies it to disk in chunks. Any exception is
 * logged and reported as false instead of thrown.
 */
namespace ZenteTo.Common
{
    using System;
    using System.IO;
    using System.Net;

    public class DownloadFile
    {
        public static bool DownloadSaveFile(string url, string filePath)
        {
            try
            {
                MemoryStream stream = new MemoryStream();
                try
                {
                    string directoryName = Path.GetDirectoryName(filePath);
                    if (!FileUtility.DirectoryExists(directoryName))
                    {
                        FileUtility.DirectoryCreate(directoryName, 1);
                    }
                    // The existing file is deleted before the download starts, so a failed
                    // download leaves no file at that path.
                    if (FileUtility.FileExists(filePath))
                    {
                        FileUtility.FileDelete(filePath);
                    }
                    Download(url, stream);
                    FileStream fileStream = new FileStream(filePath, FileMode.Create);
                    try
                    {
                        // Download leaves the position at the end; without rewinding, the first
                        // Read returns 0 and an empty file is written.
                        stream.Position = 0L;
                        // With 1024-byte chunks, a 2500-byte download is written as 1024, 1024 and
                        // 452 bytes.
                        byte[] buffer = new byte[0x400];
                        int count;
                        while ((count = stream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            fileStream.Write(buffer, 0, count);
                        }
                        fileStream.Flush();
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                    finally
                    {
                        if (fileStream != null)
                        {
                            ((IDisposable) fileStream).Dispose();
                        }
                    }
                    stream.Close();
                    stream.Dispose();
                }
                finally
                {
                    if (stream != null)
                    {
                        ((IDisposable) stream).Dispose();
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                // The second text is a format string that receives url and filePath.
                Loger.ErrLog(exception, GetString(150274), string.Format(GetString(150336), url, filePath));
                return false;
            }
        }

        /// <summary>
        /// The arguments are cast, so they must be a string and a Stream; otherwise the cast throws
        /// and the caller's catch returns false.
        /// </summary>
        private static void Download(object url, object stream)
        {
            WebClient client = new WebClient();
            byte[] data = client.DownloadData((string) url);
            for (int index = 0; index < data.Length; index++)
            {
                ((Stream) stream).WriteByte(data[index]);
            }
        }

        /// <summary>
        /// Returns the text for a numeric id by casting that call's result to string.
        /// </summary>
        internal static string GetString(int id)
        {
            return (string) btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
