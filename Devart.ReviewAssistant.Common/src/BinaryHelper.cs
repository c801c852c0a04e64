/*
 * Decides whether text looks binary by scanning characters for control codes or runs of null
 * characters. IsFileBinary opens a file for reading, allowing other processes to keep writing to
 * it, and passes a reader to IsStreamBinary. IsStreamBinary stops at the first sign of binary
 * content.
 */
namespace Devart.ReviewAssistant.Common
{
  using System;
  using System.IO;

  public static class BinaryHelper
  {
    public static bool IsFileBinary(string filePath)
    {
      if (!File.Exists(filePath))
      {
        throw new FileNotFoundException("Specified file was not found.", filePath);
      }

      using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        // Passing true lets the reader pick the encoding from a byte order mark, so the scan sees
        // decoded characters rather than raw bytes.
        using (StreamReader reader = new StreamReader(stream, true))
        {
          return BinaryHelper.IsStreamBinary(reader);
        }
      }
    }

    public static bool IsStreamBinary(TextReader stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      const int BinDetectedStartValue = 0;
      const int BinDetectedEndValue = 8;
      const int BinDetectedStartValueAlt = 13;
      const int BinDetectedEndValueAlt = 26;

      const int BinDetectedNullSequenceCount = 4;
      int nullSequenceCount = 0;

      int charRead;
      while ((charRead = stream.Read()) != -1)
      {
        if (charRead == 0)
        {
          // The count reaches 4 after four zeros, so the fifth zero in a row returns true.
          if (nullSequenceCount == BinDetectedNullSequenceCount)
          {
            return true;
          }

          ++nullSequenceCount;
        }
        else
        {
          nullSequenceCount = 0;

          // Codes 1–7 and 14–25 count as binary, while tab (9), line feed (10) and carriage return
          // (13) pass.
          if (((charRead > BinDetectedStartValue) && (charRead < BinDetectedEndValue)) ||
              ((charRead > BinDetectedStartValueAlt) && (charRead < BinDetectedEndValueAlt)))
          {
            return true;
          }
        }
      }

      return false;
    }
  }
}
