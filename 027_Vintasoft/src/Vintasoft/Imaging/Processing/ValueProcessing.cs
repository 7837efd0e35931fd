namespace Vintasoft.Imaging.Processing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using Vintasoft.Imaging.Processing.Analyzers;
    using ColorConversion;

    /// <summary>
    /// Processing command that processes <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/> if <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer"/>
    /// analyzes that target is applicable to execution <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/>.
    /// </summary>
    /// <typeparam name="TTarget">Target type of analyzer and value getter.</typeparam>
    /// <typeparam name="TValue">Target type of nested processing command.</typeparam>
    /// <remarks>
    /// <alert class="number">
    ///		<b>Attention!</b><br/>
    ///		Check that the type of nested <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/>
    ///       matches <typeparamref name="TValue"/>. This type cannot be checked because the type
    ///     of nested processing command loses due to type erasure.
    ///</alert>
    ///</remarks>
    /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer" />
    /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand" />
    public class ValueProcessing<TTarget, TValue> : ProcessingCommand<TTarget>, IProcessingCommand<TValue>, IValueProcessing, IEnumerable<IProcessingCommand<TValue>>
    {

        #region Fields

        /// <summary>
        /// The name of processing command.
        /// </summary>
        private string name;

        /// <summary>
        /// Object that analyzes target confirming it can be a <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/> target.
        /// </summary>
        private Analyzer<TTarget, TValue> analyzer;

        /// <summary>
        /// Processing command.
        /// </summary>
        private ProcessingCommand<TValue> processingCommand;

        #endregion



        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of processing command.</param>
        /// <param name="analyzer">Object that analyzes target confirming it can be a <paramref name="processingCommand"/> target.</param>
        /// <param name="processingCommand">Processing command.</param>
        public ValueProcessing(string name, Analyzer<TTarget, TValue> analyzer, ProcessingCommand<TValue> processingCommand)
        {
            // A null name makes Name build a name from the analyzer and the command.
            this.name = name;
            this.analyzer = analyzer;
            this.processingCommand = processingCommand;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="analyzer">Object that analyzes target confirming it can be a <paramref name="processingCommand"/> target.</param>
        /// <param name="processingCommand">Processing command.</param>
        /// <remarks>This construction generates name of new instance in
        /// the next format: "<b><paramref name="analyzer"/>: <paramref name="processingCommand">Name</paramref></b>".</remarks>
        public ValueProcessing(Analyzer<TTarget, TValue> analyzer, ProcessingCommand<TValue> processingCommand)
            : this(null, analyzer, processingCommand)
        {
        }
        #endregion

        #endregion


        #region Properties

        #region Public

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        /// <remarks>If field that stores the name of processing command is null, the name
        /// will be incrementally generated depends on from which constructor instance of processing command is instantiated.
        /// The construction determines how the name will be generated (see constructor documentation).</remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget, TResult&gt;" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ProcessingCommand" />
        public override string Name
        {
            get
            {
                if (name == null)
                    return string.Format(StringTable.ldp(), Analyzer, ProcessingCommand);

                return name;
            }
        }

        /// <summary>
        /// Gets the value of analyzer, that confirms if target can be <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/> target.
        /// </summary>
        /// <remarks>Result of analysis must be assigned to <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/> target.</remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget, TResult&gt;" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ProcessingCommand" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand" />
        [Browsable(false)]
        public Analyzer<TTarget, TValue> Analyzer
        {
            get
            {
                return analyzer;
            }
        }

        /// <summary>
        /// Gets the processing command.
        /// </summary>
        /// <remarks>Result of <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/>.Execute(<typeparam name="TValue"/>, <see cref="Vintasoft.Imaging.Processing.ProcessingState"/>)
        /// returns result of processing.</remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget, TResult&gt;" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer" />
        [Browsable(false)]
        public ProcessingCommand<TValue> ProcessingCommand
        {
            get
            {
                return processingCommand;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the processing command supports concurrent execution 
        ///     and entry of the same processing command instance.
        /// </summary>
        /// <returns>
        ///     <b>True</b> if the processing command supports concurrent execution and entry 
        ///     of the same processing command instance; otherwise, <b>false</b>.
        /// </returns>
        public override bool IsMultithreadingSupported
        {
            get
            {
                // Both parts must support concurrency; a null analyzer or command throws here.
                return Analyzer.IsMultithreadingSupported && ProcessingCommand.IsMultithreadingSupported;
            }
        }

        /// <summary>
        /// <b>True</b> if some values change target of processing; otherwise, <b>false</b>.
        /// </summary>
        /// <remarks>Target can be changed by <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer"/> (<see cref="Vintasoft.Imaging.Processing.ProcessingCommand.CanModifyTarget"/> returns true) 
        /// or by <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/> (<see cref="Vintasoft.Imaging.Processing.ProcessingCommand.CanModifyTarget"/> returns true).</remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.ProcessingCommand" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer" />
        public override bool CanModifyTarget
        {
            get
            {
                return Analyzer.CanModifyTarget || ProcessingCommand.CanModifyTarget;
            }
        }
        #endregion


        #region Private

        /// <summary>
        /// Gets the analyzer of target.
        /// </summary>
        IProcessingCommandInfo IValueProcessing.Analyzer
        {
            get
            {
                return Analyzer;
            }
        }

        /// <summary>
        /// Gets the type of target of nested processing command.
        /// </summary>
        System.Type IValueProcessing.ProcessingTargetType
        {
            get { return typeof(TValue); }
        }

        #endregion

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Determines whether the processing command can be applied to processing of the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        /// <b>True</b> if processing command can be applied to the target;
        /// otherwise, <b>false</b>.
        /// </returns>
        /// <seealso cref="Vintasoft.Imaging.Processing.ProcessingCommand" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Execute(TValue,Vintasoft.Imaging.Processing.ProcessingState)" />
        public override bool CanApplyTo(TTarget target)
        {
            return Analyzer.CanApplyTo(target);
        }

        /// <summary>
        /// Executes the nested processing command with the specified value of type <typeparamref name="TValue"/>.
        /// </summary>
        /// <param name="target">The target of <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/>.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns>The result of processing (or null if target cannot be processed).</returns>
        public ProcessingResult Execute(TValue target, ProcessingState processingState)
        {
            // This overload skips the analyzer and applies the command directly to an already
            // computed value.
            if (ProcessingCommand.CanApplyTo(target))
                return ProcessingCommand.Execute(target, processingState);

            return null;
        }

        /// <summary>
        /// If <paramref name="target"/> can be processed with <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/> creates result of
        /// processing otherwise returns <b>null</b>.
        /// </summary>
        /// <param name="target">Target to process.</param>
        /// <param name="processingState">State of processing <typeparamref name="TValue"/>.</param>
        /// <returns>Object that describes the result of processing.</returns>
        /// <remarks>
        /// <note type="inheritinfo">If target cannot be processed with <see cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.ProcessingCommand"/>
        /// returns <b>null</b>. </note>
        /// </remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.ProcessingResult" />
        /// <seealso cref="Vintasoft.Imaging.Processing.ValueProcessing&lt;TTarget, TValue&gt;.Analyzer" />
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            // CanApplyTo of the analyzer gates the whole command; the inner command's
            // applicability is checked only after the value is known.
            if (!Analyzer.CanApplyTo(target))
                return null;

            // A result that is not an AnalyzerResult<TValue> throws InvalidCastException here.
            AnalyzerResult<TValue> analysisResult = (AnalyzerResult<TValue>)Analyzer.Execute(target, processingState);
            if (analysisResult == null)
                return null;

            // The analysis result is disposed whether the command runs, is skipped, or throws, so
            // the command must not keep a reference to it.
            try
            {
                if (ProcessingCommand.CanApplyTo(analysisResult.Value))
                    return ProcessingCommand.Execute(analysisResult.Value, processingState);
            }
            finally
            {
                analysisResult.Dispose();
            }

            // Reached when the analyzed value is not applicable to the inner command.
            return null;
        }

        /// <summary>
        /// Gets a enumerator of nested processing commands.
        /// </summary>
        IEnumerator<IProcessingCommand<TValue>> IEnumerable<IProcessingCommand<TValue>>.GetEnumerator()
        {
            // Exposes the single inner command as a one-item sequence so that tree walkers can
            // treat this like a composite.
            List<IProcessingCommand<TValue>> commandList = new List<IProcessingCommand<TValue>>(new IProcessingCommand<TValue>[] { ProcessingCommand });
            return commandList.GetEnumerator();
        }

        /// <summary>
        /// Gets a enumerator of nested processing commands.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (this as IEnumerable<IProcessingCommand<TValue>>).GetEnumerator();
        }

        #endregion

        #endregion
    }
}
