using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Builds processing commands from other commands.
    /// </summary>
    public static class ProcessingHelper
    {

        /// <summary>
        /// Returns a command for targets of type <typeparamref name="TDestTarget"/> that turns the
        /// target into a <typeparamref name="TTarget"/> with <paramref name="targetConverter"/>
        /// and executes <paramref name="commands"/> on it.
        /// </summary>
        /// <param name="name">The name of the new command.</param>
        /// <param name="targetConverter">The analyzer that converts the target.</param>
        /// <param name="commands">Commands for targets of type <typeparamref name="TTarget"/>.</param>
        public static IProcessingCommand<TDestTarget> ConvertTarget<TTarget, TDestTarget>(
            string name,
            Analyzer<TDestTarget, TTarget> targetConverter,
            IProcessingCommand<TTarget>[] commands)
        {
            return new ValueProcessing<TDestTarget, TTarget>(name, targetConverter,
                new CompositeProcessingCommand<TTarget>(name, commands));
        }

        /// <summary>
        /// Returns a composite command that executes <paramref name="commands"/> in order.
        /// </summary>
        public static CompositeProcessingCommand<TTarget> CreateCompositeProcessing<TTarget>(string name, params IProcessingCommand<TTarget>[] commands)
        {
            return new CompositeProcessingCommand<TTarget>(name, commands);
        }

        /// <summary>
        /// Returns a composite command without a name that executes <paramref name="commands"/> in order.
        /// </summary>
        public static CompositeProcessingCommand<TTarget> CreateCompositeProcessing<TTarget>(params IProcessingCommand<TTarget>[] commands)
        {
            return new CompositeProcessingCommand<TTarget>(commands);
        }

        /// <summary>
        /// Returns a command that gets a value of the target with <paramref name="analyzer"/> and
        /// executes <paramref name="command"/> on the value.
        /// </summary>
        public static ValueProcessing<TTarget, TValue> CreateValueProcessing<TTarget, TValue>(string name, Analyzer<TTarget, TValue> analyzer, ProcessingCommand<TValue> command)
        {
            return new ValueProcessing<TTarget, TValue>(name, analyzer, command);
        }

        /// <summary>
        /// Returns a command without a name that gets a value of the target with
        /// <paramref name="analyzer"/> and executes <paramref name="command"/> on the value.
        /// </summary>
        public static ValueProcessing<TTarget, TValue> CreateValueProcessing<TTarget, TValue>(Analyzer<TTarget, TValue> analyzer, ProcessingCommand<TValue> command)
        {
            return new ValueProcessing<TTarget, TValue>(analyzer, command);
        }

        /// <summary>
        /// Returns a command that executes <paramref name="command"/> when <paramref name="condition"/> is true.
        /// </summary>
        public static ConditionalCommand<TTarget> CreateConditionalCommand<TTarget>(Analyzer<TTarget, bool> condition, IProcessingCommand<TTarget> command)
        {
            return new ConditionalCommand<TTarget>(condition, command, null);
        }

        /// <summary>
        /// Returns a command that executes <paramref name="fixupCommand"/> when the predicate of
        /// <paramref name="trigger"/> gives the activation value of the trigger, that is, when the
        /// trigger would be activated.
        /// </summary>
        public static ConditionalCommand<TTarget> CreateFixup<TTarget>(Trigger<TTarget> trigger, IProcessingCommand<TTarget> fixupCommand)
        {
            Analyzer<TTarget, bool> condition = trigger.Predicate;
            if (!trigger.ActivationValue)
                condition = CreateNotCondition<TTarget>(condition);
            return new ConditionalCommand<TTarget>(trigger.Name, condition, fixupCommand, null);
        }

        /// <summary>
        /// Returns a trigger.
        /// </summary>
        /// <param name="name">The name of trigger.</param>
        /// <param name="predicate">The predicate that is evaluated on the target.</param>
        /// <param name="activationValue">The predicate value that activates the trigger.</param>
        /// <param name="severity">The severity of trigger.</param>
        public static Trigger<TTarget> CreateTrigger<TTarget>(string name, Analyzer<TTarget, bool> predicate, bool activationValue, TriggerSeverity severity)
        {
            return new Trigger<TTarget>(name, predicate, activationValue, severity);
        }

        /// <summary>
        /// Returns a trigger that has the name of its predicate.
        /// </summary>
        public static Trigger<TTarget> CreateTrigger<TTarget>(Analyzer<TTarget, bool> predicate, bool activationValue, TriggerSeverity severity)
        {
            return new Trigger<TTarget>(null, predicate, activationValue, severity);
        }

        /// <summary>
        /// Returns a predicate that executes <paramref name="commands"/> on the target and is true
        /// when they activate a trigger of the specified severity.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateTriggerActivationPredicate<TTarget>(TriggerSeverity severity, params IProcessingCommand<TTarget>[] commands)
        {
            return new TriggerActivationPredicate<TTarget>(severity, commands);
        }

        /// <summary>
        /// Returns a predicate that is true when all <paramref name="predicates"/> are true.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateAndCondition<TTarget>(params PredicateAnalyzer<TTarget>[] predicates)
        {
            return new CompositePredicateAnalyzer<TTarget>(ConditionalOperator.And, predicates);
        }

        /// <summary>
        /// Returns a predicate that is true when one of <paramref name="predicates"/> is true.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateOrCondition<TTarget>(params PredicateAnalyzer<TTarget>[] predicates)
        {
            return new CompositePredicateAnalyzer<TTarget>(ConditionalOperator.Or, predicates);
        }

        /// <summary>
        /// Returns a predicate that gets a collection of the target and is true when
        /// <paramref name="itemPredicate"/> is true for one of its items.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateOrCondition<TTarget, TCollection, TItem>(Analyzer<TTarget, TCollection> collectionGetter, Analyzer<TItem, bool> itemPredicate)
            where TCollection : IEnumerable<TItem>
        {
            return new AnyItemPredicate<TTarget, TCollection, TItem>(collectionGetter, itemPredicate);
        }

        /// <summary>
        /// Returns a predicate that is true when <paramref name="predicate"/> is false.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateNotCondition<TTarget>(Analyzer<TTarget, bool> predicate)
        {
            return new PredicateWrapper<TTarget>(predicate, true);
        }

        /// <summary>
        /// Returns a predicate that compares the value of <paramref name="leftAnalyzer"/> with a constant.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateValueComparer<TTarget, TValue>(Analyzer<TTarget, TValue> leftAnalyzer, ComparisonOperator comparisonOperator, TValue rightConstantValue)
            where TValue : IComparable
        {
            return new AnalyzerResultsComparer<TTarget, TValue>(leftAnalyzer, comparisonOperator, rightConstantValue);
        }

        /// <summary>
        /// Returns a predicate that compares the values of two analyzers.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateValueComparer<TTarget, TValue>(Analyzer<TTarget, TValue> leftAnalyzer, ComparisonOperator comparisonOperator, Analyzer<TTarget, TValue> rightAnalyzer)
            where TValue : IComparable
        {
            return new AnalyzerResultsComparer<TTarget, TValue>(leftAnalyzer, comparisonOperator, rightAnalyzer);
        }

        /// <summary>
        /// Returns a predicate that is true when the value of <paramref name="analyzer"/> is in <paramref name="referenceSet"/>.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateValueInSetAnalyzer<TTarget, TValue>(Analyzer<TTarget, TValue> analyzer, params TValue[] referenceSet)
        {
            return new SetContainsAnalyzerResultPredicate<TTarget, TValue>(analyzer, referenceSet);
        }

        /// <summary>
        /// Returns an analyzer that gets a value of the target with <paramref name="valueGetter"/>
        /// and analyzes it with <paramref name="analyzer"/>.
        /// </summary>
        public static Analyzer<TTarget, TResult> CreateValueAnalyzer<TTarget, TValue, TResult>(Analyzer<TTarget, TValue> valueGetter, Analyzer<TValue, TResult> analyzer)
        {
            return new ValueAnalyzer<TTarget, TValue, TResult>(valueGetter, analyzer);
        }

        /// <summary>
        /// Returns a predicate that gets a value of the target with <paramref name="valueGetter"/>
        /// and evaluates <paramref name="predicate"/> on it.
        /// </summary>
        public static PredicateAnalyzer<TTarget> CreateValuePredicateAnalyzer<TTarget, TValue>(Analyzer<TTarget, TValue> valueGetter, Analyzer<TValue, bool> predicate)
        {
            return new PredicateWrapper<TTarget>(new ValueAnalyzer<TTarget, TValue, bool>(valueGetter, predicate), false);
        }

        /// <summary>
        /// Returns an analyzer that gets a value of the target with <paramref name="valueGetter"/>
        /// and casts it with <paramref name="typeCast"/>; a value of another type gives no result.
        /// </summary>
        public static Analyzer<TTarget, TDestValue> CreateAnalyzerValueTypeCast<TTarget, TValue, TDestValue>(Analyzer<TTarget, TValue> valueGetter, Analyzer<TValue, TDestValue> typeCast)
        {
            return new ValueAnalyzer<TTarget, TValue, TDestValue>(valueGetter, typeCast);
        }

        /// <summary>
        /// Returns a property getter that gets a value of the target with <paramref name="getter"/>
        /// and a value of that value with <paramref name="nestedGetter"/>.
        /// </summary>
        public static PropertyGetter<TTarget, TNestedValue> CreateNestedPropertyGetter<TTarget, TValue, TNestedValue>(Analyzer<TTarget, TValue> getter, Analyzer<TValue, TNestedValue> nestedGetter)
        {
            return new NestedPropertyGetter<TTarget, TValue, TNestedValue>(getter, nestedGetter);
        }

        /// <summary>
        /// Returns an analyzer that gets the results of <paramref name="analyzer"/> from the
        /// processing state, or analyzes the target and keeps the result there.
        /// </summary>
        public static Analyzer<TTarget, TValue> CreateCachedAnalyzer<TTarget, TValue>(Analyzer<TTarget, TValue> analyzer)
        {
            return CreateCachedAnalyzer<TTarget, TValue>(analyzer, ProcessingResultCachingMethod.GetOrProcessingAndSet);
        }

        /// <summary>
        /// Returns an analyzer that uses the results of <paramref name="analyzer"/> kept in the
        /// processing state as <paramref name="cachingMethod"/> says.
        /// </summary>
        public static Analyzer<TTarget, TValue> CreateCachedAnalyzer<TTarget, TValue>(Analyzer<TTarget, TValue> analyzer, ProcessingResultCachingMethod cachingMethod)
        {
            return new CachedAnalyzer<TTarget, TValue>(analyzer, cachingMethod);
        }

        /// <summary>
        /// Returns a command for targets of type <typeparamref name="TTarget"/> that executes
        /// <paramref name="commands"/> on the values gathered by <paramref name="resultCollector"/>.
        /// In a <see cref="ProcessingCommandTree&lt;TTarget&gt;"/> the collector is executed with the
        /// tree's commands and the returned command after them.
        /// </summary>
        public static CollectedAnalyzerResultExecutor<TTarget, TCollectorTarget, TValue> CreateCollectorResultsAnalyzer<TTarget, TCollectorTarget, TValue>(
            AnalyzerResultCollector<TCollectorTarget, TValue> resultCollector,
            params IProcessingCommand<IEnumerable<TValue>>[] commands)
        {
            return new CollectedAnalyzerResultExecutor<TTarget, TCollectorTarget, TValue>(resultCollector, commands);
        }

    }
}
