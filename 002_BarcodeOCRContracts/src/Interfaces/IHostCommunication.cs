/*
 * Lets composed parts write success, error and debug log entries to the host; [InheritedExport]
 * makes every implementer a MEF export.
 */
using System;
using System.ComponentModel.Composition;
using BarcodeOCR.Contracts.Configuration;

namespace BarcodeOCR.Contracts.Interfaces
{
    [InheritedExport]
    public interface IHostCommunication
    {
        void WriteToSuccesLog(string message, ConfigurationData cd);
        void WriteToErrorLog(string message, Exception ex, ConfigurationData cd);
        void WriteToDebugLog(string message);
    }
}
