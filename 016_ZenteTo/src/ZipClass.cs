/*
 * Offers static helpers that compress and expand data with the C1Zip stream types. Strings, byte
 * arrays, files, streams and DataSets are each turned into a Stream, wrapped in a C1ZStreamWriter
 * or C1ZStreamReader, and passed through StreamCopy. Every Boolean method catches all exceptions
 * and reports them only as a false return. The methods differ in which streams they close
 * afterwards, so a caller must check whether it still owns the stream it passed in.
 */
using System.Linq;
using System.IO;
using System.Data;
using C1.C1Zip;

namespace ZenteTo
{
    /// <summary>
    /// Holds no state, and every member is static, so the class never needs an instance.
    /// </summary>
    class ZipClass
    {
        /// <summary>
        /// Does nothing; the static methods can be called without ever creating an object.
        /// </summary>
        public ZipClass()
        {
        }

        // 字符串压缩函数
        /// <summary>
        /// 将传入字符串压缩后，返回压缩后的字节数组
        /// </summary>
        /// <param name="str">需要压缩的字符串</param>
        /// <returns>压缩后的字节数组</returns>
        public static byte[] CompressString(object str)
        {
            // The compressed bytes collect in this MemoryStream, and ToArray copies out everything
            // written so far.
            MemoryStream ms = new MemoryStream();
            C1ZStreamWriter zw = new C1ZStreamWriter((Stream)ms);
            StreamWriter sw = new StreamWriter((Stream)zw);
            // The StreamWriter uses its default UTF-8 encoding, which matches the default
            // StreamReader in ExpandString, so text survives a round trip. A non-string argument
            // throws InvalidCastException here, because nothing catches it.
            sw.Write((string)str);
            sw.Flush();
            byte[] t = ms.ToArray();
            return t;
        }

        /// <summary>
        /// 将传入字符串压缩后，写入到该流中
        /// </summary>
        /// <param name="str">需要压缩的字符串</param>
        /// <param name="ms">压缩后的流</param>
        /// <returns>写入压缩资料后的流</returns>
        public static Stream CompressString1(object str, object ms)
        {
            // Compresses into the caller's stream rather than a new buffer; the returned object is
            // the same one passed in.
            C1ZStreamWriter zw = new C1ZStreamWriter((Stream)ms);
            StreamWriter sw = new StreamWriter((Stream)zw);
            sw.Write((string)str);
            sw.Flush();
            return (Stream)ms;
        }

        /// <summary>
        /// 将传入的二进制资料解压缩
        /// </summary>
        /// <param name="buffer">压缩后的二进制资料</param>
        /// <returns>原始未压缩字符串</returns>
        public static string ExpandString(object buffer)
        {
            // The MemoryStream reads the given array directly, so the whole array must hold
            // compressed data.
            MemoryStream ms = new MemoryStream((byte[])buffer);
            C1ZStreamReader zr = new C1ZStreamReader((Stream)ms);
            StreamReader sr = new StreamReader((Stream)zr);
            string u = sr.ReadToEnd();
            return u;
        }

        /// <summary>
        /// 将传入的流解压缩
        /// </summary>
        /// <param name="ms">压缩后的流</param>
        /// <returns>原始未压缩字符串</returns>
        public static string ExpandString1(object ms)
        {
            // Reads from the caller's current position to the end of the decompressed data and
            // leaves the stream open.
            C1ZStreamReader zr = new C1ZStreamReader((Stream)ms);
            StreamReader sr = new StreamReader((Stream)zr);
            string o = sr.ReadToEnd();
            return o;
        }

        /// <summary>
        /// 在流间拷贝资料
        /// </summary>
        /// <param name="dstStream">目标流</param>
        /// <param name="srcStream">源头流</param>
        public static void StreamCopy(object dstStream, object srcStream)
        {
            // The parameter order is destination first, source second, the reverse of the
            // Compress/Expand Stream methods.
            Stream src = (Stream)srcStream;
            Stream dst = (Stream)dstStream;
            // Rewinds the source so that a stream just written, such as the DataSet XML buffer, is
            // copied from its start. Setting Position on a stream that cannot seek throws, and the
            // calling methods turn that into false.
            if (src.Position != 0L)
            {
                src.Position = 0L;
            }
            // Copies in 32768-byte chunks until Read returns 0. For example, 70000 bytes go as
            // 32768, 32768 and then 4464, because only num bytes are written each time.
            byte[] array = new byte[32768];
            int num;
            while ((num = src.Read(array, 0, array.Length)) != 0)
            {
                dst.Write(array, 0, num);
            }
            // Flushes the destination so that buffered data reaches the underlying stream before
            // the caller closes it.
            dst.Flush();
        }

        /// <summary>
        /// 将文件压缩到文件
        /// </summary>
        /// <param name="dstFile">目标文件</param>
        /// <param name="srcFile">源头文件</param>
        /// <returns>若压缩成功返回true</returns>
        public static bool CompressFile(object dstFile, object srcFile)
        {
            bool flag = true;
            FileStream fs_src = null;
            FileStream fs_dst = null;
            try
            {
                // The source is opened first, so a missing source file fails before the
                // destination is created or truncated.
                fs_src = new FileStream((string)srcFile, FileMode.Open, FileAccess.Read);
                // FileMode.Create overwrites any existing destination file.
                fs_dst = new FileStream((string)dstFile, FileMode.Create, FileAccess.Write);
                C1ZStreamWriter ms = new C1ZStreamWriter((Stream)fs_dst);
                StreamCopy((object)ms, (object)fs_src);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes both files on success and on failure, including when only the source was
                // opened.
                if (fs_src != null) fs_src.Close();
                if (fs_dst != null) fs_dst.Close();
            }
            return flag;
        }

        /// <summary>
        /// 将流压缩到流，完成后关闭源头流
        /// </summary>
        /// <param name="srcStream">源头流</param>
        /// <param name="dstStream">目标流</param>
        /// <returns>若压缩成功返回true</returns>
        public static bool CompressStream(object srcStream, object dstStream)
        {
            bool flag = true;
            try
            {
                // The compressor writes into the caller's destination, which is left open for the
                // caller to use or close.
                C1ZStreamWriter ms = new C1ZStreamWriter((Stream)dstStream);
                StreamCopy((object)ms, srcStream);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes the source even when compression failed; the destination is not touched.
                if (srcStream != null) ((Stream)srcStream).Close();
            }
            return flag;
        }

        /// <summary>
        /// 将流压缩到流
        /// </summary>
        /// <param name="srcStream">源头流</param>
        /// <param name="dstStream">目标流</param>
        /// <returns>若压缩成功返回true</returns>
        public static bool CompressStream1(object srcStream, object dstStream)
        {
            bool flag = true;
            try
            {
                // Unlike CompressStream, closes neither stream, so the caller keeps ownership of
                // both.
                C1ZStreamWriter ms = new C1ZStreamWriter((Stream)dstStream);
                StreamCopy((object)ms, srcStream);
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 将资料集压缩到流
        /// </summary>
        /// <param name="ds">资料集</param>
        /// <param name="dstStream">目标流</param>
        /// <returns>若压缩成功返回true</returns>
        public static bool CompressDataSet(object ds, object dstStream)
        {
            Stream stream = new MemoryStream();
            bool flag = true;
            try
            {
                ((DataSet)ds).WriteXml(stream, XmlWriteMode.WriteSchema);
                C1ZStreamWriter ms = new C1ZStreamWriter((Stream)dstStream);
                StreamCopy((object)ms, (object)stream);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Only the temporary XML buffer is closed; dstStream stays open.
                if (stream != null) stream.Close();
            }
            return flag;
        }

        /// <summary>
        /// 将流压缩到文件
        /// </summary>
        /// <param name="srcStream">源头流</param>
        /// <param name="dstFile">目标文件</param>
        /// <returns>若压缩成功返回true</returns>
        public static bool CompressStreamToFile(object srcStream, object dstFile)
        {
            bool flag = true;
            FileStream w = null;
            try
            {
                // Creates or overwrites the target file before any data is read from the source.
                w = new FileStream((string)dstFile, FileMode.Create, FileAccess.Write);
                C1ZStreamWriter ms = new C1ZStreamWriter((Stream)w);
                StreamCopy((object)ms, srcStream);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes the caller's source stream as well as the file it created.
                if (srcStream != null) ((Stream)srcStream).Close();
                if (w != null) w.Close();
            }
            return flag;
        }

        /// <summary>
        /// 在文件间解压缩
        /// </summary>
        /// <param name="dstFile">目标文件</param>
        /// <param name="srcFile">源头文件</param>
        /// <returns>若解压成功返回true</returns>
        public static bool ExpandFile(object dstFile, object srcFile)
        {
            bool flag = true;
            FileStream fs_src = null;
            FileStream fs_dst = null;
            try
            {
                fs_src = new FileStream((string)srcFile, FileMode.Open, FileAccess.Read);
                fs_dst = new FileStream((string)dstFile, FileMode.Create, FileAccess.Write);
                // Decompresses while reading from the source file, so the destination receives the
                // plain bytes.
                C1ZStreamReader q = new C1ZStreamReader((Stream)fs_src);
                StreamCopy((object)fs_dst, (object)q);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes both files in every case. A failure part-way can leave a truncated
                // destination file behind, with false returned.
                if (fs_src != null) fs_src.Close();
                if (fs_dst != null) fs_dst.Close();
            }
            return flag;
        }

        /// <summary>
        /// 从文件解压缩到流
        /// </summary>
        /// <param name="dstStream">目标流</param>
        /// <param name="srcFile">源头文件</param>
        /// <returns>若解压成功返回true</returns>
        public static bool ExpandFileToStream(object dstStream, object srcFile)
        {
            bool flag = true;
            FileStream fs_src = null;
            try
            {
                fs_src = new FileStream((string)srcFile, FileMode.Open, FileAccess.Read);
                // Only the file is opened here; dstStream belongs to the caller and stays open.
                C1ZStreamReader m = new C1ZStreamReader((Stream)fs_src);
                StreamCopy(dstStream, (object)m);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes the compressed file, not the destination stream.
                if (fs_src != null) fs_src.Close();
            }
            return flag;
        }

        /// <summary>
        /// 从流解压缩到流
        /// </summary>
        /// <param name="srcStream">源头流</param>
        /// <param name="dstStream">目标流</param>
        /// <returns>若解压成功返回true</returns>
        public static bool ExpandStream(object srcStream, object dstStream)
        {
            bool flag = true;
            try
            {
                // Decompresses from the caller's source, which is closed afterwards; the
                // destination stays open.
                C1ZStreamReader ms = new C1ZStreamReader((Stream)srcStream);
                StreamCopy(dstStream, (object)ms);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                if (srcStream != null) ((Stream)srcStream).Close();
            }
            return flag;
        }

        /// <summary>
        /// 从流解压缩到资料集
        /// </summary>
        /// <param name="srcStream">源头流</param>
        /// <param name="ds">资料集</param>
        /// <returns>若解压成功返回true</returns>
        public static bool ExpandDataSet(object srcStream, object ds)
        {
            // Holds the decompressed XML in memory so that ReadXml can parse it as one complete
            // document.
            Stream stream = new MemoryStream();
            bool flag = true;
            try
            {
                C1ZStreamReader ms = new C1ZStreamReader((Stream)srcStream);
                StreamCopy((object)stream, (object)ms);
                // StreamCopy leaves the buffer at its end, so it must be rewound, or ReadXml would
                // find no data.
                stream.Position = 0L;
                ((DataSet)ds).ReadXml(stream, XmlReadMode.Auto);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes both the caller's source and the temporary buffer, whether or not the
                // read succeeded.
                if (srcStream != null) ((Stream)srcStream).Close();
                if (stream != null) stream.Close();
            }
            return flag;
        }

        /// <summary>
        /// 将压缩过的字节数组解压缩到流
        /// </summary>
        /// <param name="buffer">压缩过的字节数组</param>
        /// <param name="dstStream">目标流</param>
        /// <returns>若解压成功返回true</returns>
        public static bool ExpandBytes(object buffer, object dstStream)
        {
            bool flag = true;
            MemoryStream m = null;
            try
            {
                // A null or non-byte-array buffer throws here inside the try, so it yields false
                // rather than an exception.
                m = new MemoryStream((byte[])buffer);
                C1ZStreamReader ms = new C1ZStreamReader((Stream)m);
                StreamCopy(dstStream, (object)ms);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // Closes only the MemoryStream made here; dstStream stays open for the caller.
                if (m != null) m.Close();
            }
            return flag;
        }
    }
}
