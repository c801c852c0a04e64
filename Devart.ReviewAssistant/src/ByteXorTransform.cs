/// <summary>
/// Transforms f in place and returns the same array: each byte is XORed with k[1], the previous
/// input byte plus three, and a mask from a generator stepped every second byte.
/// </summary>
internal static class ByteXorTransform
{
  public static byte[] XorBytes(byte[] k, byte[] f)
  {
    byte k0 = k[1];
    int fl = f.Length;
    byte k1 = (byte)((fl + 11) ^ (k0 + 7));
    uint k1u = k[0] | (uint)k[2] << 8;
    uint k2 = k1u + ((uint)k1 << 3);
    ushort k3 = 0;
    for (int i = 0; i < fl; i++)
    {
      if ((i & 1) == 0)
      {
        k2 = k2 * 214013u + 2531011u;
        k3 = (ushort)(k2 >> 16);
      }
      byte mask = (byte)k3;
      k3 >>= 8;        
      byte c = f[i];
      f[i] = (byte)(c ^ k0 ^ (k1 + 3) ^ mask);
      k1 = c;
    }

    return f;
  }
}
