namespace NETCommon.DataAccess
{
    /// <summary>
    /// Kind of database server a connection goes to.
    /// </summary>
    public enum ConnectionType
    {
        SQLServer,
        Oracle
    }
}
