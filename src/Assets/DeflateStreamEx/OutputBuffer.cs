using System;

namespace Unity.IO.Compression {
    // The encoder's output: bits are written least significant first, as deflate stores them.
    internal class OutputBuffer {
        private byte[] byteBuffer;  // buffer for storing bytes
        private int pos;            // position
        private uint bitBuf;        // store uncomplete bits 
        private int bitCount;       // number of bits in bitBuffer 

        internal void UpdateBuffer(byte[] output) {
            byteBuffer = output;
            pos = 0;
        }

        internal int BytesWritten {
            get { return pos; }
        }

        internal int FreeBytes {
            get { return byteBuffer.Length - pos; }
        }

        // bytes the pending bits may still take
        internal int BitsInBuffer {
            get { return (bitCount / 8) + 1; }
        }

        internal void WriteUInt16(ushort value) {
            byteBuffer[pos++] = (byte)value;
            byteBuffer[pos++] = (byte)(value >> 8);
        }

        internal void WriteBits(int n, uint bits) {
            bitBuf |= bits << bitCount;
            bitCount += n;
            if (bitCount >= 16) {
                byteBuffer[pos++] = (byte)bitBuf;
                byteBuffer[pos++] = (byte)(bitBuf >> 8);
                bitCount -= 16;
                bitBuf >>= 16;
            }
        }

        // writes the pending bits, padding the last byte with zeros
        internal void FlushBits() {
            while (bitCount >= 8) {
                byteBuffer[pos++] = (byte)bitBuf;
                bitCount -= 8;
                bitBuf >>= 8;
            }
            if (bitCount > 0) {
                byteBuffer[pos++] = (byte)bitBuf;
                bitBuf = 0;
                bitCount = 0;
            }
        }

        internal void WriteBytes(byte[] byteArray, int offset, int count) {
            if (bitCount == 0) {
                Array.Copy(byteArray, offset, byteBuffer, pos, count);
                pos += count;
            }
            else {
                for (int i = 0; i < count; i++) {
                    WriteBits(8, byteArray[offset + i]);
                }
            }
        }
    }
}
