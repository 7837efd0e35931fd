/*
 * Describes one cabinet field by its name, value and simplified DocType, and lists the states a
 * connection can be in.
 */
using System;
using System.Collections.Generic;
using DocuWare.Platform.ServerClient;

namespace DocuWareConnectorSvc.Meta
{
    [Serializable]
    public class Field
    {
        public String Name;
        public String Value;
        public DocType Type;

        /// <summary>
        /// A parameterless constructor lets serializers create an instance before they fill in the
        /// public fields.
        /// </summary>
        public Field()
        {

        }

        public Field(String name, DWFieldType type)
        {
            // Only Date, Decimal and Memo change Type, and Memo becomes List; every other
            // DWFieldType, DateTime and Integer included, keeps String.
            Type = DocType.String;
            if (type == DWFieldType.Date)
            {
                Type = DocType.Date;
            }
            else if (type == DWFieldType.DateTime)
            {
                Type = DocType.String;
            }
            else if (type == DWFieldType.Decimal)
            {
                Type = DocType.Decimal;
            }
            else if (type == DWFieldType.Integer)
            {
                Type = DocType.String;
            }
            else if (type == DWFieldType.Memo)
            {
                Type = DocType.List;
            }

            Name = name;

        }

    }
    public enum ConnectionState
    {
        idle,
        working,
        failed,
        unestablished,
        reconnecting,
        connecting
    }
}
