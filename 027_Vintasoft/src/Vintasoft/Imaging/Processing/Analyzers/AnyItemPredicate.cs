using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Predicate analyzer that gets a collection of the target and is true when the item predicate
    /// is true for at least one item of the collection.
    /// </summary>
    internal class AnyItemPredicate<TTarget, TCollection, TItem> : PredicateAnalyzer<TTarget>
        where TCollection : IEnumerable<TItem>
    {

        Analyzer<TTarget, TCollection> _collectionGetter;

        Analyzer<TItem, bool> _itemPredicate;

        internal AnyItemPredicate(Analyzer<TTarget, TCollection> collectionGetter, Analyzer<TItem, bool> itemPredicate)
            : base(itemPredicate.Name)
        {
            _collectionGetter = collectionGetter;
            _itemPredicate = itemPredicate;
        }

        public override bool CanApplyTo(TTarget target)
        {
            return _collectionGetter.CanApplyTo(target);
        }

        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!_collectionGetter.CanApplyTo(target))
                return null;
            AnalyzerResult<TCollection> collectionResult = (AnalyzerResult<TCollection>)_collectionGetter.Execute(target, processingState);
            if (collectionResult == null)
                return null;
            bool value = false;
            if (collectionResult.Value != null)
            {
                // Items the predicate cannot take or gives no result for are skipped; the first
                // true item ends the search.
                foreach (TItem item in collectionResult.Value)
                {
                    if (!_itemPredicate.CanApplyTo(item))
                        continue;
                    AnalyzerResult<bool> itemResult = (AnalyzerResult<bool>)_itemPredicate.Execute(item, processingState);
                    if (itemResult == null)
                        continue;
                    value = itemResult.Value;
                    itemResult.Dispose();
                    if (value)
                        break;
                }
            }
            collectionResult.Dispose();
            return new AnalyzerResult<bool>(this, target, value);
        }

        protected override bool Analyze(TTarget target)
        {
            throw new System.NotSupportedException();
        }

    }
}
