using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using BceLib;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The BCE REST service, started in this process on a free loopback port set through its own
    /// Program.ApiPort setting, and its one-shot mode.
    /// </summary>
    public class BceServiceTests
    {
        static readonly Assembly Bce = Assembly.Load("BCE");
        static readonly object sync = new object();
        static string baseUrl;
        static readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bce-tests-" + Guid.NewGuid().ToString("N"))).FullName;

        static string Service()
        {
            lock (sync)
            {
                if (baseUrl == null)
                {
                    TestLicence.Use();
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    Type program = Bce.GetType("BCE.Program");
                    program.GetField("ApiPort").SetValue(null, port);
                    program.GetMethod("StartApiServer").Invoke(null, null);
                    baseUrl = "http://localhost:" + port;
                }
                return baseUrl;
            }
        }

        static string Get(string path)
        {
            using (var client = new WebClient())
                return client.DownloadString(Service() + path);
        }

        static List<Found> ProcessFile(ReadSettings settings)
        {
            string opts = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(settings)));
            return JsonConvert.DeserializeObject<List<Found>>(Get("/processFile?opts=" + Uri.EscapeDataString(opts)));
        }

        /// <summary>
        /// A result as the service writes it (BarCode's own constructor would encode Content again).
        /// </summary>
        public class Found
        {
            public string Type, Content;
            public int Page, PosX, PosY, Width, Height;
        }

        static ReadSettings Settings(string path, string type)
        {
            return new ReadSettings { DocumentPath = path, DocumentType = type, SearchBcTypes = { "QR", "Code39" }, ExpectedBarcodes = 2 };
        }

        static string Text(Found code)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(code.Content));
        }

        static List<string> Names(string path)
        {
            return JsonConvert.DeserializeObject<List<string>>(Encoding.UTF8.GetString(Convert.FromBase64String(Get(path))));
        }

        [Fact]
        public void BarcodeTypesAndReadDirectionsReturnTheNames()
        {
            List<string> types = Names("/barcodeTypes");
            Assert.Contains("QR", types);
            Assert.Contains("Code39", types);
            Assert.Equal(new[] { "LeftToRight", "RightToLeft", "TopToBottom", "BottomToTop" }, Names("/readDirections"));
        }

        [Fact]
        public void ProcessFileReadsBothCodesOfAPngWithPositions()
        {
            List<Found> codes = ProcessFile(Settings(BarcodeImages.SavePng(dir), "img"));

            Assert.Equal(2, codes.Count);
            Found qr = codes.Single(c => c.Type == "QR");
            Found code39 = codes.Single(c => c.Type == "Code39");
            Assert.Equal(BarcodeImages.QrValue, Text(qr));
            Assert.Equal(BarcodeImages.Code39Value, Text(code39));
            Assert.True(BarcodeImages.QrBox.Contains(new System.Drawing.Rectangle(qr.PosX, qr.PosY, qr.Width, qr.Height)));
            Assert.InRange(code39.PosX, BarcodeImages.Code39Box.X - 2, BarcodeImages.Code39Box.X + 30);
            Assert.Equal(0, qr.Page);
        }

        [Fact]
        public void ProcessFileReadsBothCodesOfTheImageInAPdf()
        {
            List<Found> codes = ProcessFile(Settings(BarcodeImages.SavePdf(dir), "pdf"));

            Assert.Equal(new[] { "Code39:" + BarcodeImages.Code39Value, "QR:" + BarcodeImages.QrValue },
                codes.Select(c => c.Type + ":" + Text(c)).OrderBy(s => s, StringComparer.Ordinal));
            Found qr = codes.Single(c => c.Type == "QR");
            Assert.True(BarcodeImages.QrBox.Contains(new System.Drawing.Rectangle(qr.PosX, qr.PosY, qr.Width, qr.Height)));
        }

        // Settings whose Base64 ends in "==" and in "=", sent raw and escaped.
        [Fact]
        public void ProcessFileTakesOptsThatEndInBase64Padding()
        {
            string json = JsonConvert.SerializeObject(Settings(BarcodeImages.SavePng(dir), "img"));
            for (int rest = 1; rest <= 2; rest++)
            {
                while (Encoding.UTF8.GetByteCount(json) % 3 != rest)
                    json += " ";
                string opts = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                foreach (string sent in new[] { opts, Uri.EscapeDataString(opts) })
                    Assert.Equal(2, JsonConvert.DeserializeObject<List<Found>>(Get("/processFile?opts=" + sent)).Count);
            }
        }

        [Fact]
        public void OptsThatAreNotBase64JsonAnswerWithAServerError()
        {
            var error = Assert.Throws<WebException>(() => Get("/processFile?opts=" + Uri.EscapeDataString("not base64!")));
            Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
        }

        [Fact]
        public void OneShotModeReadsRsJson()
        {
            TestLicence.Use();
            string work = Directory.CreateDirectory(Path.Combine(dir, "x")).FullName;
            File.WriteAllText(Path.Combine(work, "rs.json"), JsonConvert.SerializeObject(Settings(BarcodeImages.SavePng(work), "img")));
            string before = Environment.CurrentDirectory;
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                Environment.CurrentDirectory = work;
                Console.SetOut(output);
                Bce.GetType("BCE.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "x" } });
            }
            finally
            {
                Console.SetOut(console);
                Environment.CurrentDirectory = before;
            }
            Assert.Contains("found: 2 BCs", output.ToString());
        }
    }
}
