/*
 * Frames messages for the lobby TCP link and decodes them again. Each frame is a 4-byte length
 * passed through Utils.toBigEndian, one type byte (1 for UTF-8 text, 2 for raw bytes), then the
 * payload, and the length counts the type byte plus the payload. fromBytes turns one such frame
 * back into a Command holding either a string or a byte array.
 */
using System.IO;
using System.Text;

namespace LanriTo
{
    public sealed class Command
    {
        private const byte StringCode = 1;
        private const byte ByteCode = 2;
        /// <summary>
        /// Size of the type byte that sits between the length and the payload.
        /// </summary>
        public const int headerSize = sizeof(byte);
        private byte[] b;
        private string s;
        private byte code;

        public Command(string s)
        {
            code = StringCode;
            this.s = s;
            this.b = null;
        }
        public Command(byte[] b)
        {
            code = ByteCode;
            this.s = null;
            this.b = b;
        }
        public bool isStringCommand()
        {
            return code == StringCode;
        }
        public bool isByteCommand()
        {
            return code == ByteCode;
        }
        public string getString()
        {
            return s;
        }
        public byte[] getBytes()
        {
            return b;
        }
        public static byte[] toBytes(string payload)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(payload);
            return toBytes(bytes, StringCode);
        }
        /// <summary>
        /// Example: a two-byte payload gives l = 3, so the whole frame is 4 + 1 + 2 = 7 bytes.
        /// </summary>
        private static byte[] toBytes(byte[] bytes, byte code)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter m = new BinaryWriter(stream))
            {
                int l = bytes.Length + sizeof(byte);
                int len = Utils.toBigEndian(l);
                m.Write(len);
                m.Write(code);
                m.Write(bytes);
            }
            byte[] b = stream.ToArray();
            stream.Close();
            return b;
        }
        public static byte[] wrap(byte[] bytes)
        {
            return toBytes(bytes, ByteCode);
        }
        /// <summary>
        /// Returns null when fewer than 4 bytes arrived, when the stated payload doesn't fit in
        /// bytesRead, or when the type byte is unknown. Only the first frame in the buffer is
        /// decoded. Example: bytesRead 7 with length 3 gives r = 2, which is not above 7 - 4 - 1,
        /// so the frame is accepted.
        /// </summary>
        public static Command fromBytes(byte[] readBuffer, int bytesRead)
        {
            Command c = null;
            if (bytesRead < 4)
            {
                return c;
            }
            MemoryStream mr = new MemoryStream(readBuffer);
            using (BinaryReader rr = new BinaryReader(mr))
            {
                int r = Utils.fromBigEndian(rr.ReadInt32());

                // Removes the type byte from the count, leaving the payload length.
                r--;

                if (r > bytesRead - sizeof(int) - headerSize)
                {
                    return c;
                }

                byte k = rr.ReadByte();
                byte[] bret = rr.ReadBytes(r);
                if (k == StringCode)
                {
                    string ret = Encoding.UTF8.GetString(bret);
                    c = new Command(ret);
                }
                else if (k == ByteCode)
                {
                    c = new Command(bret);
                }
            }
            mr.Close();
            return c;
        }
    }
}
