/*
 * Tests DVRClient against a local recorder on loopback port 80 and the account's command port, and
 * against a bare TcpListener that resets connections or holds them open. Commands are either
 * called directly on the test thread (login, then status, then image) or queued after
 * StartCommandQueue. Queued commands report through the DVRCommandCompleted and DVRError events,
 * and the tests wait on those events or pump the message loop.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ixnoZa.DVR.Stubs;
using Xunit;

namespace ixnoZa.DVR.Tests
{
    public class DVRClientTests
    {
        /// <summary>
        /// These are the statuses expected from the trailer, one per channel: the second is M, the
        /// third A, the fifth V and the rest Default.
        /// </summary>
        static readonly DVRStatus[] TrailerStatuses =
        {
            DVRStatus.Default, DVRStatus.StatusM, DVRStatus.StatusA, DVRStatus.Default, DVRStatus.StatusV,
            DVRStatus.Default, DVRStatus.Default, DVRStatus.Default, DVRStatus.Default, DVRStatus.Default,
            DVRStatus.Default, DVRStatus.Default, DVRStatus.Default, DVRStatus.Default, DVRStatus.Default, DVRStatus.Default
        };

        [Fact]
        public void LoginStatusAndImageGiveTheAskedChannelAndTheTrailerStatuses()
        {
            using (Recorder recorder = new Recorder())
            {
                DVRClient client = new DVRClient(Recorder.Account());
                client.DVRCommandLogin();
                client.DVRCommandGetStatus();
                client.ChannelMode = DVRChannelModes.Channel7;
                client.DVRCommandGetImage();

                // Login and GetStatus make no request that the recorder logs. Only the image
                // request reaches port 80, and Channel7 is sent as ch 6.
                Assert.Equal(new[] { "port 80 ch 6 credentials ok" }, recorder.Lines);
                // The centre pixel of a single-channel picture has that channel's fill colour, and
                // Near allows JPEG error of under 24 per component.
                Assert.True(FormHelper.Near(RecorderStandIn.ChannelColor(6), client.Image.GetPixel(160, 120)));
                Assert.Equal(TrailerStatuses, client.Status);
            }
        }

        [Fact]
        public void WrongPasswordGivesNoPictureAndKeepsTheStatuses()
        {
            using (Recorder recorder = new Recorder())
            {
                DVRClient client = new DVRClient(Recorder.Account("wrong"));
                client.DVRCommandLogin();
                client.DVRCommandGetStatus();
                client.DVRCommandGetImage();

                Assert.Equal(new[] { "port 80 ch 0 credentials refused" }, recorder.Lines);
                Assert.Null(client.Image);
                // After a 401 the statuses stay Default and are not read from the reply.
                Assert.All(client.Status, s => Assert.Equal(DVRStatus.Default, s));
            }
        }

        [Fact]
        public void QualityAndChannelChangesReachTheCommandPort()
        {
            using (Recorder recorder = new Recorder())
            {
                DVRClient client = new DVRClient(Recorder.Account());
                client.DVRCommandLogin();
                client.Quality = DVRQualityModes.High;
                client.DVRCommandSetQuality();
                client.ChannelMode = DVRChannelModes.Channel13To16;
                client.DVRCommandSetChannelMode();

                // The requests may be logged only after these calls return, so the test pumps the
                // message loop until both lines are there.
                Assert.True(FormHelper.PumpUntil(() => recorder.Lines.Length == 2));
                // Both requests go to command port 9000. High is expected as quality code 03, and
                // that request still carries ch 0.
                Assert.Equal(new[] { "port 9000 ch 0 quality 03 credentials ok", "port 9000 ch 19 credentials ok" }, recorder.Lines);
            }
        }

        [Fact]
        public void CommandsQueuedFromSeveralThreadsAtOnceAllRunOnce()
        {
            DVRClient client = new DVRClient(Recorder.Account());
            int runs = 0;
            client.StartCommandQueue();
            // Four threads add 50,000 commands each at the same time. Each command must run
            // exactly once to reach 200,000, so the count fails if concurrent adds lose or repeat
            // items.
            Parallel.For(0, 4, thread =>
            {
                for (int n = 0; n < 50000; n++) client.AddToCommandQueue(delegate { Interlocked.Increment(ref runs); });
            });
            FormHelper.PumpUntil(() => Volatile.Read(ref runs) == 200000);
            client.DVRCommandDisconnect();

            Assert.Equal(200000, runs);
        }

        /// <summary>
        /// A recorder on port 80 that resets the first connections, then takes one request, sends
        /// the reply (if any) in one write and keeps the connection open until the client closes it.
        /// </summary>
        static TcpListener HoldingRecorder(byte[] reply, int resets = 0)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, RecorderStandIn.ImagePort);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    Socket socket = listener.AcceptSocket();
                    byte[] buffer = new byte[4096];
                    socket.Receive(buffer);
                    // Each reset closes the socket with zero linger, so the client sees a reset
                    // rather than an orderly close. The next connection is then accepted and read.
                    for (; resets > 0; resets--)
                    {
                        socket.LingerState = new LingerOption(true, 0);
                        socket.Close();
                        socket = listener.AcceptSocket();
                        socket.Receive(buffer);
                    }
                    if (reply != null) socket.Send(reply);
                    // This reads until the client closes, so the end of the reply is never marked
                    // by the connection closing. The client has to stop on Content-Length or on
                    // its own timeout.
                    while (socket.Receive(buffer) > 0) { }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void AReplyThatArrivesWholeInTheFirstChunkIsReadAtOnce()
        {
            MemoryStream reply = new MemoryStream();
            using (Bitmap bitmap = new Bitmap(8, 8)) bitmap.Save(reply, ImageFormat.Jpeg);
            byte[] trailer = new byte[74];
            trailer[0] = (byte)'E';
            trailer[3] = (byte)DVRStatus.StatusM;
            reply.Write(trailer, 0, trailer.Length);
            byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + reply.Length + "\r\n\r\n");
            byte[] whole = new byte[header.Length + reply.Length];
            header.CopyTo(whole, 0);
            reply.ToArray().CopyTo(whole, header.Length);
            // The whole reply is kept small enough to arrive as the first chunk, which is the case
            // under test.
            Assert.True(whole.Length <= 1024);

            TcpListener listener = HoldingRecorder(whole);
            try
            {
                DVRClient client = new DVRClient(Recorder.Account());
                client.DVRCommandLogin();
                client.DVRCommandGetStatus();
                Stopwatch watch = Stopwatch.StartNew();
                client.DVRCommandGetImage();

                // The connection is held open, so an answer in under 3 s shows the client stopped
                // at Content-Length instead of waiting for more data.
                Assert.True(watch.ElapsedMilliseconds < 3000);
                Assert.Equal(new Size(8, 8), client.Image.Size);
                // Setting the trailer's fourth byte to M shows up as the second channel's status,
                // so statuses start two bytes into the trailer, after the leading E.
                Assert.Equal(DVRStatus.StatusM, client.Status[1]);
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void AnImageRequestThatTimesOutCompletesWithNoPictureAndTheQueueGoesOn()
        {
            // One reset fails the direct request, and the next connection is read but never
            // answered.
            TcpListener listener = HoldingRecorder(null, 1);
            try
            {
                DVRClient client = new DVRClient(Recorder.Account());
                client.DVRCommandLogin();
                client.DVRCommandGetStatus();
                // A reset connection fails the first request and must stop its timer too.
                Assert.ThrowsAny<SocketException>(() => client.DVRCommandGetImage());
                int errors = 0, images = 0;
                ManualResetEvent later = new ManualResetEvent(false);
                client.DVRError += delegate { Interlocked.Increment(ref errors); };
                // A timed-out request should count as a completed GetImage with no picture, not as
                // a DVRError.
                client.DVRCommandCompleted += (sender, e) => { if (e.Command == DVRCommands.GetImage) Interlocked.Increment(ref images); };
                client.StartCommandQueue();
                Stopwatch watch = Stopwatch.StartNew();
                client.AddToCommandQueue(client.DVRCommandGetImage);
                // This runs only after the timed-out request, which shows that the queue goes on
                // past it.
                client.AddToCommandQueue(delegate { later.Set(); });

                Assert.True(later.WaitOne(10000));
                Assert.True(FormHelper.PumpUntil(() => Volatile.Read(ref images) == 1));
                Assert.True(watch.ElapsedMilliseconds > 5500); // the full time limit of 6 s
                client.DVRCommandDisconnect();
                Assert.Equal(0, Volatile.Read(ref errors));
                Assert.Null(client.Image);
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void WithNoRecorderTheQueuedCommandsRaiseDVRError()
        {
            DVRClient client = new DVRClient(Recorder.Account());
            ManualResetEvent error = new ManualResetEvent(false);
            client.DVRError += delegate { error.Set(); };
            client.StartCommandQueue();
            client.AddToCommandQueue(client.DVRCommandLogin);
            client.AddToCommandQueue(client.DVRCommandGetStatus);
            client.AddToCommandQueue(client.DVRCommandGetImage);

            Assert.True(error.WaitOne(10000));
            Assert.Null(client.Image);
        }
    }
}
