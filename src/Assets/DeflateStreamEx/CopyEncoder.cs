using System;
using System.Diagnostics;


namespace Unity.IO.Compression {
    internal class CopyEncoder {
        const int PaddingSize = 5;
        // the protocol allows 0xffff, but we assume minimum output buffer of 64 bytes (see Deflater.MinOutputSize)
        const int MaxUncompressedBlockSize = 65536; // 4bit block header (001|F) + 16bit len + 16 bit nlen + 64K


        public CopyEncoder() { }

        // only called from DeflateStream
        public void GetBlock(DeflateInput input, OutputBuffer output, bool isFinal) {
            Debug.Assert(input != null, "Can't create a meaningful empty block here ");

            int len = 0;
            if (input != null) {
                // Reserves PaddingSize bytes for the header bits, their flush to a byte boundary,
                // and the two 16-bit length fields, so the block always fits in the output buffer.
                len = Math.Min(input.Count, output.FreeBytes - PaddingSize - output.BitsInBuffer);
                // Caps the payload at 65536 - 5 = 65531 bytes, which keeps it within the 16-bit
                // LEN field.
                if (len > MaxUncompressedBlockSize - PaddingSize) {
                    len = MaxUncompressedBlockSize - PaddingSize; //trim original to max block size          
                }
            }

            if (isFinal) {
                output.WriteBits(3, 0x01); // 3 bits => BFINAL = 1 (last block) & BTYPE = 00 (stored)
            }
            else {
                output.WriteBits(3, 0x00); // 3 bits => BFINAL = 0 (not last block) & BTYPE = 00 (stored)
            }

            // Stored blocks need the length fields to start on a byte boundary.
            output.FlushBits();

            // A zero length is still written, which gives an empty stored block.
            WriteLenNLen((UInt16)len, output);

            if (input != null && len > 0) {
                output.WriteBytes(input.Buffer, input.StartIndex, len);
                input.ConsumeBytes(len);
            }
        }

        void WriteLenNLen(UInt16 len, OutputBuffer output) {
            output.WriteUInt16(len);
            // NLEN is the one's complement of LEN; for example, 0x0005 gives 0xFFFA.
            UInt16 onesCompLen = (UInt16)~len;
            output.WriteUInt16(onesCompLen);
        }
    }
}
