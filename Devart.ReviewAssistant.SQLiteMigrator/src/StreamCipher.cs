/// <summary>
/// XORs each data byte in place with a mask built from key bytes 0 to 2 (so key needs at least
/// three), the data length and the previous input byte, and returns the same array.
/// </summary>
static class StreamCipher {
    public static byte[] Process(byte[] key, byte[] data)
    {
        byte cc = key[1];
        byte dd = (byte)((data.Length + 11) ^ (cc + 7));
        uint s = (key[0] | ((uint)key[2] << 8)) + ((uint)dd << 3);
        ushort r = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if ((i % 2) == 0)
            {
                // A linear congruential step runs once per two bytes: the low byte of r masks the
                // even position, and the high byte, after the shift, masks the odd one.
                s = s * 214013 + 2531011;
                r = (ushort)(s >> 16);
            }
            byte b2 = (byte)r;
            r >>= 8;
            byte b1 = data[i];
            data[i] = (byte)(b1 ^ cc ^ (dd + 3) ^ b2);
            // Chains the unmodified input byte into the next position's mask.
            dd = b1;
        }
        return data;
    }
}
