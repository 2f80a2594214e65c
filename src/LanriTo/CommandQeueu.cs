/*
 * Sends framed commands over a TcpClient stream and collects decoded replies in a locked queue
 * that the caller drains with get. Reading is one-shot: readData, or send with read true, starts a
 * single asynchronous read of up to 1024 bytes. doRead decodes at most one Command from that read
 * and starts no further read, so callers must re-arm reading after each reply.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System;

namespace LanriTo
{
    public sealed class CommandQeueu
    {
        /// <summary>
        /// Locked on both sides because doRead runs on the asynchronous I/O callback while get runs
        /// on the caller's thread.
        /// </summary>
        private readonly Queue<Command> queue;
        private readonly TcpClient tcp;
        private readonly byte[] readBuffer;

        public CommandQeueu(TcpClient tcp)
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
        /// The count from EndRead bounds what Command.fromBytes treats as received; a read that
        /// doesn't decode is dropped without queueing anything.
        /// </summary>
        private void doRead(IAsyncResult r)
        {
            int readBytes = tcp.GetStream().EndRead(r);
            Command c = Command.fromBytes(readBuffer, readBytes);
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
