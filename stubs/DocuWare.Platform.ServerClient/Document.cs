// Stand-in for the document, index field and search expression classes of the DocuWare platform client
// (Document, DocumentIndexField, DocumentIndexFieldKeywords, DocumentsQueryResult, DialogExpression ...).
// Only the members DocuWareConnectorSvc calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DocuWare.Platform.ServerClient
{
    public class Document
    {
        public int Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public string ContentType { get; set; }
        public List<DocumentIndexField> Fields { get; set; }
    }

    public class DocumentIndexField
    {
        public string FieldName { get; set; }
        public object Item { get; set; }

        public bool IsNull
        {
            get { return Item == null; }
        }

        public static DocumentIndexField Create(string fieldName, string value)
        {
            return new DocumentIndexField { FieldName = fieldName, Item = value };
        }

        public static DocumentIndexField Create(string fieldName, int value)
        {
            return new DocumentIndexField { FieldName = fieldName, Item = value };
        }

        public static DocumentIndexField Create(string fieldName, decimal value)
        {
            return new DocumentIndexField { FieldName = fieldName, Item = value };
        }

        public static DocumentIndexField Create(string fieldName, DocumentIndexFieldKeywords value)
        {
            return new DocumentIndexField { FieldName = fieldName, Item = value };
        }

        public static DocumentIndexField CreateDate(string fieldName, DateTime value)
        {
            return new DocumentIndexField { FieldName = fieldName, Item = value };
        }
    }

    public class DocumentIndexFieldKeywords
    {
        public List<string> Keyword { get; set; }

        // The keywords as the service takes them on upload, joined by '#'.
        public override string ToString()
        {
            return string.Join("#", Keyword);
        }
    }

    public class DocumentsQueryResult
    {
        public List<Document> Items { get; set; }
        public int? Count { get; set; }
    }

    public class DialogExpression
    {
        public DialogExpressionOperation Operation { get; set; }
        public List<DialogExpressionCondition> Condition { get; set; }
    }

    public enum DialogExpressionOperation
    {
        And
    }

    public class DialogExpressionCondition
    {
        public string DBName { get; set; }
        public List<string> Value { get; set; }

        public static DialogExpressionCondition Create(string dbName, params string[] values)
        {
            return new DialogExpressionCondition { DBName = dbName, Value = values.ToList() };
        }
    }
}
