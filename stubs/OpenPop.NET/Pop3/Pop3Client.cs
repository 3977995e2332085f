// Stand-in for OpenPop.Pop3.Pop3Client of the OpenPop.NET package: a POP3 client (RFC 1939) over
// TCP, optionally over SSL, with user/password login. Messages are parsed by OpenPop.Mime.Message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using MimeKit;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using OpenPop.Pop3.Exceptions;

namespace OpenPop.Pop3
{
    public class Pop3Client : IDisposable
    {
        private TcpClient _tcpClient;
        private Stream _stream;

        /// <summary>True between a successful Connect and Disconnect.</summary>
        public bool Connected { get; private set; }

        /// <summary>Connects with a receive and send timeout of 60 seconds.</summary>
        public void Connect(string hostname, int port, bool useSsl)
        {
            Connect(hostname, port, useSsl, 60000, 60000, null);
        }

        /// <summary>
        /// Connects to the server and reads its greeting. With useSsl the stream is wrapped in SSL;
        /// a null certificateValidator accepts only certificates the system trusts.
        /// </summary>
        public void Connect(string hostname, int port, bool useSsl, int receiveTimeout, int sendTimeout, RemoteCertificateValidationCallback certificateValidator)
        {
            try
            {
                _tcpClient = new TcpClient { ReceiveTimeout = receiveTimeout, SendTimeout = sendTimeout };
                _tcpClient.Connect(hostname, port);
                _stream = _tcpClient.GetStream();
                if (useSsl)
                {
                    var sslStream = new SslStream(_stream, false, certificateValidator);
                    sslStream.ReadTimeout = receiveTimeout;
                    sslStream.WriteTimeout = sendTimeout;
                    sslStream.AuthenticateAsClient(hostname);
                    _stream = sslStream;
                }

                _stream = new BufferedStream(_stream);
                CheckResponse(ReadLine());
            }
            catch (Exception exception)
            {
                Close();
                throw new PopServerNotAvailableException("Server is not available", exception);
            }

            Connected = true;
        }

        /// <summary>Logs in with USER and PASS.</summary>
        public void Authenticate(string username, string password)
        {
            try
            {
                SendCommand("USER " + username);
                SendCommand("PASS " + password);
            }
            catch (PopServerException exception)
            {
                throw new InvalidLoginException(exception);
            }
        }

        /// <summary>The number of messages in the mailbox (STAT).</summary>
        public int GetMessageCount()
        {
            return int.Parse(SendCommand("STAT").Split(' ')[1]);
        }

        /// <summary>Fetches the whole message with the given number, counted from 1 (RETR).</summary>
        public Message GetMessage(int messageNumber)
        {
            SendCommand("RETR " + messageNumber);
            return new Message(ReadMultiLine());
        }

        /// <summary>Fetches only the headers of the message with the given number (TOP n 0).</summary>
        public MessageHeader GetMessageHeaders(int messageNumber)
        {
            SendCommand("TOP " + messageNumber + " 0");
            using (var stream = new MemoryStream(ReadMultiLine()))
            {
                return new MessageHeader(MimeMessage.Load(stream));
            }
        }

        /// <summary>Ends the session with QUIT and closes the connection.</summary>
        public void Disconnect()
        {
            try
            {
                if (Connected)
                {
                    SendCommand("QUIT");
                }
            }
            finally
            {
                Close();
            }
        }

        public void Dispose()
        {
            Disconnect();
        }

        private void Close()
        {
            Connected = false;
            _stream?.Dispose();
            _tcpClient?.Close();
            _stream = null;
            _tcpClient = null;
        }

        /// <summary>Sends one command line and returns the +OK answer; -ERR throws.</summary>
        private string SendCommand(string command)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(command + "\r\n");
            _stream.Write(bytes, 0, bytes.Length);
            _stream.Flush();
            string response = ReadLine();
            CheckResponse(response);
            return response;
        }

        private static void CheckResponse(string response)
        {
            if (!response.StartsWith("+OK", StringComparison.OrdinalIgnoreCase))
            {
                throw new PopServerException("The server did not respond with a +OK response. The response was: \"" + response + "\"");
            }
        }

        private string ReadLine()
        {
            byte[] line = ReadLineBytes();
            if (line == null)
            {
                throw new IOException("The server closed the connection");
            }

            return Encoding.ASCII.GetString(line);
        }

        /// <summary>One line without its CRLF, null at the end of the stream.</summary>
        private byte[] ReadLineBytes()
        {
            var line = new MemoryStream();
            int value;
            while ((value = _stream.ReadByte()) != -1 && value != '\n')
            {
                line.WriteByte((byte)value);
            }

            if (value == -1 && line.Length == 0)
            {
                return null;
            }

            if (line.Length > 0 && line.GetBuffer()[line.Length - 1] == '\r')
            {
                line.SetLength(line.Length - 1);
            }

            return line.ToArray();
        }

        /// <summary>
        /// The lines of a multi-line answer up to the line holding only ".", joined by CRLF, with
        /// the leading dot of dot-stuffed lines removed.
        /// </summary>
        private byte[] ReadMultiLine()
        {
            var content = new MemoryStream();
            while (true)
            {
                byte[] line = ReadLineBytes();
                if (line == null)
                {
                    throw new IOException("The server closed the connection");
                }

                if (line.Length == 1 && line[0] == '.')
                {
                    return content.ToArray();
                }

                int start = line.Length > 0 && line[0] == '.' ? 1 : 0;
                content.Write(line, start, line.Length - start);
                content.WriteByte((byte)'\r');
                content.WriteByte((byte)'\n');
            }
        }
    }
}
