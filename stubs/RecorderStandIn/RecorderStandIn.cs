// Stand-in for the digital video recorder that DVR Viewer talks to. It is not the device: it
// answers the viewer's snapshot request (GET /cgi-bin/net_jpeg.cgi?ch=N with Basic credentials)
// on 127.0.0.1 port 80 and on the account's command port with a JPEG drawn for that request and
// the 74-byte status trailer that DVRClient reads, and logs one line per request (with the
// quality code that a quality request carries).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ixnoZa.DVR.Stubs
{
    public class RecorderStandIn : IDisposable
    {
        public const int ImagePort = 80;
        const int TrailerLength = 74;
        const int FrameInterval = 40;

        private readonly int m_commandPort;
        private readonly string m_credentials;
        private readonly byte[] m_statuses;
        private readonly TextWriter m_log;
        private TcpListener[] m_listeners;
        private int m_counter;

        /// <summary>
        /// statuses holds one byte per channel, sent as is (0 Default, 1 M, 2 A, 4 V).
        /// </summary>
        public RecorderStandIn(int commandPort, string user, string password, byte[] statuses, TextWriter log)
        {
            m_commandPort = commandPort;
            m_credentials = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
            m_statuses = statuses;
            m_log = log;
        }

        public void Start()
        {
            m_listeners = new[] { Listen(ImagePort), Listen(m_commandPort) };
        }

        public void Dispose()
        {
            foreach (TcpListener listener in m_listeners)
            {
                listener.Stop();
            }
        }

        private TcpListener Listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Thread thread = new Thread(() => Accept(listener, port));
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private void Accept(TcpListener listener, int port)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Answer(client.GetStream(), port);
                }
                catch (Exception)
                {
                    // The peer closed without reading, or sent nothing; go on with the next one.
                }
                client.Close();
            }
        }

        private void Answer(NetworkStream stream, int port)
        {
            stream.ReadTimeout = 5000;
            string request = ReadHeader(stream);
            int ch = -1;
            string quality = "";
            bool authorized = false;
            foreach (string line in request.Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.StartsWith("GET ") && line.Contains("?ch="))
                {
                    string value = line.Substring(line.IndexOf("?ch=") + 4).Split(' ', '&')[0];
                    int.TryParse(value, out ch);
                    if (line.Contains("&quality="))
                    {
                        quality = " quality " + line.Substring(line.IndexOf("&quality=") + 9).Split(' ', '&')[0];
                    }
                }
                else if (line.StartsWith("Authorization:"))
                {
                    authorized = line.Substring("Authorization:".Length).Trim() == m_credentials;
                }
            }
            m_log.WriteLine("port {0} ch {1}{2} credentials {3}", port, ch, quality, authorized ? "ok" : "refused");

            if (!authorized)
            {
                Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"DVR\"\r\nContent-Length: 0\r\n\r\n"));
                return;
            }
            Thread.Sleep(FrameInterval); // a camera gives at most 25 pictures a second
            byte[] jpeg = DrawPicture(ch, Interlocked.Increment(ref m_counter));
            byte[] trailer = new byte[TrailerLength];
            trailer[0] = (byte)'E';
            Array.Copy(m_statuses, 0, trailer, 2, m_statuses.Length);
            string header = "HTTP/1.1 200 OK\r\nContent-Type: image/jpeg\r\nContent-Length: "
                + (jpeg.Length + trailer.Length) + "\r\nConnection: close\r\n\r\n";
            Write(stream, Encoding.ASCII.GetBytes(header));
            Write(stream, jpeg);
            Write(stream, trailer);
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string ReadHeader(Stream stream)
        {
            StringBuilder text = new StringBuilder();
            byte[] buffer = new byte[1024];
            while (text.ToString().IndexOf("\r\n\r\n") < 0)
            {
                int len = stream.Read(buffer, 0, buffer.Length);
                if (len <= 0) break;
                text.Append(Encoding.ASCII.GetString(buffer, 0, len));
            }
            return text.ToString();
        }

        /// <summary>
        /// Channels 0-15 fill the picture with their own colour and number; 16-19 show the four
        /// channels of that quad in a 2x2 grid. The counter tells one picture from the next. At
        /// 320x240 the picture is smaller than the viewer's picture box: Mono's libgdiplus does not
        /// paint a 24-bit picture in a double-buffered box that is no larger than the picture.
        /// </summary>
        private static byte[] DrawPicture(int ch, int counter)
        {
            using (Bitmap bitmap = new Bitmap(320, 240))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 20))
            {
                if (ch >= 16 && ch <= 19)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        DrawChannel(graphics, font, (ch - 16) * 4 + i, new Rectangle(i % 2 * 160, i / 2 * 120, 160, 120));
                    }
                }
                else
                {
                    DrawChannel(graphics, font, ch, new Rectangle(0, 0, 320, 240));
                }
                graphics.DrawString("#" + counter, font, Brushes.White, 4, 206);
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }

        private static void DrawChannel(Graphics graphics, Font font, int channel, Rectangle area)
        {
            using (Brush brush = new SolidBrush(ChannelColor(channel)))
            {
                graphics.FillRectangle(brush, area);
            }
            graphics.DrawString("CH " + (channel + 1), font, Brushes.White, area.X + 8, area.Y + 8);
        }

        /// <summary>
        /// A colour of its own for each of the 16 channels.
        /// </summary>
        public static Color ChannelColor(int channel)
        {
            return Color.FromArgb(40 + channel % 4 * 60, 40 + channel / 4 % 4 * 60, 220 - channel % 16 * 12);
        }

        static int Main(string[] args)
        {
            int port;
            if (args.Length != 4 || !int.TryParse(args[0], out port) || args[3].Length != 16)
            {
                Console.Error.WriteLine("usage: RecorderStandIn.exe <command port> <user> <password> <16 statuses, each 0, 1 (M), 2 (A) or 4 (V)>");
                return 2;
            }
            byte[] statuses = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                statuses[i] = (byte)(args[3][i] - '0');
            }
            RecorderStandIn recorder = new RecorderStandIn(port, args[1], args[2], statuses, Console.Out);
            recorder.Start();
            Console.WriteLine("Recorder stand-in on 127.0.0.1 ports {0} and {1}", ImagePort, port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
