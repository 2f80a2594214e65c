/*
 * Tracks the unread part of an input array for the deflate encoder, so StartIndex and Count move
 * together as bytes are consumed.
 */
namespace Unity.IO.Compression {
    // The bytes waiting to be encoded: Buffer[StartIndex .. StartIndex + Count).
    internal class DeflateInput {
        private byte[] buffer;
        private int count;
        private int startIndex;

        internal byte[] Buffer {
            get { return buffer; }
            set { buffer = value; }
        }

        internal int Count {
            get { return count; }
            set { count = value; }
        }

        internal int StartIndex {
            get { return startIndex; }
            set { startIndex = value; }
        }

        /// <summary>
        /// Count shrinks by the same n that StartIndex grows, so the window's end stays put:
        /// StartIndex 10 and Count 50, then ConsumeBytes(20), gives 30 and 30.
        /// </summary>
        internal void ConsumeBytes(int n) {
            startIndex += n;
            count -= n;
        }
    }
}
