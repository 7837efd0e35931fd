// Stand-in for DocuWare.Platform.ServerClient.ServiceConnection of the DocuWare platform client: a logged-in
// connection to the folder-backed server of ServerStore.cs. Only the members DocuWareConnectorSvc calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace DocuWare.Platform.ServerClient
{
    public class ServiceConnection
    {
        ServerStore store;
        string organization;
        bool disconnected;

        internal ServerStore Store
        {
            get
            {
                if (disconnected)
                {
                    throw new InvalidOperationException("The connection is closed");
                }
                return store;
            }
        }

        public static ServiceConnection Create(Uri serviceUri, string userName, string password)
        {
            return Create(serviceUri, userName, password, null);
        }

        public static ServiceConnection Create(Uri serviceUri, string userName, string password, string organization)
        {
            ServerStore store = ServerStore.Open(serviceUri);
            if (!store.CheckUser(userName, password))
            {
                throw new AuthenticationException("Wrong user name or password for " + serviceUri);
            }
            var connection = new ServiceConnection { store = store, organization = organization };
            if (!connection.Organizations.Any())
            {
                throw new ArgumentException("No organization " + organization + " on " + serviceUri);
            }
            return connection;
        }

        public static ServiceConnection CreateWithWindowsAuthentication(Uri serviceUri, string userName, string password)
        {
            // Windows authentication is not imitated: the name and password are checked against
            // server.xml as in Create, so default credentials with an empty name fail here.
            return Create(serviceUri, userName, password);
        }

        public static ServiceConnection CreateWithWindowsAuthentication(Uri serviceUri, ICredentials credentials)
        {
            NetworkCredential credential = credentials.GetCredential(serviceUri, "Negotiate");
            return Create(serviceUri, credential?.UserName, credential?.Password);
        }

        public IEnumerable<Organization> Organizations
        {
            get { return Store.Organizations(this).Where(o => organization == null || o.Name == organization); }
        }

        public FileCabinet GetFileCabinet(string fileCabinetId)
        {
            FileCabinet fileCabinet = Organizations.SelectMany(o => o.FileCabinets).FirstOrDefault(fc => fc.Id == fileCabinetId);
            if (fileCabinet == null)
            {
                throw new ArgumentException("No file cabinet " + fileCabinetId);
            }
            return fileCabinet;
        }

        public void Disconnect()
        {
            disconnected = true;
        }

        public async Task<DocumentsQueryResult> GetFromDocumentsForDocumentsQueryResultAsync(string fileCabinetId, int? count = 50)
        {
            List<Document> documents = Store.Documents(GetFileCabinet(fileCabinetId).Id).Take(count ?? int.MaxValue).ToList();
            return new DocumentsQueryResult { Items = documents, Count = documents.Count };
        }

        public async Task DeleteFromDocumentDeleteForStringAsync(int documentId, string fileCabinetId)
        {
            Store.Delete(GetFileCabinet(fileCabinetId).Id, documentId);
        }

        // The stand-in converts nothing: ConvertedToPdfIfApplicable gives the stored file as it is.
        public async Task<FileDownloadResponse> GetFromDocumentsFileDownloadForStreamAsync(int documentId, string fileCabinetId, FileDownloadType targetFileType)
        {
            return new FileDownloadResponse { Content = Store.OpenFile(GetFileCabinet(fileCabinetId).Id, documentId) };
        }
    }

    public class FileDownloadResponse
    {
        public Stream Content { get; set; }
    }

    public enum FileDownloadType
    {
        Original,
        ConvertedToPdfIfApplicable
    }
}
