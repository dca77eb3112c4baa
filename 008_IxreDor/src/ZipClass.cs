/*
 * Compresses and expands strings, streams, files, byte arrays and DataSets through C1ZStreamWriter
 * and C1ZStreamReader, using only static methods. Text goes through a StreamWriter or StreamReader
 * wrapped around the compressing or expanding stream. Binary data is pumped through StreamCopy,
 * which rewinds the source and copies it in 32 KB blocks. The bool-returning methods turn any
 * exception into false, and each one closes a different set of streams. CompressStream(DataSet,
 * Stream) writes XML with its schema, which ExpandStream(Stream, DataSet) reads back.
 */
using System.Data;
using System.IO;

namespace IxreDor
{
    public class ZipClass
    {
        /// <summary>
        /// Has no fields to set up, so an instance carries nothing that the static methods use.
        /// </summary>
        public  ZipClass()
        {

        }

        /// <summary>
        /// 字符串压缩并生成压缩包
        /// </summary>
        /// <param name="str">原始信息</param>
        /// <returns>返回压缩后字节数组</returns>
        public static byte[] CompressString(string str)
        {
            // The compressed bytes build up in ms, and ToArray returns all of them whatever the
            // stream's position is.
            MemoryStream ms = new MemoryStream();
            C1ZStreamWriter zipWriter = new C1ZStreamWriter(ms);
            // StreamWriter encodes str into bytes before they reach zipWriter, and ExpandString
            // reads them back with a StreamReader.
            StreamWriter sw = new StreamWriter(zipWriter);
            sw.Write(str);
            // Without this flush the text could stay in the StreamWriter's buffer, and ms would
            // hold less than the whole compressed output.
            sw.Flush();
            return ms.ToArray();
        }
        /// <summary>
        /// 字符串压缩并生成压缩包
        /// </summary>
        /// <param name="str">原始信息</param>
        /// <returns>返回压缩后MemoryStream流</returns>
        public static System.IO.Stream CompressString1(string str, System.IO.Stream ms)
        {

            // Writes into the caller's stream, and none of the wrappers are closed, so ms stays
            // open for the caller to read or keep writing.
            C1ZStreamWriter zipWriter = new C1ZStreamWriter(ms);
            StreamWriter sw = new StreamWriter(zipWriter);
            sw.Write(str);
            sw.Flush();
            // Returns the same instance that was passed in, not a copy.
            return ms;
        }

        /// <summary>
        /// 解压缩字节数组，并返回压缩信息
        /// </summary>
        /// <param name="buffer">压缩后字节数组</param>
        /// <returns>返回压缩前字符串</returns>
        public static string ExpandString(byte[] buffer)
        {
            MemoryStream ms = new MemoryStream(buffer);
            C1ZStreamReader zipReader = new C1ZStreamReader(ms);
            // The StreamReader's default encoding detection is applied to the expanded bytes, and
            // ReadToEnd consumes everything zipReader yields.
            StreamReader sr = new StreamReader(zipReader);
            return sr.ReadToEnd();
        }

        /// <summary>
        /// 解压缩字节流，并返回压缩信息
        /// </summary>
        /// <param name="ms">压缩后字节流</param>
        /// <returns>返回压缩前字符串</returns>
        public static string ExpandString1(System.IO.Stream ms)
        {

            // ms is not rewound here, unlike in StreamCopy, so reading starts wherever the caller
            // left the stream.
            C1ZStreamReader zipReader = new C1ZStreamReader(ms);
            StreamReader sr = new StreamReader(zipReader);
            return sr.ReadToEnd();
        }

        /// <summary>
        /// 复制Stream
        /// </summary>
        public static void StreamCopy(Stream dstStream, Stream srcStream)
        {
            // Rewinds the source so the whole stream is copied even after it has just been
            // written. For example, the MemoryStream filled by WriteXml sits at its end. The
            // setter runs only when Position is not already 0.
            if (srcStream.Position != 0) srcStream.Position = 0;
            // The buffer holds 32768 bytes. A 70000-byte source is read as 32768, 32768 and 4464
            // bytes, and the next Read returns 0, which ends the loop.
            byte[] bytBuf = new byte[1024 * 32];
            int intRead;
            while ((intRead = srcStream.Read(bytBuf, 0, bytBuf.Length)) != 0)
                dstStream.Write(bytBuf, 0, intRead);
            // Flushes so that buffered output reaches the destination before the caller closes or
            // reads it.
            dstStream.Flush();
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="dstFile">目标文件路径</param>
        /// <param name="srcFile">原始文件路径</param>
        /// <returns>成功返回true,否则返回false</returns>
        public static bool CompressFile(string dstFile, string srcFile)
        {
            bool success = true;

            FileStream fsRead = null;
            FileStream fsWrite = null;
            try
            {

                fsRead = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
                // FileMode.Create overwrites an existing dstFile. If copying fails later, the
                // partly written file is left in place.
                fsWrite = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
                C1ZStreamWriter zipWriter = new C1ZStreamWriter(fsWrite);
                StreamCopy(zipWriter, fsRead);
            }
            catch
            {
                success = false;
            }
            finally
            {
                // Only the two FileStreams are closed here, and each is checked for null because
                // either constructor may have thrown first.
                if (fsRead != null) fsRead.Close();
                if (fsWrite != null) fsWrite.Close();
            }
            return success;

        }

        /// <summary>
        /// Closes srcStream when done but leaves dstStream open for the caller.
        /// </summary>
        public static bool CompressStream(Stream srcStream, Stream dstStream)
        {
            bool success = true;
            try
            {

                C1ZStreamWriter zipWriter = new C1ZStreamWriter(dstStream);
                StreamCopy(zipWriter, srcStream);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (srcStream != null) srcStream.Close();

            }
            return success;

        }
        /// <summary>
        /// Same copy as CompressStream, except that neither stream is closed. Both remain the
        /// caller's to close.
        /// </summary>
        public static bool CompressStream1(Stream srcStream, Stream dstStream)
        {
            bool success = true;
            try
            {

                C1ZStreamWriter zipWriter = new C1ZStreamWriter(dstStream);
                StreamCopy(zipWriter, srcStream);
            }
            catch
            {
                success = false;
            }
            finally
            {


            }
            return success;

        }


        /// <summary>
        /// Pairs with ExpandStream(Stream, DataSet). WriteSchema stores the table structure with
        /// the data, so the reader can rebuild the tables.
        /// </summary>
        public static bool CompressStream(DataSet ds, Stream dstStream)
        {
            Stream srcStream = new MemoryStream();
            bool success = true;
            try
            {
                ds.WriteXml(srcStream, XmlWriteMode.WriteSchema);
                C1ZStreamWriter zipWriter = new C1ZStreamWriter(dstStream);
                // WriteXml leaves srcStream at its end, and StreamCopy's rewind makes the whole
                // XML get compressed.
                StreamCopy(zipWriter, srcStream);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (srcStream != null) srcStream.Close();

            }
            return success;

        }
        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="srcStream">原始数据流</param>
        /// <param name="dstFile">目标文件路径</param>
        /// <returns>成功返回true,否则返回false</returns>
        public static bool CompressFile(Stream srcStream, string dstFile)
        {
            bool success = true;


            FileStream fsWrite = null;
            try
            {


                fsWrite = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
                C1ZStreamWriter zipWriter = new C1ZStreamWriter(fsWrite);

                StreamCopy(zipWriter, srcStream);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (srcStream != null) srcStream.Close();
                if (fsWrite != null) fsWrite.Close();

            }
            return success;

        }


        /// <summary>
        /// 解压压缩文件
        /// </summary>
        /// <param name="dstFile">返回解压后的文件名</param>
        /// <param name="srcFile">处理文件</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExpandFile(string dstFile, string srcFile)
        {
            bool success = true;

            FileStream fsRead = null;
            FileStream fsWrite = null;
            try
            {

                fsRead = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
                // The compressed data comes from srcFile and the expanded output goes to dstFile,
                // which is overwritten if it exists.
                fsWrite = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
                C1ZStreamReader zipReader = new C1ZStreamReader(fsRead);
                // StreamCopy takes the destination first, so fsWrite receives what zipReader
                // expands.
                StreamCopy(fsWrite, zipReader);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (fsRead != null) fsRead.Close();
                if (fsWrite != null) fsWrite.Close();
            }
            return success;

        }

        /// <summary>
        /// 解压压缩文件
        /// </summary>
        /// <param name="dstStream">解压后的目标流</param>
        /// <param name="srcFile">处理文件</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExpandFile(Stream dstStream, string srcFile)
        {
            bool success = true;

            FileStream fsRead = null;

            try
            {

                fsRead = new FileStream(srcFile, FileMode.Open, FileAccess.Read);


                C1ZStreamReader zipReader = new C1ZStreamReader(fsRead);
                StreamCopy(dstStream, zipReader);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (fsRead != null) fsRead.Close();

            }
            return success;

        }
        /// <summary>
        /// 解压压缩流
        /// </summary>
        /// <param name="srcStream">压缩数据流</param>
        /// <param name="dstStream">解压后的目标流</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExpandStream(Stream srcStream, Stream dstStream)
        {
            bool success = true;



            try
            {


                C1ZStreamReader zipReader = new C1ZStreamReader(srcStream);
                StreamCopy(dstStream, zipReader);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (srcStream != null) srcStream.Close();
            }
            return success;

        }
        /// <summary>
        /// 解压压缩流到dataset
        /// </summary>
        /// <param name="srcStream">压缩数据流</param>
        /// <param name="ds">接收数据的DataSet</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExpandStream(Stream srcStream, DataSet ds)
        {
            // The expanded XML goes into this in-memory buffer first, so ReadXml can read it from
            // the start.
            Stream dstStream = new MemoryStream();
            bool success = true;



            try
            {


                C1ZStreamReader zipReader = new C1ZStreamReader(srcStream);
                StreamCopy(dstStream, zipReader);
                // StreamCopy leaves dstStream at its end. Without this rewind, ReadXml would find
                // no content.
                dstStream.Position = 0;
                // With XmlReadMode.Auto, the schema that CompressStream(DataSet, Stream) embeds is
                // used to build tables in ds, alongside any it already has.
                ds.ReadXml(dstStream, XmlReadMode.Auto);
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (srcStream != null) srcStream.Close();
                if (dstStream != null) dstStream.Close();
            }
            return success;

        }

        /// <summary>
        /// 解压压缩字节数组
        /// </summary>
        /// <param name="buffer">压缩后字节数组</param>
        /// <param name="dstStream">解压后的目标流</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool ExpandBytes(byte[] buffer, Stream dstStream)
        {
            bool success = true;
            MemoryStream srcStream = null;


            try
            {
                // A null buffer makes the MemoryStream constructor throw here, which the catch
                // turns into false.
                srcStream = new MemoryStream(buffer);

                C1ZStreamReader zipReader = new C1ZStreamReader(srcStream);
                StreamCopy(dstStream, zipReader);
            }
            catch
            {
                success = false;
            }
            finally
            {
                // Only the wrapper over buffer is closed. dstStream stays open and holds the
                // expanded bytes.
                if (srcStream != null) srcStream.Close();
            }
            return success;

        }
    }
}
