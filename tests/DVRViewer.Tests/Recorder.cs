using System;
using System.IO;
using System.Linq;
using ixnoZa.DVR.Stubs;

namespace ixnoZa.DVR.Tests
{
    /// <summary>
    /// The recorder stand-in on loopback for one test, with its request log.
    /// </summary>
    sealed class Recorder : IDisposable
    {
        public const int CommandPort = 9000;
        private readonly StringWriter m_text = new StringWriter();
        private readonly TextWriter m_log;
        private readonly RecorderStandIn m_standIn;

        /// <summary>
        /// Channel 2 in status M, 3 in A and 5 in V unless told otherwise.
        /// </summary>
        public Recorder(string statuses = "0120400000000000")
        {
            m_log = TextWriter.Synchronized(m_text);
            m_standIn = new RecorderStandIn(CommandPort, "admin", "1234", statuses.Select(c => (byte)(c - '0')).ToArray(), m_log);
            m_standIn.Start();
        }

        public static Account Account(string password = "1234")
        {
            return new Account { Description = "Recorder", IP = "127.0.0.1", Port = CommandPort, User = "admin", Password = password };
        }

        public string[] Lines
        {
            get { lock (m_log) return m_text.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries); }
        }

        public bool Saw(string line)
        {
            return Lines.Contains(line);
        }

        public void Dispose()
        {
            m_standIn.Dispose();
        }
    }
}
