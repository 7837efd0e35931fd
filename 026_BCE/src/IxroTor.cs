/*
 * Runs a barcode-reading service, either as a self-hosted HTTP JSON API or as a single
 * command-line run. With any argument, Main loads read settings from rs.json, creating it from
 * default ReadSettings if missing, and calls ProcessFile directly. Otherwise it opens a WCF web
 * host on localhost:24010 and blocks on console input. ProcessFile decodes the settings and picks
 * a BceReader method by document type. It returns the barcodes found as indented JSON. The two
 * listing endpoints build their reply once and cache it in static strings.
 */
using BceLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
namespace BCE
{
    /// <summary>
    /// HTTP GET contract; each operation returns a raw Stream so the body is written exactly as
    /// built rather than serialized by WCF.
    /// </summary>
    [ServiceContract]
    interface IApi
    {
        [OperationContract]
        [WebGet(UriTemplate = "/barcodeTypes")]
        Stream GetBarcodeTypes();
        [OperationContract]
        [WebGet(UriTemplate = "/readDirections")]
        Stream GetReadDirections();
        [OperationContract]
        [WebGet(UriTemplate = "/processFile?opts={readSettings}")]
        Stream ProcessFile(string readSettings);
    }




    class Api : IApi
    {
        /// <summary>
        /// An empty string marks "not built yet"; the cached text is shared by all Api instances.
        /// </summary>
        static string bctypes = "";
        static string sdtypes = "";
        public System.IO.Stream GetBarcodeTypes()
        {
            // Only the first call serializes the known types; later calls reuse the cached string.
            if (bctypes == "") bctypes = apiFormat(BceOptions.KnownBarcodeTypes());
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json; charset=UTF-8";
            LOG.Log("Api request for BC types");
            return new MemoryStream(Encoding.UTF8.GetBytes(bctypes));
        }
        public System.IO.Stream GetReadDirections()
        {
            if (sdtypes == "") sdtypes = apiFormat(BceOptions.ScanDirections());
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json; charset=UTF-8";
            LOG.Log("Api request for directions");
            return new MemoryStream(Encoding.UTF8.GetBytes(sdtypes));
        }
        public System.IO.Stream ProcessFile(string readSettings)
        {
            LOG.Log("Api request for BC Reading");
            // Mono's UriTemplate drops '=' from the value: the settings are read from the query as sent.
            if (WebOperationContext.Current != null)
                readSettings = Uri.UnescapeDataString(Regex.Match(WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query, "[?&]opts=([^&]*)").Groups[1].Value);
            // Stays null if the decoded text fails to deserialize, because the exception is only
            // printed.
            ReadSettings rs = null;
            Console.WriteLine(Base64Text.DecryptedString(readSettings));
            try { rs = (ReadSettings)JsonConvert.DeserializeObject(Base64Text.DecryptedString(readSettings), typeof(ReadSettings)); } catch(Exception e) { Console.WriteLine(e); };
            LOG.Log("Ds:" + rs.SearchBcDirections.Count + " Ts:" + rs.SearchBcTypes.Count + " DT:" + rs.DocumentType);
            List<BarCode> bcs = new List<BarCode>();            
            try
            {
                // The type is matched case-insensitively, so "PDF" and "pdf" both take the PDF
                // reader.
                if (rs.DocumentType.ToLower() == "pdf") bcs = BceReader.ReadBcFromPdf(rs);
                else if (rs.DocumentType.ToLower() == "img") bcs = BceReader.ReadBcFromDocument(rs);
                else
                {
                    // Any other document type first tries the image reader and falls back to the
                    // PDF reader if that throws.
                    try
                    {
                        bcs = BceReader.ReadBcFromDocument(rs);
                    }catch(Exception e) { Console.WriteLine(e); bcs = BceReader.ReadBcFromPdf(rs); }
                    
                }
            } catch (Exception e) { Console.WriteLine(e); }
            // A failed read still yields a response; with no barcodes the body is an empty JSON
            // array "[]".
            LOG.Log("found: " + bcs.Count + " BCs");
            string res = JsonConvert.SerializeObject(bcs,Newtonsoft.Json.Formatting.Indented);
            // The null-conditional keeps the command-line path working, since there is no web
            // context outside a request.
            WebOperationContext.Current?.OutgoingResponse.ContentType = "application/json; charset=UTF-8";
            return new MemoryStream(Encoding.UTF8.GetBytes(res));
        }

        
        /// <summary>
        /// Clients of the listing endpoints receive this encoded text, not plain JSON.
        /// </summary>
        public string apiFormat(object o)
        {
            return Base64Text.EncryptedString(JsonConvert.SerializeObject(o));
        }

    }
    class Program
    {
        public static int ApiPort=24010;

        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                Api api = new Api();
                if (!File.Exists("rs.json"))
                {
                    File.WriteAllText("rs.json", JsonConvert.SerializeObject(new ReadSettings(), Newtonsoft.Json.Formatting.Indented));
                }
                // Encoding the file text puts it in the same form the opts query value arrives in
                // over HTTP.
                api.ProcessFile(Base64Text.EncryptedString(File.ReadAllText("rs.json")));
                return;
            }
            StartApiServer();
            // Keeps the process, and with it the host opened above, alive until a key is read.
            Console.Read();
        }
        public static void StartApiServer()
        {
            Uri[] baseAdresses = { new Uri("http://localhost:" + ApiPort) };
            ServiceHost selfHost = new ServiceHost(typeof(Api), baseAdresses);
            WebHttpBinding w = new WebHttpBinding();
            // All size and reader quotas are raised to their maximum, and transfer is streamed, so
            // large documents and replies are not rejected by default limits.
            w.MaxReceivedMessageSize = int.MaxValue;
            w.MaxBufferPoolSize = int.MaxValue;
            w.TransferMode = TransferMode.Streamed;
            w.ReaderQuotas = new XmlDictionaryReaderQuotas { MaxDepth = int.MaxValue, MaxStringContentLength = int.MaxValue, MaxArrayLength = int.MaxValue, MaxBytesPerRead = int.MaxValue, MaxNameTableCharCount = int.MaxValue };
            w.MaxBufferSize = int.MaxValue;
            // The empty address maps the UriTemplates directly onto the base address, and
            // WebHttpBehavior makes the WebGet templates dispatch.
            selfHost.AddServiceEndpoint(typeof(IApi), w, "").Behaviors.Add(new WebHttpBehavior());
            selfHost.Open();
            LOG.Log("Api Server Started!");
        }
    }
}
