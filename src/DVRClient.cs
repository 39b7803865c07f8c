/*
 * Fetches JPEG snapshots and per-channel status from a DVR by writing HTTP requests on raw TCP
 * sockets and parsing replies by hand. Queued command methods run one at a time on a background
 * thread started by StartCommandQueue. Each reports through DVRCommandCompleted, and an exception
 * out of a command ends that thread with DVRError unless a disconnect was requested. Login opens
 * no connection; it only builds the Authorization header and sets the snapshot port to 80, so it
 * must precede GetImage, as GetStatus must precede a reply carrying a status trailer.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Drawing;
using System.IO;
using System.Threading;

namespace ixnoZa.DVR
{

    /// <summary>
    /// Tells DVRCommandCompleted handlers which command finished; the value is fixed at
    /// construction.
    /// </summary>
    public class DVRCommandArgs : EventArgs
    {
        private DVRCommands m_command;
        public DVRCommandArgs(DVRCommands command)
        {
            m_command = command;
        }
        public DVRCommands Command
        {
            get { return m_command; }
        }
    }
    /// <summary>
    /// Carries no data; DVRError only signals that the command thread stopped on an exception.
    /// </summary>
    public class DVRErrorArgs : EventArgs
    {
        public DVRErrorArgs()
        {
        }
    }


	public class DVRClient
	{
        private Account m_account;
        private Socket m_socket;
        private string m_IP;
        private string  m_base64;
        /// <summary>
        /// This is the port for snapshot requests, 0 until DVRCommandLogin sets it to 80; quality
        /// and channel requests use the account's port instead.
        /// </summary>
        private ushort m_serverPort ;
        private bool m_isPAL;
        /// <summary>
        /// Milliseconds counted by CheckStatus since Starttimer, and the count past which the
        /// pending receive is abandoned.
        /// </summary>
        private int m_httpcount;
        private int m_httptimelimit;
        private Timer m_httptimer;
        private bool m_isConnected;
        /// <summary>
        /// Null until DVRCommandGetStatus fills it with MaxChannels entries; GetImage then
        /// overwrites entries in place.
        /// </summary>
        private DVRStatus[] m_status;
        private DVRQualityModes m_quality;
        private DVRChannelModes m_channelMode;
        /// <summary>
        /// Holds the last decoded snapshot; a reply without a JPEG start marker leaves the previous
        /// one, and a timeout sets it to null.
        /// </summary>
        private Bitmap m_image;
        /// <summary>
        /// Disconnect sets this to stop the dispatch loop and to keep its catch from raising
        /// DVRError; StartCommandQueue clears it.
        /// </summary>
        private bool m_canDisconnect;

        /// <summary>
        /// Sizes the status array and sets how many status bytes are read from a reply trailer.
        /// </summary>
        public static int MaxChannels { get { return 16; } }

        public delegate void DVRCommandCompletedEventHandler(object sender, DVRCommandArgs e);
        private DVRCommandCompletedEventHandler m_commandCompleted;

        public delegate void DVRErrorEventHandler(object sender, DVRErrorArgs e);
        private DVRErrorEventHandler m_error;

		/// <summary>
		/// Resolves the account's address once. A literal address is kept as typed, and a host name
		/// is looked up with DNS, keeping its first address. Any lookup failure leaves the all-zero
		/// address instead of throwing.
		/// </summary>
		public DVRClient(Account account)
        {
            m_account = account;
            try
            {
                IPAddress.Parse(m_account.IP);
                m_IP = m_account.IP;
            }
            catch (FormatException )
            {
                try
                {
                    IPHostEntry host = Dns.GetHostEntry(m_account.IP);
                    m_IP = host.AddressList[0].ToString();
                }
                catch (System.Exception )
                {
                    m_IP = "0.0.0.0";
                }
            }
        }

        public bool IsPAL { get { return m_isPAL; } }
        public ushort ServerPort { get { return m_serverPort; } }

        /// <summary>
        /// Guards m_httptimer between the timer's thread-pool callback and the command thread, so
        /// only one of them disposes it and GetImage's catch sees a settled null check.
        /// </summary>
        object m_lockThis = new object();

        /// <summary>
        /// Disposes and drops the timer; a second call does nothing because the field is already
        /// null.
        /// </summary>
        public void Finaltimer()
        {
			lock (m_lockThis)
			{
				if(m_httptimer!=null)
				{
					m_httptimer.Dispose();
					m_httptimer = null;
				}
			}
        }

        /// <summary>
        /// Timer callback, called every 200 ms. Once the count passes the limit, closing the socket
        /// ends the blocked Receive, and GetImage completes here with a null Image. With a limit of 6000
        /// this happens on the 31st tick (count 6200), 6 s after start.
        /// </summary>
        public void CheckStatus(Object stateInfo)
        {
            m_httpcount += 200;
            if (m_httpcount > this.m_httptimelimit)
            {
                this.Finaltimer();
                if (m_socket != null)
                {
                    m_socket.Close();
                    m_socket = null;
                }
                m_image = null;
                RaiseDVRCommandCompleted(DVRCommands.GetImage);
            }
        }

        /// <summary>
        /// A due time of 0 fires the first tick at once, so the count is 200 after it. The new
        /// timer replaces the field, which is why GetImage stops each timer before the next request
        /// starts one.
        /// </summary>
        public void Starttimer(int limit)
        {
            m_httptimelimit = limit;
            m_httpcount = 0;
            TimerCallback callback = new TimerCallback(CheckStatus);
            m_httptimer = new Timer(callback, null, 0, 200);
        }

        /// <summary>
        /// Opens a new IPv4 TCP connection to the resolved address and stores it in m_socket, where
        /// the timer and Disconnect can close it. A failed connect throws out of the command and
        /// ends the command thread.
        /// </summary>
        private Socket GetSocket(ushort port)
        {
            m_socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork,
                                                        SocketType.Stream,
                                                        ProtocolType.Tcp);            
            m_socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, 1);
            m_socket.Connect(new IPEndPoint(IPAddress.Parse(m_IP), port));
            return m_socket;
        }

        /// <summary>
        /// Builds the snapshot request for the channel in ChannelMode; for SetQuality it also
        /// carries the quality code given in var1. m_base64 is set by DVRCommandLogin; before that
        /// it is null, and the request carries no Authorization line.
        /// </summary>
        byte[] GetCommandBuffer(DVRCommands command, string ip, string var1, string var2,string var3)
        {
            // The channel always comes from ChannelMode, so the text SetChannelMode passes as var1
            // is not read here.
            int i = (int)ChannelMode;
            // For example, if ChannelMode converts to 3 and var1 is "02", the request line asks
            // for ch=3&quality=02.
            string quality = command == DVRCommands.SetQuality ? "&quality=" + var1 : "";
            string data = "GET /cgi-bin/net_jpeg.cgi?ch="+i.ToString()+quality+" HTTP/1.1\r\n";
            string data1 = "Accept: */*\r\n";
            string data2 = "Accept-Language: zh-tw\r\n";
            string data3 = "Accept-Encoding: gzip, deflate\r\n";
            string data4 = "Host: " + ip + "\r\n";
            string data5 = "Connection: Keep-Alive\r\n\r\n";
            string strRequest = data + m_base64 +
                                    data1 +
                                    data2 +
                                    data3 +
                                    data4 +
                                    data5;
            byte[] btRequest = System.Text.Encoding.ASCII.GetBytes(strRequest);
            return btRequest;
        }

        /// <summary>
        /// Reads 1024-byte chunks until the reply is complete, then joins them. The target length
        /// is Content-Length plus the header length: a header ending at byte 180 with
        /// Content-Length 20000 stops once 20180 bytes have arrived. Without that field in the
        /// first chunk, it reads until the peer closes and Receive returns 0.
        /// </summary>
        byte[] Receive()
        {
            List<byte[]> listBuf = new List<byte[]>();
            List<int> listLen = new List<int>();

            int totalLength = 0;
            bool bGotContentLength = false;
            int iContentLength = -1;
            while (true)
            {
                // A fresh buffer is needed on each pass because the list keeps the reference;
                // reusing one would overwrite earlier chunks.
                byte[] buffer = new byte[1024];
                int len = m_socket.Receive(buffer);
                if (len <= 0)
                {
                    break;
                }
                totalLength += len;

                listBuf.Add(buffer);
                listLen.Add(len);

                if (!bGotContentLength)
                {
                    // ASCII decoding maps each byte to one char, so indexes found in this string
                    // are byte indexes into buffer.
                    string strHeader = System.Text.Encoding.ASCII.GetString(buffer, 0, len);
                    int index = strHeader.IndexOf("Content-Length:");
                    if (index >= 0)
                    {
                        index += "Content-Length:".Length;

                        int length = 0;
                        // Counts the value's bytes up to the CR that ends the line; the space
                        // after the colon is included, and Int32.Parse accepts it.
                        for (int i = index; i < len; i++)
                        {
                            if (buffer[i] == 13)
                            {
                                break;
                            }
                            length += 1;
                        }
                        int iHeaderLength = 0;
                        // iHeaderLength becomes the offset just past the blank line, and stays 0
                        // if that line is not in the first chunk.
                        for (int i = index + length; i + 3 < len; i++)
                        {
                            if (buffer[i] == 13 && buffer[i + 1] == 10 && buffer[i + 2] == 13 && buffer[i + 3] == 10)
                            {
                                iHeaderLength = i + 4;
                                break;
                            }
                        }
                        String strContentLength = System.Text.Encoding.ASCII.GetString(buffer, index, length);
                        iContentLength = Int32.Parse(strContentLength) + iHeaderLength;
                    }
                    // This is set even when the field is missing, so later chunks are never
                    // searched.
                    bGotContentLength = true;
                }
                // Checked after the length is read, so a reply that arrives whole in the first
                // chunk ends the loop too.
                if (iContentLength >= 0 && totalLength >= iContentLength)
                {
                    break;
                }
            }

            byte[] bAll = new byte[totalLength];

            int offset = 0;
            for (int i = 0; i < listBuf.Count; i++)
            {
                Array.Copy(listBuf[i], 0, bAll, offset, listLen[i]);
                offset += listLen[i];
            }
            return bAll;
        }


        /// <summary>
        /// Returns a copy with every CR and LF dropped and all other characters kept in order.
        /// </summary>
        string RemoveControlChars(string str)
        {
            string s = "";
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                switch (c)
                {
                    case '\n':
                        continue;
                    case '\r':
                        continue;
                }
                s += c;
            }
            return s;
        }



        public bool IsConnected
        {
            get { return m_isConnected; }
        }
        /// <summary>
        /// Builds the Basic Authorization line from user:password, which every later request
        /// reuses, fixes the snapshot port at 80 and marks the client connected.
        /// </summary>
        public void DVRCommandLogin()
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(m_account.User + ":" + m_account.Password);
            Base64Encoder enc = new Base64Encoder(bytes);
            m_base64 = "Authorization: Basic " + enc.GetEncoded() + "\r\n";
            m_isPAL = false;
            m_serverPort = 80;
            m_isConnected = true;
            RaiseDVRCommandCompleted(DVRCommands.Login);
        }
        public DVRStatus[] Status{get{return m_status;}}
        public void DVRCommandGetStatus()
        {
            // Builds a fresh array of Default entries without asking the DVR.
            DVRStatus[] status = new DVRStatus[MaxChannels];
            for (int i = 0; i < MaxChannels; i++)
            {
                status[i] = DVRStatus.Default;
            }
            m_status = status;
            RaiseDVRCommandCompleted(DVRCommands.GetStatus);
        }

        public DVRQualityModes Quality
        {
            get { return m_quality; }
            set { m_quality = value;}
        }
        public void DVRCommandGetQuality()
        {
        }
        public void DVRCommandSetQuality()
        {
            // The codes run opposite to the enum values: Highest (0) gives "04" and Low (4) gives
            // "00". A value outside the enum keeps "00".
            string p0 = "00";
            switch (m_quality)
            {
                case DVRQualityModes.Highest: p0 = "04"; break;
                case DVRQualityModes.High: p0 = "03"; break;
                case DVRQualityModes.Middle: p0 = "02"; break;
                case DVRQualityModes.Normal: p0 = "01"; break;
                case DVRQualityModes.Low: p0 = "00"; break;
            }
            // Uses the account's port rather than ServerPort, and closes after sending without
            // reading any reply.
            Socket socket = this.GetSocket(m_account.Port);
            byte[] send = this.GetCommandBuffer(DVRCommands.SetQuality, m_IP, p0, "", "");
            socket.Send(send);
            socket.Close();

            RaiseDVRCommandCompleted(DVRCommands.SetQuality);
        }

        public DVRChannelModes ChannelMode
        {
            get { return m_channelMode; }
            set { m_channelMode = value;}
        }
        public void DVRCommandSetChannelMode()
        {
            Socket socket = this.GetSocket(m_account.Port);
            byte[] send = this.GetCommandBuffer(DVRCommands.SetChannelMode, m_IP, ((int)m_channelMode).ToString(), "", "");
            socket.Send(send);
            socket.Close();
            RaiseDVRCommandCompleted(DVRCommands.SetChannelMode);
        }

        public Bitmap Image{get{return m_image;}}
        public void DVRCommandGetImage()
        {

            // Passing Login as the command means the request carries no quality parameter.
            Socket socket = this.GetSocket(this.ServerPort);
            byte[] buffer = this.GetCommandBuffer(DVRCommands.Login, m_IP, m_account.User, m_account.Password, "");
            socket.Send(buffer);
            // Try receiveing until received image otherwise DISCONNECT
            this.Starttimer(6000);
            byte[] bImage;
            try
            {
                bImage = this.Receive();
            }
            catch (Exception)
            {
                // Past the time limit CheckStatus has closed the socket and completed GetImage
                // itself, so the loop goes on with the next command. Any other failure stops the
                // timer, which would otherwise tick on into the next request's count.
                lock (m_lockThis)
                {
                    if (m_httptimer == null) return;
                    // Monitor locks are reentrant, so Finaltimer taking m_lockThis again inside
                    // this lock does not block.
                    this.Finaltimer();
                }
                // Rethrowing ends the command thread through DispathCommand's catch.
                throw;
            }
            // Stops the timer so that no later tick closes a socket or reports GetImage again.
            this.Finaltimer();
            if (m_socket != null)
            {
                m_socket.Close();
                m_socket = null;
            }

            // Scans for the JPEG start-of-image marker FF D8 to skip the HTTP header; the image
            // runs from there to the end of the reply.
            int start = -1;
            for (int i = 0; i < bImage.Length - 1; i++)
            {
                if (bImage[i] == 0xFF && bImage[i + 1] == 0xD8)
                {
                    start = i;
                    break;
                }
            }
            if (start == -1)
            {
                RaiseDVRCommandCompleted(DVRCommands.GetImage);
                return;
            }

            m_image = new Bitmap(new MemoryStream(bImage, start, bImage.Length - start));

            // If the byte 74 from the end is 'E', the 16 bytes starting 72 from the end are
            // channel statuses. For example, a 10000-byte reply checks index 9926 and reads
            // indexes 9928 to 9943. This needs m_status from DVRCommandGetStatus.
            if(bImage.Length >= (32+40+2) && bImage[bImage.Length-(32+40+2)]=='E')
            {
                for (int i = 0; i < MaxChannels; i++)
				{
					m_status[i] = (DVRStatus)bImage[bImage.Length - (32 + 40) + i];
				}
            }

            RaiseDVRCommandCompleted(DVRCommands.GetImage);
        }

        
        /// <summary>
        /// The flag is set first, so the aborted command thread's catch skips DVRError. Closing the
        /// socket ends a blocked Receive.
        /// </summary>
        public void DVRCommandDisconnect()
        {
            m_canDisconnect = true;
            if (m_socket != null)
            {
                m_socket.Close();
                m_socket = null;
            }
            if (m_commandThread != null)
            {
                m_commandThread.Abort();
            }
            RaiseDVRCommandCompleted(DVRCommands.Disconnect);
        }

        /// <summary>
        /// Handlers run on whichever thread raised the event: the command thread, the timer
        /// callback on a GetImage timeout, or the caller of Disconnect. A UI handler must marshal
        /// to its own thread.
        /// </summary>
        public event DVRCommandCompletedEventHandler DVRCommandCompleted
        {
            add { m_commandCompleted += value; }
            remove { m_commandCompleted -= value; }
        }

        private void RaiseDVRCommandCompleted(DVRCommands command)
        {
            if (m_commandCompleted != null)
            {
                m_commandCompleted(this, new DVRCommandArgs(command));
            }
        }

        public event DVRErrorEventHandler DVRError
        {
            add { m_error += value; }
            remove { m_error -= value; }
        }

        private void RaiseDVRError()
        {
            if (m_error != null)
            {
                m_error(this, new DVRErrorArgs());
            }
        }

        public delegate void DVRCommandMethod();

        private Thread m_commandThread;

        /// <summary>
        /// Clearing the flag lets a client restart its queue after Disconnect; commands queued
        /// earlier stay queued.
        /// </summary>
        public void StartCommandQueue()
        {
            m_canDisconnect = false;
            m_commandThread = new Thread(DispathCommand);
            m_commandThread.Priority = ThreadPriority.BelowNormal;
            m_commandThread.Start();
        }

        Queue<DVRCommandMethod> m_commandQueue = new Queue<DVRCommandMethod>();

        public void AddToCommandQueue(DVRCommandMethod method)
        {
            // The queue is shared with DispathCommand's dequeue, so callers on other threads
            // enqueue under the same lock.
            lock (m_commandQueue)
            {
                m_commandQueue.Enqueue(method);
            }
        }

        /// <summary>
        /// Loops until Disconnect sets the flag and checks the queue again without waiting. Before
        /// each check it closes any socket a command left open. Each command runs outside the lock,
        /// so enqueuers are not blocked while it runs.
        /// </summary>
        void DispathCommand()
        {
            try
            {
                while (!m_canDisconnect)
                {
                    if (m_socket != null)
                    {
                        m_socket.Close();
                        m_socket = null;
                    }
                    DVRCommandMethod method = null;
                    lock (m_commandQueue)
                    {
                        if (m_commandQueue.Count != 0)
                        {
                            method = m_commandQueue.Dequeue();
                        }
                    }
                    if (method != null)
                    {
                        method();
                    }
                }
            }
            catch (System.Exception )
            {
                // An exception after Disconnect, such as one from Abort or from the closed socket,
                // is not reported.
                if (!m_canDisconnect)
                {
                    RaiseDVRError();
                }
            }
        }
    }
}
