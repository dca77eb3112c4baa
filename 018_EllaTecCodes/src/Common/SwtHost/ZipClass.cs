/*
 * Converts strings, files, streams, byte arrays and DataSets to and from compressed form by
 * wrapping a target or source stream in a C1ZStreamWriter or C1ZStreamReader. Text goes through a
 * StreamWriter or StreamReader; binary data goes through StreamCopy, which every stream and file
 * method uses. DataSets are first turned into XML with the schema in a MemoryStream, then
 * compressed, and are rebuilt from XML after expanding. The bool-returning methods catch every
 * exception and report it only as false, and each method closes only the streams listed in its own
 * comment.
 */
using System;
using System.Data;
using System.IO;

namespace EllaTec.Codes.Common.SwtHost
{
    public class ZipClass
    {
        /*
         * 压缩字符串
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] CompressString(string str)
        {
            MemoryStream ms = new MemoryStream();
            C1.C1Zip.C1ZStreamWriter sw = new C1.C1Zip.C1ZStreamWriter(ms);
            StreamWriter writer = new StreamWriter(sw);
            writer.Write(str);
            writer.Flush();
            byte[] buffer = ms.ToArray();
            return buffer;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Stream CompressString1(string str, Stream ms)
        {
            C1.C1Zip.C1ZStreamWriter sw = new C1.C1Zip.C1ZStreamWriter(ms);
            StreamWriter writer = new StreamWriter(sw);
            writer.Write(str);
            writer.Flush();
            Stream s = ms;
            return s;
        }

        /*
         * 解压缩字符串
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ExpandString(byte[] buffer)
        {
            MemoryStream ms = new MemoryStream(buffer);
            C1.C1Zip.C1ZStreamReader sr = new C1.C1Zip.C1ZStreamReader(ms);
            StreamReader reader = new StreamReader(sr);
            string str = reader.ReadToEnd();
            return str;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ExpandString1(Stream ms)
        {
            C1.C1Zip.C1ZStreamReader sr = new C1.C1Zip.C1ZStreamReader(ms);
            StreamReader reader = new StreamReader(sr);
            string str = reader.ReadToEnd();
            return str;
        }

        /*
         * Stream复制
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StreamCopy(Stream dstStream, Stream srcStream)
        {
            // The source is always rewound, so the copy starts at byte zero whatever the caller
            // read before; this is what lets the DataSet overload copy a MemoryStream that
            // WriteXml left at its end.
            if (srcStream.Position != 0)
            {
                srcStream.Position = 0;
            }
            // A 32768-byte buffer: a 70,000-byte source is read as 32768, 32768 and 4464 bytes,
            // and the fourth Read returns 0 and ends the loop.
            byte[] buffer = new byte[1024 * 32];
            int dataLen;
            while ((dataLen = srcStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                // Only dataLen bytes are written, because the last Read usually fills just part of
                // the buffer.
                dstStream.Write(buffer, 0, dataLen);
            }
            dstStream.Flush();
        }

        /// <summary>
        /// 压缩并写入指定文件
        /// </summary>
        /// <param name="dstFile">写入文件路径</param>
        /// <param name="srcFile">待压缩文件路径</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CompressFile(string dstFile, string srcFile)
        {
            bool flag = true;
            FileStream srcFileStream = null;
            FileStream dstFileStream = null;
            try
            {
                srcFileStream = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
                dstFileStream = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
                C1.C1Zip.C1ZStreamWriter zipStream = new C1.C1Zip.C1ZStreamWriter((Stream)dstFileStream);
                StreamCopy(zipStream, srcFileStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                // Both file streams are closed here whether the copy succeeded or not; a file that
                // failed to open is still null and is skipped.
                if (srcFileStream != null) srcFileStream.Close();
                if (dstFileStream != null) dstFileStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 压缩并写入指定数据流
        /// </summary>
        /// <param name="srcStream">待压缩数据流</param>
        /// <param name="dstStream">写入数据流</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CompressStream(Stream srcStream, Stream dstStream)
        {
            bool flag = true;
            try
            {
                C1.C1Zip.C1ZStreamWriter zipStream = new C1.C1Zip.C1ZStreamWriter(dstStream);
                StreamCopy(zipStream, srcStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                if (srcStream != null) srcStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CompressStream1(Stream srcStream, Stream dstStream)
        {
            bool flag = true;
            try
            {
                C1.C1Zip.C1ZStreamWriter zipStream = new C1.C1Zip.C1ZStreamWriter(dstStream);
                StreamCopy(zipStream, srcStream);
            }
            catch (Exception) { flag = false; }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 压缩DataSet并写入指定数据流
        /// </summary>
        /// <param name="dstStream">写入数据流</param>
        /// <param name="ds">待压缩数据集</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CompressStream(DataSet ds, Stream dstStream)
        {
            Stream memStream = new MemoryStream();
            bool flag = true;
            try
            {
                ds.WriteXml(memStream, XmlWriteMode.WriteSchema);
                C1.C1Zip.C1ZStreamWriter zipStream = new C1.C1Zip.C1ZStreamWriter(dstStream);
                // memStream's position is at its end after WriteXml; StreamCopy rewinds it before
                // reading.
                StreamCopy(zipStream, memStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                // Only the MemoryStream this method created is closed; the destination stays open.
                if (memStream != null) memStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 压缩并写入指定数据流
        /// </summary>
        /// <param name="srcStream">待压缩数据流</param>
        /// <param name="dstFile">写入文件路径</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CompressFile(Stream srcStream, string dstFile)
        {
            bool flag = true;
            FileStream dstFileStream = null;
            try
            {
                dstFileStream = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
                C1.C1Zip.C1ZStreamWriter zipStream = new C1.C1Zip.C1ZStreamWriter((Stream)dstFileStream);
                StreamCopy(zipStream, srcStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                if (srcStream != null) srcStream.Close();
                if (dstFileStream != null) dstFileStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 将带压缩文件解压到指定文件中
        /// </summary>
        /// <param name="dstFile">解压后文件</param>
        /// <param name="srcFile">带压缩文件</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ExpandFile(string dstFile, string srcFile)
        {
            bool flag = true;
            FileStream srcFileStream = null;
            FileStream dstFileStream = null;
            try
            {
                srcFileStream = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
                dstFileStream = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
                C1.C1Zip.C1ZStreamReader zipStream = new C1.C1Zip.C1ZStreamReader((Stream)srcFileStream);
                StreamCopy(dstFileStream, zipStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                if (srcFileStream != null) srcFileStream.Close();
                if (dstFileStream != null) dstFileStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 将源数据流解压到目的数据流中
        /// </summary>
        /// <param name="dstStream">解压后数据流</param>
        /// <param name="srcFile">带压缩文件</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ExpandFile(Stream dstStream, string srcFile)
        {
            bool flag = true;
            FileStream srcFileStream = null;
            try
            {
                srcFileStream = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
                C1.C1Zip.C1ZStreamReader zipStream = new C1.C1Zip.C1ZStreamReader((Stream)srcFileStream);
                StreamCopy(dstStream, zipStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                if (srcFileStream != null) srcFileStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 将源数据流解压到目的数据流中
        /// </summary>
        /// <param name="dstStream">解压后数据流</param>
        /// <param name="srcStream">带压缩数据流</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ExpandStream(Stream srcStream, Stream dstStream)
        {
            bool flag = true;
            try
            {
                C1.C1Zip.C1ZStreamReader zipStream = new C1.C1Zip.C1ZStreamReader(srcStream);
                StreamCopy(dstStream, zipStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                if (srcStream != null) srcStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 将源数据流解压到目的数据集中
        /// </summary>
        /// <param name="ds">解压后数据集</param>
        /// <param name="srcStream">带压缩数据流</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ExpandStream(Stream srcStream, DataSet ds)
        {
            Stream memStream = new MemoryStream();
            bool flag = true;
            try
            {
                C1.C1Zip.C1ZStreamReader zipStream = new C1.C1Zip.C1ZStreamReader(srcStream);
                StreamCopy(memStream, zipStream);
                // StreamCopy leaves memStream at its end; without this rewind ReadXml would find
                // no content to read.
                memStream.Position = 0;
                // XmlReadMode.Auto uses the inline schema written by CompressStream(DataSet,
                // Stream) when it is present, and reads the rows into the caller's DataSet.
                ds.ReadXml(memStream, XmlReadMode.Auto);
            }
            catch (Exception) { flag = false; }
            finally
            {
                // Both the caller's source stream and the internal MemoryStream are closed,
                // whatever the outcome.
                if (srcStream != null) srcStream.Close();
                if (memStream != null) memStream.Close();
            }
            bool ret = flag;
            return ret;
        }

        /// <summary>
        /// 将源数据字节解压到数据流中
        /// </summary>
        /// <param name="buffer">带压缩数据字节</param>
        /// <param name="dstStream">解压后数据流</param>
        /// <returns>成功或失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ExpandBytes(byte[] buffer, Stream dstStream)
        {
            bool flag = true;
            MemoryStream ms = null;
            try
            {
                // The MemoryStream is created inside the try, so a null buffer makes the
                // constructor throw and the method returns false instead of throwing.
                ms = new MemoryStream(buffer);
                C1.C1Zip.C1ZStreamReader zipStream = new C1.C1Zip.C1ZStreamReader((Stream)ms);
                StreamCopy(dstStream, zipStream);
            }
            catch (Exception) { flag = false; }
            finally
            {
                if (ms != null) ms.Close();
            }
            bool ret = flag;
            return ret;
        }
    }
}
