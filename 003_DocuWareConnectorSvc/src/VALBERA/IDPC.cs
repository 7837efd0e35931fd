/*
 * WCF service contract for a DocuWare connector. ConnectToServer takes a server address and login,
 * and every other operation is keyed by a ConnectionID string. Most of the other operations also
 * name an organization and a cabinet as strings.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using DocuWareConnectorSvc.DWC;
using DocuWareConnectorSvc.Meta;


namespace DocuWareConnectorSvc.VALBERA
{
    [ServiceContract]
    interface IDPC
    {
        [OperationContract]
        String ConnectToServer(String server, String username, String passwd);
        [OperationContract]
        List<String> GetOrganizations(String ConnectionID);
        [OperationContract]
        List<String> GetCabinets(String ConnectionID, String organization);
        [OperationContract]
        List<Field> GetFields(String ConnectionID, String organization, String cabinet);
        [OperationContract]
        void DeleteDocument(String ConnectionID, string organization, string cabinet, int documentId);
        [OperationContract]
        void DownloadDocument(String ConnectionID, string organization, string cabinet, int documentId, bool convertToPdf, String targetPath);
        /// <summary>
        /// Field values arrive as one XML string in xmlFields rather than as a typed list.
        /// </summary>
        [OperationContract]
        void UploadFile(String ConnectionID, string organization, String cabinet, String filepath, String xmlFields);
        [OperationContract]
        void Disconnect(String ConnectionID);

        /// <summary>
        /// Results use DocumentResult, whose public fields the service serializer carries back to
        /// the client.
        /// </summary>
        [OperationContract]
        List<DocumentResult> Search(String ConnectionID, string organization, String filecabinet, String query);
    }

}
