/*
 * Sends commands over a TcpClient and collects replies into a locked queue. send writes the bytes
 * and, when asked, starts one asynchronous read. doRead runs as the read callback and appends
 * bytes until Command.fromBytes yields a complete command, then enqueues it for get to poll from
 * another thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System;

namespace LanriTo
{
    public sealed class CommandQueue
    {
        private readonly Queue<Command> queue;
        private readonly TcpClient tcp;
        private readonly byte[] readBuffer;
        /// <summary>
        /// Holds the bytes of a partly received command across reads. Only the read callback chain
        /// touches it.
        /// </summary>
        private readonly MemoryStream received = new MemoryStream();

        public CommandQueue(TcpClient tcp)
        {
            readBuffer = new byte[1024];
            this.tcp = tcp;
            queue = new Queue<Command>();
        }
        public void send(byte[] bytes, bool read)
        {
            byte[] bytesToSend = Command.wrap(bytes);
            tcp.GetStream().Write(bytesToSend, 0, bytesToSend.Length);
            tcp.GetStream().Flush();
            // Each send with read true starts one read chain, and that chain ends after one
            // command arrives.
            if (read)
            {
                readData();
            }
        }
        public void send(string str, bool read)
        {
            byte[] bytesToSend = Command.toBytes(str);
            tcp.GetStream().Write(bytesToSend, 0, bytesToSend.Length);
            tcp.GetStream().Flush();
            if (read)
            {
                readData();
            }
        }
        public void readData()
        {
            AsyncCallback callback = new AsyncCallback(doRead);
            tcp.GetStream().BeginRead(readBuffer, 0, readBuffer.Length, callback, null);
        }
        public Command get()
        {
            lock (queue)
            {
                if (queue.Count > 0)
                {
                    return queue.Dequeue();
                }
                return null;
            }
        }
        public void flush()
        {
            tcp.GetStream().Flush();
        }
        /// <summary>
        /// If EndRead throws, the chain stops and nothing is queued. If zero bytes arrive without a
        /// complete command, the buffer is reset and no further read is started.
        /// </summary>
        private void doRead(IAsyncResult r)
        {
            int readBytes; try { readBytes = tcp.GetStream().EndRead(r); } catch (Exception) { return; } // the connection was closed
            received.Write(readBuffer, 0, readBytes);
            Command c = Command.fromBytes(received.ToArray(), (int)received.Length);
            if (c == null && readBytes > 0)
            {
                readData(); // the rest of the command is still on its way
                return;
            }
            received.SetLength(0);
            if (c != null)
            {
                lock (queue)
                {
                    queue.Enqueue(c);
                }
            }
        }
    }
}
