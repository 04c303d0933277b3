using System;

namespace Quarolix.KeyCab.Tes
{
    class SttCipher
    {
        /// <summary>
        /// Encrypt the supplied message and return the random seed initialisation and
        /// the encrypted message
        /// </summary>
        /// <param name="msg">The message bytes</param>
        /// <returns>The two seed bytes followed by the encrypted message</returns>
        static public byte[] EncryptMessage(byte[] msg)
        {
            int seed = GetSystemRandom();
            byte[] arb = new byte[msg.Length + 2];
            // The seed is stored as two 4-bit halves, so each byte is 0..15. For example, 0xA7
            // becomes 0x0A, 0x07, and DecryptMessage rejoins them.
            arb[0] = (byte)(seed >> 4);
            arb[1] = (byte)(seed & 0x0F);

            for (int i = 0; i < msg.Length; i++)
            {
                // The generator advances before each byte, so the seed itself is never a key byte.
                // DecryptMessage must step in the same order.
                seed = GetNewRandom(seed);
                int encrypt = msg[i] ^ seed;
                arb[i + 2] = (byte)(encrypt & 0xFF);
            }

            return arb;
        }

        /// <summary>
        /// Decrypt the buffer by iterating the key random number generator in the same
        /// way as the encryption process.
        /// </summary>
        /// <param name="buffer">The two seed bytes followed by the encrypted message</param>
        /// <returns>The decrypted message bytes, excluding the seed bytes</returns>
        static public byte[] DecryptMessage(byte[] buffer)
        {
            // A buffer shorter than the two seed bytes gives a negative length and throws.
            byte[] msg = new byte[buffer.Length - 2];

            int seed = (buffer[0] << 4) + buffer[1];

            int i = 2;
            int j = 0;
            while (i < buffer.Length )
            {
                seed = GetNewRandom(seed);
                int encrypt = buffer[i] ^ seed;
                msg[j] = (byte)(encrypt & 0xFF);

                ++i;
                ++j;
            }

            return msg;
        }

        static int GetNewRandom(int seed)
        {
            int nseed = seed;

            int bit;
            int mask;
            for (int i = 0; i < 8; i++)
            {
                // Each of the 8 rounds shifts left and feeds in the parity of bits 7, 3, 2 and 1.
                // Bits pushed above bit 7 are dropped by the final mask.
                bit = nseed & 0x8E;
                mask = 0x80;

                nseed <<= 1;

                for (int j = 1; j < 8; j++)
                {
                    if ((bit & mask) > 0)
                        nseed ^= 0x01;
                    mask >>= 1;
                }
            }

            return nseed & 0xFF;
        }

        static int GetSystemRandom()
        {
            Random rnd = new Random();
            return rnd.Next(255);
        }
    }
}
