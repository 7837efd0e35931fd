using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    // 012_Vintasoft (Vintasoft.Twain): uploads to loopback servers that the tests start.
    public class VintasoftTwainTests
    {
        public VintasoftTwainTests()
        {
            TestLicence.Use();
        }

        // A small FTP server on the loopback address: answers the log-on, directory, type and
        // passive-mode commands, keeps the commands it gets and what STOR receives.
        sealed class LoopbackFtpServer : IDisposable
        {
            readonly TcpListener control = new TcpListener(IPAddress.Loopback, 0);
            readonly Thread thread;
            public readonly MemoryStream Received = new MemoryStream();
            public string StoredName;
            public string Commands = "";
            public int Port { get { return ((IPEndPoint)control.LocalEndpoint).Port; } }

            readonly bool rejectPassword;
            readonly bool foldersExist;
            readonly bool rejectStoredData;
            readonly bool closeInGreeting;
            readonly int greetingDelay;
            readonly bool splitGreeting;

            public LoopbackFtpServer(bool rejectPassword = false, bool foldersExist = false, bool rejectStoredData = false, bool closeInGreeting = false, int greetingDelay = 0, bool splitGreeting = false)
            {
                this.splitGreeting = splitGreeting;
                this.greetingDelay = greetingDelay;
                this.rejectPassword = rejectPassword;
                this.foldersExist = foldersExist;
                this.rejectStoredData = rejectStoredData;
                this.closeInGreeting = closeInGreeting;
                control.Start();
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            void Serve()
            {
                using (TcpClient client = control.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                    TcpListener data = null;
                    Thread.Sleep(greetingDelay);
                    if (closeInGreeting)
                    {
                        // the first line of a multi-line greeting, then the connection closes
                        writer.WriteLine("220-welcome");
                        return;
                    }
                    if (splitGreeting)
                    {
                        // the first line of a multi-line greeting, then a line without the code
                        // and the last line in a later read
                        writer.WriteLine("220-welcome");
                        Thread.Sleep(200);
                        writer.Write("to the loopback server\r\n220 ready\r\n");
                    }
                    else
                        writer.WriteLine("220 ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Commands += line + "\n";
                        string command = line.Split(' ')[0].ToUpperInvariant();
                        switch (command)
                        {
                            case "USER": writer.WriteLine("331 password"); break;
                            case "PASS": writer.WriteLine(rejectPassword ? "530 login incorrect" : "230 logged on"); break;
                            case "CWD": writer.WriteLine("250 ok"); break;
                            case "MKD": case "XMKD": writer.WriteLine(foldersExist ? "550 exists" : "257 created"); break;
                            case "TYPE": writer.WriteLine("200 binary"); break;
                            case "PASV":
                                data = new TcpListener(IPAddress.Loopback, 0);
                                data.Start();
                                int port = ((IPEndPoint)data.LocalEndpoint).Port;
                                writer.WriteLine("227 Entering Passive Mode (" + string.Join(",", Array.ConvertAll(IPAddress.Loopback.GetAddressBytes(), b => b.ToString())) + "," + (port >> 8) + "," + (port & 255) + ")");
                                break;
                            case "STOR":
                                StoredName = line.Substring(5);
                                writer.WriteLine("150 send");
                                using (TcpClient dataClient = data.AcceptTcpClient())
                                    dataClient.GetStream().CopyTo(Received);
                                data.Stop();
                                writer.WriteLine(rejectStoredData ? "552 quota exceeded" : "226 stored");
                                break;
                            case "QUIT": writer.WriteLine("221 bye"); return;
                            default: writer.WriteLine("502 not implemented"); break;
                        }
                    }
                }
            }

            public void Dispose()
            {
                control.Stop();
            }
        }

        static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
                Thread.Sleep(50);
        }

        [Fact]
        public void FtpUpload_StoresFileOnLoopbackServer()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer())
            {
                byte[] content = Encoding.ASCII.GetBytes("page bytes");
                Vintasoft.Ftp.FtpUpload upload = new Vintasoft.Ftp.FtpUpload();
                upload.Host = IPAddress.Loopback.ToString();
                upload.Port = server.Port;
                upload.User = "user";
                upload.Password = "secret";
                upload.Path = "scans";
                upload.PassiveMode = true;
                upload.AddFile("page1.bin", new MemoryStream(content));
                upload.PostData();
                WaitFor(() => upload.StatusCode == Vintasoft.Ftp.StatusCode.TransferCompleted || upload.ErrorCode != Vintasoft.Ftp.ErrorCode.None);

                Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                Assert.Equal(Vintasoft.Ftp.StatusCode.TransferCompleted, upload.StatusCode);
                Assert.Equal("page1.bin", server.StoredName);
                Assert.Equal(content, server.Received.ToArray());
            }
        }
    
        [Fact]
        public void FtpUpload_RefusedLogOn_EndsWithLogOnError()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer(true))
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => u.Password = "wrong");

                Assert.Equal(Vintasoft.Ftp.ErrorCode.ErrorToLoggingOnServer, upload.ErrorCode);
                Assert.Null(server.StoredName);
            }
        }

        [Fact]
        public void FtpUpload_PostedTwiceToANonStandardPort_StoresFileBothTimes()
        {
            byte[] content = Encoding.ASCII.GetBytes("page bytes");
            Vintasoft.Ftp.FtpUpload upload = new Vintasoft.Ftp.FtpUpload();
            upload.Host = IPAddress.Loopback.ToString();
            upload.User = "user";
            upload.Password = "secret";
            upload.PassiveMode = true;
            upload.AddFile("page1.bin", new MemoryStream(content));
            for (int post = 0; post < 2; post++)
                using (LoopbackFtpServer server = new LoopbackFtpServer())
                {
                    upload.Port = server.Port;
                    upload.PostData();
                    // the status is set away from TransferCompleted before STOR reaches the server
                    WaitFor(() => (server.StoredName != null && upload.StatusCode == Vintasoft.Ftp.StatusCode.TransferCompleted) || upload.ErrorCode != Vintasoft.Ftp.ErrorCode.None);

                    Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                    Assert.Equal(content, server.Received.ToArray());
                }
        }

        // Posts one small file to the server as user "user" in passive mode, with the changes
        // that set makes, and waits until the upload has ended.
        static Vintasoft.Ftp.FtpUpload Post(LoopbackFtpServer server, Action<Vintasoft.Ftp.FtpUpload> set)
        {
            Vintasoft.Ftp.FtpUpload upload = new Vintasoft.Ftp.FtpUpload();
            upload.Host = IPAddress.Loopback.ToString();
            upload.Port = server.Port;
            upload.User = "user";
            upload.Password = "secret";
            upload.PassiveMode = true;
            upload.AddFile("page1.bin", new MemoryStream(new byte[] { 1, 2, 3 }));
            set(upload);
            upload.PostData();
            WaitFor(() => (server.StoredName != null && upload.StatusCode == Vintasoft.Ftp.StatusCode.TransferCompleted) || upload.ErrorCode != Vintasoft.Ftp.ErrorCode.None);
            return upload;
        }

        // The server refuses MKD and XMKD for folders it already has.
        [Fact]
        public void FtpUpload_IntoFoldersThatExist_StoresFile()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer(foldersExist: true))
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => u.Path = "scans/batch/");

                Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                Assert.Equal("page1.bin", server.StoredName);
            }
        }

        // The loopback server stands in for the proxy; the target server is named in USER.
        [Fact]
        public void FtpUpload_ThroughProxy_NamesServerWithItsOwnPortAndKeepsPort()
        {
            using (LoopbackFtpServer proxy = new LoopbackFtpServer())
            {
                Vintasoft.Ftp.FtpUpload upload = Post(proxy, u =>
                {
                    u.LogOnType = Vintasoft.Ftp.LogOnType.UserWithNoLogOn;
                    u.Host = "ftp.example";
                    u.Port = 2121;
                    u.ProxyHost = IPAddress.Loopback.ToString();
                    u.ProxyPort = proxy.Port;
                });

                Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                Assert.StartsWith("USER user@ftp.example:2121\n", proxy.Commands);
                Assert.Equal(2121, upload.Port);
            }
        }

        // An empty Path names the root folder.
        [Fact]
        public void FtpUpload_WithEmptyPath_StoresFileInRoot()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer())
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => u.Path = "");

                Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                Assert.Contains("CWD /\n", server.Commands);
                Assert.Equal("page1.bin", server.StoredName);
            }
        }

        // The server takes the data but answers the end of the transfer with 552.
        [Fact]
        public void FtpUpload_StoredDataRefused_EndsWithTransferError()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer(rejectStoredData: true))
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => { });

                Assert.Equal(Vintasoft.Ftp.ErrorCode.ErrorAtTransferringImageOntoServer, upload.ErrorCode);
                Assert.NotEqual(Vintasoft.Ftp.StatusCode.TransferCompleted, upload.StatusCode);
            }
        }

        // The server closes the connection after the first line of a multi-line greeting.
        [Fact]
        public void FtpUpload_ConnectionClosedInMultiLineGreeting_EndsWithGreetingError()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer(closeInGreeting: true))
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => { });

                Assert.Equal(Vintasoft.Ftp.ErrorCode.CannotGetInitialMessage, upload.ErrorCode);
            }
        }

        // The multi-line greeting's last line comes in a later read that starts with a line
        // without the code.
        [Fact]
        public void FtpUpload_MultiLineGreetingInTwoReads_StoresFile()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer(splitGreeting: true))
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => { });

                Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                Assert.Equal("page1.bin", server.StoredName);
            }
        }

        // The greeting comes 300 ms after the connection, as from a server far away.
        [Fact]
        public void FtpUpload_WithDefaultTimeoutToASlowServer_StoresFile()
        {
            using (LoopbackFtpServer server = new LoopbackFtpServer(greetingDelay: 300))
            {
                Vintasoft.Ftp.FtpUpload upload = Post(server, u => { });

                Assert.Equal(Vintasoft.Ftp.ErrorCode.None, upload.ErrorCode);
                Assert.Equal("page1.bin", server.StoredName);
            }
        }

    }
}
