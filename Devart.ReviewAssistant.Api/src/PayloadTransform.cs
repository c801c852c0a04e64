/// <summary>
/// Scrambles value in place and returns that same array: each byte is XORed with source[1], a seed
/// chained from the previous input byte, and generator output seeded from source bytes and the
/// length.
/// </summary>
internal static class PayloadTransform {
  public static byte[] Transform(byte[] source, byte[] value) {
    int params_num = source[1];
    int value_len = value.Length;

    byte seed = (byte)(value_len + 11 ^ params_num + 7);
    uint tempv1 = (uint)(source[0] | (source[2] << 8)) + ((uint)seed << 3);
    ushort tempv2 = 0;

    for (int i = 0; i < value_len; i++) {
      if ((i & 1) == 0) {
        tempv1 = tempv1 * 214013 + 2531011;
        tempv2 = (ushort)(tempv1 >> 16);
      }
      byte rand = (byte)tempv2;
      tempv2 >>= 8;

      byte val = value[i];
      value[i] = (byte)(val ^ params_num ^ (seed + 3) ^ rand);
      seed = val;
    }
    return value;
  }
}
