/*
 * Wraps one DocuWare Platform session for a host and user name, and turns organization and file
 * cabinet names into the client objects needed to list fields, upload, download, delete and search
 * documents. The constructor logs in at once. Each later call resolves its organization through
 * GetOrganizations, which runs checkConnection and then reads the server's organization list, so
 * every cabinet-based operation starts with that check and a fresh round of lookups. Status moves
 * through unestablished, idle, working, reconnecting and failed, and each assignment raises
 * ChangedState so an owner can react. Errors reach callers as ConnectionFaildException with a
 * short message.
 */
using System;
using System.Collections.Generic;
using DocuWare.Platform.ServerClient;
using DocuWareConnectorSvc.Logging;
using System.IO;
using DocuWareConnectorSvc.Meta;
using System.Linq;

namespace DocuWareConnectorSvc.DWC
{
    /// <summary>
    /// ID is the key under which an owner can store and reuse an instance.
    /// </summary>
    public class DWConnection
    {
        public String ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Backing field for Status; writing it directly would skip the ChangedState notification.
        /// </summary>
        ConnectionState state;
        public ConnectionState Status
        {
            get { return state; }
            // Raises ChangedState on every assignment, even when the value is unchanged,
            // synchronously on the thread that sets it.
            private set
            {
                state = value;
                if (ChangedState != null)
                {
                    ChangedState(this);
                }
            }
        }
        public delegate void StateChangedHandler(DWConnection sender);
        public event StateChangedHandler ChangedState;

        private ServiceConnection Connection;
        private String docuWareServer;
        private String userName;
        private String password;


        public DWConnection(String host, String username, String passwd)
        {
            // No handler can be attached yet, so this first state change reaches nobody.
            Status = ConnectionState.unestablished;
            docuWareServer = host;
            userName = username;
            password = passwd;
            // The password does not enter the ID, so two instances for the same host and user name
            // get the same ID.
            ID = IDCreator.createID(docuWareServer, userName);
            // The first login runs inside the constructor; a failure does not throw but leaves
            // Status at failed.
            connect();
        }

        /// <summary>
        /// Logs in and sets Status to idle, or to failed on any exception, which is logged and not
        /// rethrown, so callers learn the outcome only from Status.
        /// </summary>
        private void connect()
        {
            try
            {
                if (docuWareServer.StartsWith("http"))
                {
                    Connection = DWConnector.Connect(docuWareServer, userName, password);
                }
                else
                {
                    Connection = DWConnector.Connect("https://" + docuWareServer + "/docuware/platform", userName, password);
                }

                Status = ConnectionState.idle;
            }
            catch (Exception)
            {
                Status = ConnectionState.failed;
                Logger.LogError("Error on creating connection");
            }


        }

        /// <summary>
        /// Prepares the connection for a request based on Status: unestablished and reconnecting
        /// trigger a new login, working and failed throw, idle passes through. After a login
        /// attempt the caller still has to look at Status, as GetOrganizations does.
        /// </summary>
        private void checkConnection()
        {
            if (Status == ConnectionState.unestablished)
            {
                try
                {
                    Status = ConnectionState.connecting;
                    connect();
                }
                catch
                {
                    Status = ConnectionState.reconnecting;
                    throw new ConnectionFaildException("cant connect");
                }
            }
            else if (Status == ConnectionState.working)
            {
                // Working is set only while GetOrganizations reads the organization list, so a
                // request arriving during that read is refused here.
                throw new ConnectionFaildException("connection is busy");
            }
            else if (Status == ConnectionState.failed)
            {
                throw new ConnectionFaildException("connection faild");
            }
            else if (Status == ConnectionState.reconnecting)
            {
                try
                {
                    connect();
                }
                catch
                {
                    Status = ConnectionState.failed;
                    throw new ConnectionFaildException("cant reconnect");
                }
            }
        }

        /// <summary>
        /// Every organization, cabinet, field, upload, download, delete and search call passes
        /// through here. If reading the list fails, it marks the connection reconnecting and reads
        /// itself again, which makes checkConnection log in anew; if that login fails, Status
        /// becomes failed and the check below throws.
        /// </summary>
        List<Organization> GetOrganizations
        {
            get
            {
                checkConnection();
                if (Status != ConnectionState.failed)
                {
                    Status = ConnectionState.working;
                    List<Organization> l = new List<Organization>();
                    try
                    {
                        foreach (Organization o in Connection.Organizations)
                        {
                            l.Add(o);
                        }
                    }
                    catch
                    {
                        Status = ConnectionState.reconnecting;
                        return GetOrganizations;
                    }
                    Status = ConnectionState.idle;
                    return l;
                }
                else
                {
                    throw new ConnectionFaildException("cant reconnect");
                }

            }
        }

        /// <summary>
        /// Names only, in the order the server returns them.
        /// </summary>
        public List<String> OrganisationsList
        {

            get
            {
                List<String> l = new List<String>();
                foreach (Organization o in GetOrganizations)
                {
                    l.Add(o.Name);
                }
                return l;
            }

        }

        /// <summary>
        /// Matches the organization by exact, case-sensitive name; the first match wins and an
        /// unknown name throws.
        /// </summary>
        List<FileCabinet> GetCabinets(String organization)
        {
            List<FileCabinet> l = new List<FileCabinet>();
            foreach (Organization o in GetOrganizations)
            {
                if (o.Name == organization)
                {
                    foreach (FileCabinet fc in o.GetFileCabinetsFromFilecabinetsRelation().FileCabinet)
                    {
                        l.Add(fc);
                    }
                    return l;
                }
            }
            throw new ConnectionFaildException("Organisation \"" + organization + "\" not found");
        }

        public List<String> CabinetsList(String organization)
        {
            List<String> l = new List<String>();
            foreach (FileCabinet o in GetCabinets(organization))
            {
                l.Add(o.Name);
            }
            return l;
        }

        /// <summary>
        /// Fetches the matching cabinet again by Id and reads its Fields; fields with System scope
        /// are left out, so the list holds each remaining field's database name and type. The first
        /// cabinet with the name wins; an unknown name throws.
        /// </summary>
        public List<Meta.Field> GetFields(string organization, string cabinet)
        {
            List<Meta.Field> l = new List<Meta.Field>();
            foreach (FileCabinet c in GetCabinets(organization))
            {
                if (c.Name == cabinet)
                {
                    foreach (FileCabinetField cf in Connection.GetFileCabinet(c.Id).Fields)
                    {
                        if (cf.Scope != FileCabinetFieldScope.System)
                        {
                            l.Add(new Meta.Field(cf.DBFieldName, cf.DWFieldType));
                        }
                    }
                    return l;
                }
            }
            throw new ConnectionFaildException("Cabinet \"" + cabinet + "\" not found");
        }
        /// <summary>
        /// Cabinet search does not stop at the first hit, so with duplicate names the last match is
        /// used. The field XML needs a &lt;Fields&gt; root; it is rewritten, deserialized into
        /// Meta.Field entries, converted by declared type, and uploaded together with the file in
        /// one call.
        /// </summary>
        public void UploadFile(String organization, String cabinet, String filepath, String xmlfields)
        {
            FileCabinet fc = null;
            foreach (FileCabinet o in GetCabinets(organization))
            {
                if (o.Name == cabinet)
                {
                    fc = o;
                }
            }
            if (fc == null)
            {
                throw new ConnectionFaildException("cabinet " + cabinet + " not found");
            }

            Document doc = new Document { Fields = new List<DocumentIndexField>() };
            // Replaces the <Fields> wrapper with an XML declaration and an ArrayOfField root
            // carrying the XML Schema namespaces, the root name of a serialized List of Field; any
            // other root is left as it is.
            xmlfields = xmlfields.Replace("<Fields>", "<?xml version=\"1.0\"?>\r\n <ArrayOfField xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\r\n");
            xmlfields = xmlfields.Replace("</Fields>", "</ArrayOfField>");
            List<DocuWareConnectorSvc.Meta.Field> fields = (List<DocuWareConnectorSvc.Meta.Field>)DocuWareConnectorSvc.XML.XS.DeSerialize(typeof(List<DocuWareConnectorSvc.Meta.Field>), xmlfields);
            foreach (DocuWareConnectorSvc.Meta.Field f in fields)
            {
                // Values arrive as text; a conversion failure throws before anything is uploaded,
                // and types without a case are skipped silently.
                switch (f.Type)
                {
                    case DocuWareConnectorSvc.Meta.DocType.List:
                        // Keywords are separated by #, with empty pieces dropped: "a##b#" becomes
                        // the two keywords a and b.
                        DocumentIndexFieldKeywords dIK = new DocumentIndexFieldKeywords
                        {
                            Keyword = f.Value.Split("#".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList()
                        };
                        doc.Fields.Add(DocumentIndexField.Create(f.Name, dIK));
                        break;
                    case DocuWareConnectorSvc.Meta.DocType.String:
                        doc.Fields.Add(DocumentIndexField.Create(f.Name, f.Value));
                        break;
                    case DocuWareConnectorSvc.Meta.DocType.Int:
                        // Convert.ToInt32 and Convert.ToDecimal parse with the current culture, so
                        // separators follow the service's locale.
                        doc.Fields.Add(DocumentIndexField.Create(f.Name, Convert.ToInt32(f.Value)));
                        break;
                    case DocuWareConnectorSvc.Meta.DocType.Decimal:
                        doc.Fields.Add(DocumentIndexField.Create(f.Name, Convert.ToDecimal(f.Value)));
                        break;
                    case DocuWareConnectorSvc.Meta.DocType.Date:
                        // DateTime.Parse also follows the current culture.
                        DateTime d = DateTime.Parse(f.Value);
                        doc.Fields.Add(DocumentIndexField.CreateDate(f.Name, d));
                        break;
                    default:
                        break;
                }
            }

            
            fc.UploadDocument(doc, new FileInfo[] { new FileInfo(filepath) });

        }

        /// <summary>
        /// Any exception here, including from a connection that never came up, is swallowed, and
        /// Status is not changed.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                Logger.Log(this.ID + " diconnected by system");
                Connection.Disconnect();
            }
            catch
            {

            }
        }

        /// <summary>
        /// The last cabinet with the name is used. GetAwaiter().GetResult() blocks on the async
        /// delete and surfaces a failure as its original exception, not as an AggregateException.
        /// </summary>
        public void DeleteDocument(String organization, String cabinet, Int32 documentId)
        {
            FileCabinet fc = null;
            foreach (FileCabinet o in GetCabinets(organization))
            {
                if (o.Name == cabinet)
                {
                    fc = o;
                }

            }
            if (fc != null)
            {
                Connection.DeleteFromDocumentDeleteForStringAsync(documentId, fc.Id).GetAwaiter().GetResult();
            }
            else
            {
                throw new ConnectionFaildException("cabinet " + cabinet + " not found");
            }

        }

        /// <summary>
        /// Uses the last cabinet with a matching name; if none matches, the method returns without
        /// writing anything. Blocking with .Result wraps a failed download in an
        /// AggregateException. The whole document is read into memory, then written to path,
        /// replacing any existing file.
        /// </summary>
        public void DownloadDocument(String organization, String cabinet, Int32 documentId, Boolean convertToPdf, String path)
        {
            FileCabinet fc = null;
            foreach (FileCabinet o in GetCabinets(organization))
            {
                if (o.Name == cabinet)
                {
                    fc = o;
                }

            }
            if (fc != null)
            {
                FileDownloadType dlT = FileDownloadType.Original;
                if (convertToPdf)
                {
                    dlT = FileDownloadType.ConvertedToPdfIfApplicable;
                }
                var result = Connection.GetFromDocumentsFileDownloadForStreamAsync(documentId, fc.Id, dlT).Result;

                byte[] documentBytes = StreamConverter.ReadToEnd(result.Content);

                System.IO.File.WriteAllBytes(path, documentBytes);
            }
        }

        /// <summary>
        /// The query is field=value pairs joined by &amp;; "A=1&amp;B=2" gives two conditions
        /// combined with AND. Each pair keeps only the text before the first = and between the
        /// first and second =; a pair without = throws IndexOutOfRangeException, and a repeated
        /// field name throws from Dictionary.Add.
        /// </summary>
        public List<DocumentResult> Search(String org, String cab, String query)
        {
            String fieldSeperator = "&";
            String valueSeperator = "=";

            List<String> fieldStrings = query.Split(fieldSeperator.ToCharArray()).ToList();
            Dictionary<String, String> keyvalues = new Dictionary<String, String>();
            foreach(String fstring in fieldStrings)
            {
                keyvalues.Add(fstring.Split(valueSeperator.ToCharArray())[0], fstring.Split(valueSeperator.ToCharArray())[1]);
            }

            List<DocumentResult> results = new List<DocumentResult>();

            FileCabinet fileCabinet = null;
            // Stops at the first cabinet with the name, unlike upload, delete and download.
            foreach (FileCabinet cabinet in GetCabinets(org))
            {
                if (cabinet.Name == cab)
                {
                    fileCabinet = cabinet;
                    break;
                }
            }

            if (fileCabinet != null)
            {
                Logger.Log("search for " + query);
                List<DialogExpressionCondition> conditions = new List<DialogExpressionCondition>();

                foreach(KeyValuePair<String, String> kv in keyvalues)
                {
                    conditions.Add(DialogExpressionCondition.Create(kv.Key, kv.Value));
                }

                DialogExpression expression = new DialogExpression { };
                expression.Operation = DialogExpressionOperation.And;
                expression.Condition = conditions;

                // Runs the conditions through the cabinet's first search dialog, so the cabinet
                // needs at least one.
                var queryResult = fileCabinet.GetDialogInfosFromSearchesRelation()
                                     .Dialog[0].GetDialogFromSelfRelation()
                                     .Query.PostToDialogExpressionRelationForDocumentsQueryResult(expression);


                // Each hit becomes a DocumentResult with its creation time, Id and content type,
                // plus one ItemResult per non-null index field, valued by ToString of the field's
                // item.
                if (queryResult.Count.Value != 0)
				{
                    foreach (Document item in queryResult.Items)
                    {
                        List<ItemResult> items = new List<ItemResult>();
                        foreach(DocumentIndexField dif in item.Fields)
                        {
                            if(!dif.IsNull)
                            items.Add(new ItemResult { FieldName = dif.FieldName, Value = dif.Item.ToString(), ContentType = item.ContentType });

                        }
                        results.Add(new DocumentResult { DocDate = item.CreatedAt, DocID = item.Id.ToString(), DocFileExt = item.ContentType, Felder = items });
                    }
                }
                Logger.Log(queryResult.Count.Value.ToString() + " results");
                return results;
            }
            else
            {
                throw new ConnectionFaildException("cant resolve cabinet to id");
            }


        }

    }
}
