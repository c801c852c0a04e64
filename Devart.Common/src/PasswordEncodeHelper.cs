/*
 * Turns a password into a Base64 string and back. Its UTF-16 bytes are DES-encrypted with the
 * fixed key and IV below, and one trailing byte records whether encryption happened (1) or the raw
 * bytes were kept (0). DecodePassword reads that byte to choose between decryption and plain
 * decoding, so both methods depend on this layout.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Devart.Common {
  public static class PasswordEncodeHelper {
    private static byte[] _key = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
    private static byte[] _iv = {0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01};

    public static string EncodePassword(string password) {
      // Null encodes like an empty string.
      if (password == null) {
        password = string.Empty;
      }
      byte[] buffer = Encoding.Unicode.GetBytes(password);
      byte[] encodedBuffer = null;
      bool encodeSucceeded = false;
      try {
        DES des = new DESCryptoServiceProvider();
        ICryptoTransform ct = des.CreateEncryptor(_key, _iv);
        encodedBuffer = ct.TransformFinalBlock(buffer, 0, buffer.Length);
        encodeSucceeded = true;
      }
      catch (CryptographicException) {
        // If DES is unavailable, the plain bytes are kept and flagged 0 below.
        encodedBuffer = buffer;
      }

      Array.Resize(ref encodedBuffer, encodedBuffer.Length + 1);
      encodedBuffer[encodedBuffer.Length - 1] = encodeSucceeded ? (byte)1 : (byte)0;
      return Convert.ToBase64String(encodedBuffer);
    }

    public static string DecodePassword(string encodedPassword) {
      if (string.IsNullOrEmpty(encodedPassword)) {
        return string.Empty;
      }
      byte[] buffer = Convert.FromBase64String(encodedPassword);
      string result;
      try {
        // Any failure here, including an empty decoded buffer or ciphertext that will not decrypt,
        // returns an empty string.
        if (buffer[buffer.Length - 1] != 0) {
          DES des = new DESCryptoServiceProvider();
          ICryptoTransform ct = des.CreateDecryptor(_key, _iv);
          byte[] encodedBuffer = ct.TransformFinalBlock(buffer, 0, buffer.Length - 1);
          result = Encoding.Unicode.GetString(encodedBuffer, 0, encodedBuffer.Length);
        }
        else {
          result = Encoding.Unicode.GetString(buffer, 0, buffer.Length - 1);
        }
      }
      catch {
        result = string.Empty;
      }
      return result;
    }
  }
}
