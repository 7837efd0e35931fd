/*
 * Opens DocuWare Platform connections in several ways (fixed credentials, an added organization,
 * Windows authentication, or a caller-supplied URL and login) and lists a file cabinet's documents
 * over an open connection. Every parameterless method targets the shared uri field.
 */
using System;
using DocuWare.Platform.ServerClient;

namespace DocuWareConnectorSvc.DWC
{
    static class DWConnector
    {

        /// <summary>
        /// Shared server endpoint used by every Connect variant that takes no URL.
        /// </summary>
        private static Uri uri = new Uri("http://203.0.113.17/docuware/platform");


        public static ServiceConnection Connect()
        {
            return ServiceConnection.Create(uri, "admin", "<password>");
        }


        public static ServiceConnection Connect(String url, String user, String pw)
        {
            // new Uri throws UriFormatException when url is not an absolute URI, before any login
            // is attempted.
            return ServiceConnection.Create(new Uri(url), user, pw);
        }


        public static ServiceConnection ConnectWithOrg()
        {
            return ServiceConnection.Create(uri, "admin", "<password>", "Example Organization");
        }


        public static ServiceConnection ConnectWithNTLM()
        {
            return ServiceConnection.CreateWithWindowsAuthentication(uri, "Administrator", "<password>");
        }


        public static ServiceConnection ConnectWithDefaultUser()
        {
            return ServiceConnection.CreateWithWindowsAuthentication(uri, System.Net.CredentialCache.DefaultCredentials);
        }

        public static DocumentsQueryResult ListAllDocuments(ServiceConnection conn, string fileCabinetId, int? count = int.MaxValue)
        {
            // Result blocks on the async query, so a failure arrives wrapped in an
            // AggregateException; count caps how many items the server returns.
            DocumentsQueryResult docs = conn.GetFromDocumentsForDocumentsQueryResultAsync(fileCabinetId, count: count).Result;

            foreach (var doc in docs.Items)
                Console.WriteLine("Document {0} created at {1}",
                    doc.Id, doc.CreatedAt);

            return docs;
        }
    }
}
