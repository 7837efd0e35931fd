namespace Vintasoft.Imaging.Processing
{
    using System;
    using System.ComponentModel;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using Vintasoft.Imaging.Processing.Analyzers;
    using ColorConversion;

    /// <summary>
    /// Sets the property, value of which is calculated with specified <see cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget, TResult&gt;"/>.
    /// </summary>
    public abstract class PropertySetter<TTarget, TValue> : CompoundProcessingCommand<TTarget>
    {

        #region Fields

        /// <summary>
        /// The source of new property value.
        /// </summary>
        private Analyzer<TTarget, TValue> valueSource;

        /// <summary>
        /// The property value.
        /// </summary>
        private TValue propertyValue;

        /// <summary>
        /// The property name.
        /// </summary>
        private string propertyName;

        #endregion



        #region Constructors

        #region Protected

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="valueSource">The source of new property value.</param>
        /// <remarks>This constructor generates name of new instance in form "<b><paramref name="propertyName"/> = <paramref name="valueSource"/></b>".</remarks>
        protected PropertySetter(string propertyName,
            Analyzer<TTarget, TValue> valueSource)
            : base(new IProcessingCommand<TTarget>[] { valueSource })
        {
            // Passing valueSource to the base makes the analyzer a child command of the setter.
            this.propertyName = propertyName;
            this.valueSource = valueSource;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <remarks>This constructor generates name of new instance in form "<b><paramref name="propertyName"/> = <paramref name="propertyValue"/></b>".</remarks>
        protected PropertySetter(string propertyName,
            TValue propertyValue)
            : base(new IProcessingCommand<TTarget>[0])
        {
            // No child commands; the fixed value is applied on each execution and valueSource
            // stays null.
            this.propertyName = propertyName;
            this.propertyValue = propertyValue;
        }

        #endregion

        #endregion



        #region Properties

        #region Public

        /// <summary>
        /// Gets the property name.
        /// </summary>
        [Description("The property name.")]
        public string PropertyName
        {
            get
            {
                return propertyName;
            }
        }

        /// <summary>
        /// <b>True</b> if some values change target of processing; otherwise, <b>false</b>.
        /// </summary>
        /// <seealso cref="Vintasoft.Imaging.Processing.ProcessingCommand" />
        /// <seealso cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;.PropertyValue" />
        /// <seealso cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;.PropertyName" />
        public override bool CanModifyTarget
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the human readable property value.
        /// </summary>
        [Description("The human readable property value.")]
        public string PropertyValueInfo
        {
            get
            {
                // A non-null valueSource takes precedence; with a fixed value that is a null
                // reference, ToString throws here and in Name.
                if (valueSource != null)
                    return valueSource.ToString();

                return propertyValue.ToString();
            }
        }

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        /// <remarks>The name will be generated from the <see cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;"/> object
        /// and concatenated with the name of property and the value of property.</remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;.PropertyName" />
        /// <seealso cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;.PropertyValueInfo" />
        public override string Name
        {
            get
            {
                return string.Format(StringTable.ldo(), propertyName, PropertyValueInfo);
            }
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
        public override bool CanApplyTo(TTarget target)
        {
            // A fixed-value setter applies to any target; an analyzer-based one applies where its
            // analyzer does.
            return valueSource == null || valueSource.CanApplyTo(target);
        }

        /// <summary>
        /// If <paramref name="target"/> can be processed sets specified values to the target and returns processing result
        /// otherwise returns <b>null</b>.
        /// </summary>
        /// <param name="target">Target to process.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns>Object that describes the result of processing.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (CanApplyTo(target))
            {
                if (valueSource != null)
                {
                    // The analyzer result is neither disposed nor kept; a result that is not an
                    // AnalyzerResult<TValue> throws.
                    AnalyzerResult<TValue> result = (AnalyzerResult<TValue>)valueSource.Execute(target, processingState);

                    // A null analysis result or a failed set both give null, so callers see no
                    // change.
                    if (result != null && SetPropertyValue(target, result.Value))
                        return new ProcessingTargetChangedResult(this, target);
                }
                else if (SetPropertyValue(target, propertyValue))
                    return new ProcessingTargetChangedResult(this, target);
            }

            // Null means the target was not changed.
            return null;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Sets the property value.
        /// </summary>
        /// <param name="target">The target which property should be set.</param>
        /// <param name="value">The value which should be set to <paramref name="target"/>'s specified <see cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;.PropertyName"/>.</param>
        /// <returns>True if property was set; otherwise false.</returns>
        /// <seealso cref="Vintasoft.Imaging.Processing.PropertySetter&lt;TTarget, TValue&gt;.PropertyName" />
        protected abstract bool SetPropertyValue(TTarget target, TValue value);

        #endregion

        #endregion
    }
}
