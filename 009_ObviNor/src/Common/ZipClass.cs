/*
 * Compresses and expands strings, byte arrays, files, streams and DataSets, writing through
 * C1ZStreamWriter and reading through C1ZStreamReader. Every file and stream method sends its
 * bytes through StreamCopy, with the compressor wrapping the destination or the decompressor
 * wrapping the source. Those methods catch any exception and report false instead of throwing.
 * Which streams get closed varies: some close a source stream the caller passed in, while none
 * closes a destination stream the caller passed in.
 */
using System.IO;
using System.Data;

using C1.C1Zip;

namespace ObviNor.Common
{
  public class ZipClass
  {
    public ZipClass() { }

    /// <summary>
    /// 压缩字符串
    /// </summary>
    /// <param name="str">要压缩的数据</param>
    /// <returns>压缩后的字节数据</returns>
    public static byte[] CompressString(string str)
    {
      // StreamWriter writes UTF-8 by default and ExpandString's StreamReader reads UTF-8 by
      // default, so the two round-trip text; ToArray returns the whole buffer regardless of the
      // stream's position.
      MemoryStream ms = new MemoryStream();
      C1ZStreamWriter zs = new C1ZStreamWriter(ms);
      StreamWriter sw = new StreamWriter(zs);
      sw.Write(str);
      sw.Flush();

      return ms.ToArray();
    }

    /// <summary>
    /// Writes compressed text into the caller's stream and returns that same stream, left
    /// positioned after the written data, so it must be rewound before ExpandString1 can read it.
    /// </summary>
    public static Stream CompressString1(string str, Stream ms)
    {
      C1ZStreamWriter zs = new C1ZStreamWriter(ms);
      StreamWriter sw = new StreamWriter(zs);
      sw.Write(str);
      sw.Flush();
      return ms;
    }

    /// <summary>
    /// 解压字符串
    /// </summary>
    /// <param name="buffer">要解压的字节数据</param>
    /// <returns>解压后的字符串</returns>
    public static string ExpandString(byte[] buffer)
    {
      MemoryStream ms = new MemoryStream(buffer);
      C1ZStreamReader zs = new C1ZStreamReader(ms);
      StreamReader sr = new StreamReader(zs);
      return sr.ReadToEnd();
    }

    /// <summary>
    /// Decompresses from the stream's current position to its end; the stream is not closed.
    /// </summary>
    public static string ExpandString1(Stream ms)
    {

      C1ZStreamReader zs = new C1ZStreamReader(ms);
      StreamReader sr = new StreamReader(zs);
      return sr.ReadToEnd();
    }

    //Stream拷贝
    public static void StreamCopy(Stream dstStream, Stream srcStream)
    {
      //设置当前流的位置为流的开始 
      if (srcStream.Position != 0)
        srcStream.Position = 0;

      //使用流拷贝完成文件拷贝 
      const int bufferSize = 1024 * 32;
      // The source is rewound first, so the whole source is copied whatever was read before, and
      // it must therefore support Position. Blocks are 32768 bytes: a 102400-byte source is read
      // as 32768, 32768, 32768 and 4096 bytes, and the next Read returning 0 ends the loop.
      byte[] copyBuffer = new byte[bufferSize];
      int readLen = 0;
      //每次读入文件流,并写入目标流,直到完成 
      while ((readLen = srcStream.Read(copyBuffer, 0, copyBuffer.Length)) != 0)
      {
        dstStream.Write(copyBuffer, 0, readLen);
      }

      dstStream.Flush();
    }

    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="dstFile">压缩后文件完整路径名</param>
    /// <param name="srcFile">要压缩的文件完整路径名</param>
    /// <returns>是否成功</returns>
    public static bool CompressFile(string dstFile, string srcFile)
    {
      // The destination path comes first. An existing destination file is overwritten, and any
      // exception, including a missing source, yields false with both files closed.
      bool result = true;

      FileStream srcStream = null, dstStream = null;
      try
      {
        srcStream = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
        dstStream = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
        C1ZStreamWriter zsw = new C1ZStreamWriter(dstStream);
        StreamCopy(zsw, srcStream);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();

        if (dstStream != null)
          dstStream.Close();
      }

      return result;
    }

    /// <summary>
    /// 压缩文件流
    /// </summary>
    /// <param name="dstStream">压缩后流</param>
    /// <param name="srcStream">要压缩的文件流</param>
    /// <returns>是否成功</returns>
    public static bool CompressStream(Stream srcStream, Stream dstStream)
    {
      // Closes the caller's source stream but leaves the destination open for the caller.
      bool result = true;

      try
      {
        C1ZStreamWriter zsw = new C1ZStreamWriter(dstStream);
        StreamCopy(zsw, srcStream);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();
      }

      return result;
    }
    /// <summary>
    /// 压缩文件流
    /// </summary>
    /// <param name="dstStream">压缩后流</param>
    /// <param name="srcStream">要压缩的文件流</param>
    /// <returns>是否成功</returns>
    public static bool CompressStream1(Stream srcStream, Stream dstStream)
    {
      // Unlike CompressStream, closes neither stream, so the caller keeps ownership of both.
      bool result = true;
      try
      {
        C1ZStreamWriter zsw = new C1ZStreamWriter(dstStream);
        StreamCopy(zsw, srcStream);
      }
      catch
      {
        result = false;
      }

      return result;
    }
    /// <summary>
    /// 压缩文件流
    /// </summary>
    /// <param name="dstStream">压缩后流</param>
    /// <param name="ds">要压缩的DataSet</param>
    /// <returns>是否成功</returns>
    public static bool CompressStream(DataSet ds, Stream dstStream)
    {
      Stream srcStream = new MemoryStream();
      bool result = true;

      try
      {
        // WriteXml leaves the memory stream at its end; StreamCopy's rewind is what makes the
        // serialized XML with schema get copied.
        ds.WriteXml(srcStream, XmlWriteMode.WriteSchema);
        C1ZStreamWriter zsw = new C1ZStreamWriter(dstStream);
        StreamCopy(zsw, srcStream);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();
      }

      return result;

    }


    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="dstFile">压缩后文件完整路径名</param>
    /// <param name="srcStream">要压缩的文件流</param>
    /// <returns>是否成功</returns>
    public static bool CompressFile(Stream srcStream, string dstFile)
    {
      bool result = true;

      FileStream dstStream = null;

      try
      {
        dstStream = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
        C1ZStreamWriter zsw = new C1ZStreamWriter(dstStream);
        StreamCopy(zsw, srcStream);
      }
      catch
      {
        result = false;
      }
      finally
      {
        // Closes the caller's source stream as well as the destination file it opened.
        if (srcStream != null)
          srcStream.Close();

        if (dstStream != null)
          dstStream.Close();
      }

      return result;
    }

    /// <summary>
    /// 解压缩文件
    /// </summary>
    /// <param name="srcFile">压缩文件</param>
    /// <param name="dstFile">解压缩后的文件</param>
    /// <returns>是否成功</returns>
    public static bool ExpandFile(string dstFile, string srcFile)
    {
      // The destination path again comes first; the source file must hold data C1ZStreamReader can
      // read, such as CompressFile output.
      bool result = true;

      FileStream srcStream = null, dstStream = null;

      try
      {
        srcStream = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
        dstStream = new FileStream(dstFile, FileMode.Create, FileAccess.Write);
        C1ZStreamReader zsr = new C1ZStreamReader(srcStream);

        StreamCopy(dstStream, zsr);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();

        if (dstStream != null)
          dstStream.Close();
      }

      return result;
    }

    public static bool ExpandFile(Stream dstStream, string srcFile)
    {
      // The caller's destination stream stays open and ends positioned after the expanded bytes.
      bool result = true;

      FileStream srcStream = null;

      try
      {
        srcStream = new FileStream(srcFile, FileMode.Open, FileAccess.Read);
        C1ZStreamReader zsr = new C1ZStreamReader(srcStream);

        StreamCopy(dstStream, zsr);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();
      }

      return result;
    }

    /// <summary>
    /// 解压缩文件
    /// </summary>
    /// <param name="srcStream">压缩数据流</param>
    /// <param name="dstStream">解压缩后的数据流</param>
    /// <returns>是否成功</returns>
    public static bool ExpandStream(Stream srcStream, Stream dstStream)
    {
      // Closes the caller's compressed source stream, not the destination.
      bool result = true;

      try
      {
        C1ZStreamReader zsr = new C1ZStreamReader(srcStream);

        StreamCopy(dstStream, zsr);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();
      }

      return result;
    }
    public static bool ExpandStream(Stream srcStream, DataSet ds)
    {
      Stream dstStream = new MemoryStream();
      bool result = true;

      try
      {
        C1ZStreamReader zsr = new C1ZStreamReader(srcStream);

        StreamCopy(dstStream, zsr);

        // StreamCopy leaves the buffer at its end, so it is rewound before ReadXml; Auto mode uses
        // an embedded schema such as the one CompressStream(DataSet) writes.
        dstStream.Position = 0;
        ds.ReadXml(dstStream, XmlReadMode.Auto);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();

        if (dstStream != null)
          dstStream.Close();
      }

      return result;
    }
    public static bool ExpandBytes(byte[] buffer, Stream dstStream)
    {
      bool result = true;

      MemoryStream srcStream = null;

      try
      {
        // Wraps the caller's array without copying it, decompresses it into dstStream and leaves
        // dstStream open.
        srcStream = new MemoryStream(buffer);
        C1ZStreamReader zsr = new C1ZStreamReader(srcStream);

        StreamCopy(dstStream, zsr);
      }
      catch
      {
        result = false;
      }
      finally
      {
        if (srcStream != null)
          srcStream.Close();


      }

      return result;
    }
  }
}
