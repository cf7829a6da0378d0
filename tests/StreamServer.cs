/*
 * Serves a fixed WAV over HTTP/1.0 on a loopback port chosen by the system, one connection at a
 * time on a background thread, for tests that point MPlayer at it. Each request is read up to its
 * blank line, answered with a head and the body, then closed. Dispose stops the listener, and the
 * exception that follows ends the serving loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Radio2MP3Project.Tests
{
    /// <summary>
    /// Serves Body over HTTP on 127.0.0.1 to every request, and 404 to the path /missing.
    /// </summary>
    class StreamServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Url reads back once Start has bound it.
        /// </summary>
        private TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>
        /// Ten seconds of 8 kHz, 8-bit mono silence as a WAV file.
        /// </summary>
        public byte[] Body = MakeWav(80000);

        public StreamServer()
        {
            _listener.Start();
            // Background, so the test process can exit while this thread still waits in
            // AcceptTcpClient.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + path;
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        string request = reader.ReadLine() ?? "";
                        // Reads the whole request, so the close does not reset the connection.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        // The path is matched with its surrounding spaces on the request line, so
                        // "/missingfile" would not count.
                        bool missing = request.Contains(" /missing ");
                        // Content-Length tells the client where the body ends, since the
                        // connection closes right after it.
                        string head = missing ? "HTTP/1.0 404 Not Found\r\nContent-Length: 0\r\n\r\n"
                            : "HTTP/1.0 200 OK\r\nContent-Type: audio/wav\r\nContent-Length: " + Body.Length + "\r\n\r\n";
                        byte[] headBytes = Encoding.ASCII.GetBytes(head);
                        stream.Write(headBytes, 0, headBytes.Length);
                        if (!missing) stream.Write(Body, 0, Body.Length);
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private static byte[] MakeWav(int samples)
        {
            MemoryStream wav = new MemoryStream();
            BinaryWriter w = new BinaryWriter(wav);
            // The RIFF size counts the 36 header bytes that follow it plus the sample data.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // Format chunk: size 16, PCM, one channel, 8000 samples a second, 8000 bytes a second
            // at one byte per sample, block align 1, and 8 bits per sample.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples);
            // For unsigned 8-bit PCM, 128 is the midpoint, which is silence.
            for (int i = 0; i < samples; i++) w.Write((byte)128);
            return wav.ToArray();
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
