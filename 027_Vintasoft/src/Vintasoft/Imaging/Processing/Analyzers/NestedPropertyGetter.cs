namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Property getter that gets a value of the target and then a value of that value.
    /// </summary>
    internal class NestedPropertyGetter<TTarget, TValue, TNestedValue> : PropertyGetter<TTarget, TNestedValue>
    {

        Analyzer<TTarget, TValue> _getter;

        Analyzer<TValue, TNestedValue> _nestedGetter;

        internal NestedPropertyGetter(Analyzer<TTarget, TValue> getter, Analyzer<TValue, TNestedValue> nestedGetter)
            : base(nestedGetter.Name)
        {
            _getter = getter;
            _nestedGetter = nestedGetter;
        }

        public override bool CanApplyTo(TTarget target)
        {
            return _getter.CanApplyTo(target);
        }

        public override bool TryGetPropertyValue(TTarget target, out TNestedValue value)
        {
            // The nested value exists only when both getters give a value.
            TValue outerValue;
            if (_getter.TryAnalyze(target, out outerValue))
                return _nestedGetter.TryAnalyze(outerValue, out value);
            value = default(TNestedValue);
            return false;
        }

    }
}
