using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using DocuWareConnectorSvc.Meta;
using Xunit;

namespace Tests.DocuWareConnectorSvc {
    // The client side of the service's SOAP contract (IDPC at http://tempuri.org/).
    [ServiceContract(Name = "IDPC")]
    public interface IDPC {
        [OperationContract] string ConnectToServer(string server, string username, string passwd);
        [OperationContract] List<string> GetOrganizations(string ConnectionID);
        [OperationContract] List<string> GetCabinets(string ConnectionID, string organization);
        [OperationContract] List<Field> GetFields(string ConnectionID, string organization, string cabinet);
        [OperationContract] void DeleteDocument(string ConnectionID, string organization, string cabinet, int documentId);
        [OperationContract] void DownloadDocument(string ConnectionID, string organization, string cabinet, int documentId, bool convertToPdf, string targetPath);
        [OperationContract] void UploadFile(string ConnectionID, string organization, string cabinet, string filepath, string xmlFields);
        [OperationContract] List<DocumentResult> Search(string ConnectionID, string organization, string filecabinet, string query);
    }

    // Starts DocuWareConnectorSvc.exe on a free port with a DocuWare stand-in server made in a temp folder.
    public class ServiceFixture : IDisposable {
        public const string Host = "localhost";  // loopback
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dwc_" + Guid.NewGuid().ToString("N"));
        public readonly IDPC Client;
        readonly Process process;

        public ServiceFixture() {
            Directory.CreateDirectory(Path.Combine(Root, "dwserver"));
            File.WriteAllText(Path.Combine(Root, "dwserver", "server.xml"),
                "<Server><User Name='admin' Password='secret'/><User Name='clerk' Password='clerk1'/>" +
                "<Organization Name='Acme'><FileCabinet Id='fc-1' Name='Invoices'>" +
                "<Field DBFieldName='DWDOCID' Type='Integer' Scope='System'/><Field DBFieldName='COMPANY' Type='Text'/>" +
                "<Field DBFieldName='INVOICE_DATE' Type='Date'/><Field DBFieldName='AMOUNT' Type='Decimal'/><Field DBFieldName='TAGS' Type='Memo'/>" +
                "</FileCabinet></Organization></Server>");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(ServiceFixture).Assembly.Location), "DocuWareConnectorSvc.exe") + "\" " + port) {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            info.EnvironmentVariables["DOCUWARE_STANDIN_ROOT"] = Root;
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            string address = "http://" + Host + ":" + port + "/";
            for(int i = 0; i < 60; i++) {
                try { new WebClient().DownloadString(address + "?wsdl"); break; }
                catch(WebException) { Thread.Sleep(500); }
            }
            Client = new ChannelFactory<IDPC>(new BasicHttpBinding(), address).CreateChannel();
        }

        public void Dispose() {
            process.StandardInput.WriteLine();
            if(!process.WaitForExit(5000))
                process.Kill();
            Directory.Delete(Root, true);
        }
    }

    public class DocuWareConnectorSvcTests : IClassFixture<ServiceFixture> {
        readonly ServiceFixture fx;
        readonly IDPC svc;
        public DocuWareConnectorSvcTests(ServiceFixture fx) { this.fx = fx; svc = fx.Client; }

        string Connect() => svc.ConnectToServer("dwserver", "admin", "secret");

        int Upload(string id, string company, string text) {
            string file = Path.Combine(fx.Root, company + ".txt");
            File.WriteAllText(file, text);
            svc.UploadFile(id, "Acme", "Invoices", file,
                "<Fields><Field><Name>COMPANY</Name><Value>" + company + "</Value><Type>String</Type></Field>" +
                "<Field><Name>INVOICE_DATE</Name><Value>2024-03-01</Value><Type>Date</Type></Field>" +
                "<Field><Name>TAGS</Name><Value>red#blue</Value><Type>List</Type></Field></Fields>");
            return int.Parse(svc.Search(id, "Acme", "Invoices", "COMPANY=" + company).Single().DocID);
        }

        [Fact]
        public void ConnectListsOrganizationsCabinetsAndDocumentTypes() {
            string id = Connect();
            Assert.Equal(new[] { "Acme" }, svc.GetOrganizations(id));
            Assert.Equal(new[] { "Invoices" }, svc.GetCabinets(id, "Acme"));
            var fields = svc.GetFields(id, "Acme", "Invoices");
            Assert.Equal(new[] { "COMPANY:String", "INVOICE_DATE:Date", "AMOUNT:Decimal", "TAGS:List" }, fields.Select(f => f.Name + ":" + f.Type));
        }

        [Fact]
        public void WrongPasswordGivesTheConnectionError() {
            string id = svc.ConnectToServer("dwserver", "clerk", "wrong");
            var fault = Assert.ThrowsAny<FaultException>(() => svc.GetOrganizations(id));
            Assert.Equal("connection faild", fault.Message);
        }

        [Fact]
        public void UploadedDocumentIsFoundByItsIndexFields() {
            string id = Connect();
            Upload(id, "Globex", "invoice 1");
            var doc = svc.Search(id, "Acme", "Invoices", "COMPANY=Globex&TAGS=blue").Single();
            Assert.Equal("text/plain", doc.DocFileExt);
            Assert.Contains(doc.Felder, f => f.FieldName == "COMPANY" && (string)f.Value == "Globex");
            Assert.Empty(svc.Search(id, "Acme", "Invoices", "COMPANY=Globex&TAGS=green"));
        }

        [Fact]
        public void SearchGivesAListFieldItsKeywords() {
            string id = Connect();
            Upload(id, "Hooli", "invoice 4");
            var doc = svc.Search(id, "Acme", "Invoices", "COMPANY=Hooli").Single();
            Assert.Equal("red#blue", (string)doc.Felder.Single(f => f.FieldName == "TAGS").Value);
        }

        [Fact]
        public void DownloadWritesTheStoredFile() {
            string id = Connect();
            int docId = Upload(id, "Initech", "invoice 2");
            string target = Path.Combine(fx.Root, "download.txt");
            svc.DownloadDocument(id, "Acme", "Invoices", docId, false, target);
            Assert.Equal("invoice 2", File.ReadAllText(target));
        }

        [Fact]
        public void DeletedDocumentIsNoLongerFound() {
            string id = Connect();
            int docId = Upload(id, "Umbrella", "invoice 3");
            svc.DeleteDocument(id, "Acme", "Invoices", docId);
            Assert.Empty(svc.Search(id, "Acme", "Invoices", "COMPANY=Umbrella"));
        }

        [Fact]
        public void DeletingAMissingDocumentGivesAFault() {
            string id = Connect();
            Assert.ThrowsAny<FaultException>(() => svc.DeleteDocument(id, "Acme", "Invoices", 999999));
            Assert.ThrowsAny<FaultException>(() => svc.DeleteDocument(id, "Acme", "Orders", 1));
        }

        [Fact]
        public void UnknownConnectionOrOrganizationIsRefused() {
            Assert.Equal("not connected", Assert.ThrowsAny<FaultException>(() => svc.Search("nope", "Acme", "Invoices", "COMPANY=x")).Message);
            Assert.Equal("Organisation \"Other\" not found", Assert.ThrowsAny<FaultException>(() => svc.GetCabinets(Connect(), "Other")).Message);
        }

        [Fact]
        public void FaultGivesTheMessageWithoutTheExceptionDetails() {
            var fault = Assert.ThrowsAny<FaultException>(() => svc.DeleteDocument(Connect(), "Acme", "Invoices", 999999));
            Assert.Equal("Document 999999 not found in file cabinet fc-1", fault.Message);
            Assert.False(fault is FaultException<ExceptionDetail>);
        }
    }
}
