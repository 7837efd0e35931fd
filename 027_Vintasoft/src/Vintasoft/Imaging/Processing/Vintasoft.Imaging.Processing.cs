/*
 * Describes processing commands so they can be inspected. IProcessingCommandInfo holds what every
 * command reports: its name, its target type, whether it may change the target and whether it
 * supports multithreading. The other info interfaces extend it and expose their child commands as
 * IProcessingCommandInfo, so a whole command tree of conditions and branches, tree nodes, trigger
 * predicates and analyzers can be walked through one type. IProcessingCommand<TTarget> adds
 * Execute, which runs on a target with a ProcessingState and returns a ProcessingResult. The
 * Analyzers namespace adds comparison and logical operators, comparer, wrapper and predicate
 * infos, and caching options for analyzer results.
 */
namespace Vintasoft.Imaging.Processing
{
    public interface IConditionalCommandInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.IProcessingCommandInfo Condition { get; }
        Vintasoft.Imaging.Processing.IProcessingCommandInfo IfBranch { get; }
        Vintasoft.Imaging.Processing.IProcessingCommandInfo ElseBranch { get; }
    }

    public interface IProcessingCommandInfo
    {
        bool IsMultithreadingSupported { get; }
        bool CanModifyTarget { get; }
        string Name { get; }
        System.Type TargetType { get; }
    }

    public interface IProcessingCommandTreeInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        System.Collections.Generic.IEnumerable<Vintasoft.Imaging.Processing.IProcessingCommandInfo> ProcessingTreeNodes { get; }
    }

    /// <summary>
    /// Execute is its only member beyond the shared info, so code that only inspects commands can
    /// use IProcessingCommandInfo without knowing TTarget.
    /// </summary>
    public interface IProcessingCommand<TTarget> : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.ProcessingResult Execute(
            TTarget target, 
            Vintasoft.Imaging.Processing.ProcessingState processingState);
    }

    public interface ITriggerInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.TriggerSeverity Severity { get; }
        bool ActivationValue { get; }
        Vintasoft.Imaging.Processing.IProcessingCommandInfo Predicate { get; }
    }
    
    public interface IValueProcessing : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.IProcessingCommandInfo Analyzer { get; }
        System.Type ProcessingTargetType { get; }
    }

    /// <summary>
    /// Critical, Error and Major take 3, 4 and 5, counting on from Important.
    /// </summary>
    [System.FlagsAttribute()]
    public enum TriggerSeverity : int
    {
        Information = 0,
        Unimportant = 1,
        Important = 2,
        Critical,
        Error,
        Major,
    }
}

namespace Vintasoft.Imaging.Processing.Analyzers
{
    public enum ComparisonOperator : int
    {
        Greater = 0,
        GreaterOrEqual = 1,
        Equal = 2,
        NotEqual = 3,
        LessOrEqual = 4,
        Less = 5,
    }

    public enum ConditionalOperator : int
    {
        And = 0,
        Or = 1,
    }

    /// <summary>
    /// The left side has only an analyzer member, while the right side has both an analyzer member
    /// and an object constant.
    /// </summary>
    public interface IAnalyzerResultsComparerInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.IProcessingCommandInfo LeftAnalyzer { get; }
        Vintasoft.Imaging.Processing.Analyzers.ComparisonOperator ComparisonOperator { get; }
        Vintasoft.Imaging.Processing.IProcessingCommandInfo RightAnalyzer { get; }
        object RightConstantValue { get; }
    }

    public interface IAnalyzerWrapperInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.IProcessingCommandInfo Analyzer { get; }
    }

    public interface ICompositePredicateAnalyzerInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.Analyzers.ConditionalOperator ConditionalOperator { get; }
        Vintasoft.Imaging.Processing.IProcessingCommandInfo[] Arguments { get; }
    }

    public interface ISetContainsAnalyzerResultPredicateInfo : 
        Vintasoft.Imaging.Processing.IProcessingCommandInfo
    {
        Vintasoft.Imaging.Processing.IProcessingCommandInfo Analyzer { get; }
        System.Collections.IEnumerable ReferenceSet { get; }
    }
    
    public enum ProcessingResultCachingMethod : int
    {
        GetOrProcessing = 0,
        GetOrProcessingAndSet = 1,
        ProcessingAndSet = 2,
        ProcessingAndRemove = 3,
        Remove = 4,
        /// <summary>
        /// ByReference takes 5, counting on from Remove.
        /// </summary>
        ByReference,
    }
}
