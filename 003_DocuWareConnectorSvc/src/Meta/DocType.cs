/*
 * Simplified field kinds that Field maps DocuWare field types onto.
 */
using System;
using System.Collections.Generic;

namespace DocuWareConnectorSvc.Meta
{
    public enum DocType
    {
        Int,
        Decimal,
        List,
        String,
        Date
    }
}
