/*
 * Serializable carrier for one document's search result: its ID, date and file extension, plus a
 * list of named field values with their content types.
 */
using System;
using System.Collections.Generic;

namespace DocuWareConnectorSvc.Meta
{
    [Serializable]
    public class DocumentResult
    {
        public String DocID;
        public DateTime DocDate;
        public string DocFileExt;
        public List<ItemResult> Felder;
    }
    [Serializable]
    public class ItemResult
    {
        public String FieldName;
        public Object Value;
        public String ContentType;
    }
}
