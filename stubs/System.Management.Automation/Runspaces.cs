// Stand-in for the PowerShell runtime (System.Management.Automation): the runspace, pipeline and command
// classes that BarcodeOCR.Core's script hooks use. There is no PowerShell engine here: a pipeline collects its
// commands and, when invoked, reports that no runtime is present.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Management.Automation
{
    public class PSObject
    {
        public PSObject(object obj) { BaseObject = obj; }
        public object BaseObject { get; }
    }
}

namespace System.Management.Automation.Runspaces
{
    public sealed class RunspaceConfiguration
    {
        private RunspaceConfiguration() { }
        public static RunspaceConfiguration Create() { return new RunspaceConfiguration(); }
    }

    public static class RunspaceFactory
    {
        /// <summary>
        /// The configuration argument is ignored here; the real factory builds the runspace from
        /// the configuration it is given.
        /// </summary>
        public static Runspace CreateRunspace(RunspaceConfiguration configuration) { return new Runspace(); }
    }

    public class Runspace
    {
        private bool opened;
        internal Runspace() { }
        public void Open() { opened = true; }
        public void Close() { opened = false; }
        public Pipeline CreatePipeline()
        {
            if (!opened)
                throw new InvalidOperationException("The runspace is not open.");
            return new Pipeline();
        }
    }

    public class Pipeline
    {
        internal Pipeline() { }
        public CommandCollection Commands { get; } = new CommandCollection();

        public Collection<PSObject> Invoke()
        {
            string names = string.Join(", ", Commands.ConvertAll(c => c.CommandText));
            throw new NotSupportedException("No PowerShell runtime is present to run: " + names);
        }
    }

    public class CommandCollection : List<Command> { }

    public class Command
    {
        public Command(string command) { CommandText = command; }
        public string CommandText { get; }
        public CommandParameterCollection Parameters { get; } = new CommandParameterCollection();
    }

    public class CommandParameterCollection : List<CommandParameter> { }

    public class CommandParameter
    {
        public CommandParameter(string name, object value) { Name = name; Value = value; }
        public string Name { get; }
        public object Value { get; }
    }
}
