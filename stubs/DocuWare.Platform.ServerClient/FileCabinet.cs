// Stand-in for the organization and file cabinet classes of the DocuWare platform client (Organization,
// FileCabinet, FileCabinetField, their relations and the search dialog chain). Only the members
// DocuWareConnectorSvc calls; the data come from the folder-backed server of ServerStore.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DocuWare.Platform.ServerClient
{
    public class Organization
    {
        public string Name { get; set; }
        internal List<FileCabinet> FileCabinets { get; set; }

        public FileCabinets GetFileCabinetsFromFilecabinetsRelation()
        {
            return new FileCabinets { FileCabinet = FileCabinets };
        }
    }

    public class FileCabinets
    {
        public List<FileCabinet> FileCabinet { get; set; }
    }

    public class FileCabinet
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<FileCabinetField> Fields { get; set; }
        internal ServiceConnection Connection { get; set; }

        public Document UploadDocument(Document document, FileInfo[] files)
        {
            if (files.Length != 1)
            {
                throw new NotSupportedException("The stand-in stores documents of one file");
            }
            foreach (DocumentIndexField field in document.Fields)
            {
                if (!Fields.Any(f => f.DBFieldName == field.FieldName && f.Scope != FileCabinetFieldScope.System))
                {
                    throw new ArgumentException("File cabinet " + Name + " has no field " + field.FieldName);
                }
            }
            return Connection.Store.Add(Id, document, files[0]);
        }

        public DialogInfos GetDialogInfosFromSearchesRelation()
        {
            return new DialogInfos { Dialog = new List<DialogInfo> { new DialogInfo { FileCabinet = this } } };
        }

        internal DocumentsQueryResult Query(DialogExpression expression)
        {
            Func<Document, DialogExpressionCondition, bool> matches = (d, c) =>
                d.Fields.Any(f => f.FieldName == c.DBName && c.Value.Any(v => Matches(f.Item, v)));
            List<Document> documents = Connection.Store.Documents(Id)
                .Where(d => expression.Condition.All(c => matches(d, c)))
                .ToList();
            return new DocumentsQueryResult { Items = documents, Count = documents.Count };
        }

        /// <summary>
        /// Each value must equal the whole field, ignoring case; wildcards in a value are taken
        /// literally here, unlike the DocuWare server, which expands them.
        /// </summary>
        static bool Matches(object item, string value)
        {
            var keywords = item as DocumentIndexFieldKeywords;
            DateTime date;
            if (keywords != null)
            {
                return keywords.Keyword.Any(k => string.Equals(k, value, StringComparison.OrdinalIgnoreCase));
            }
            if (item is DateTime)
            {
                return DateTime.TryParse(value, out date) && date.Date == ((DateTime)item).Date;
            }
            string text = item is IFormattable ? ((IFormattable)item).ToString(null, CultureInfo.InvariantCulture) : item?.ToString();
            return string.Equals(text, value, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class FileCabinetField
    {
        public string DBFieldName { get; set; }
        public DWFieldType DWFieldType { get; set; }
        public FileCabinetFieldScope Scope { get; set; }
    }

    public enum FileCabinetFieldScope
    {
        User,
        System
    }

    public enum DWFieldType
    {
        Text,
        Memo,
        Integer,
        Decimal,
        Date,
        DateTime
    }

    public class DialogInfos
    {
        public List<DialogInfo> Dialog { get; set; }
    }

    public class DialogInfo
    {
        internal FileCabinet FileCabinet { get; set; }

        public Dialog GetDialogFromSelfRelation()
        {
            return new Dialog { Query = new DialogQuery { FileCabinet = FileCabinet } };
        }
    }

    public class Dialog
    {
        public DialogQuery Query { get; set; }
    }

    public class DialogQuery
    {
        internal FileCabinet FileCabinet { get; set; }

        public DocumentsQueryResult PostToDialogExpressionRelationForDocumentsQueryResult(DialogExpression expression)
        {
            return FileCabinet.Query(expression);
        }
    }
}
