using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    public static class IEnumerableExtension
    {
        [Obsolete("Any를 사용하여 주십시오")]
        public static bool ContainsEx<TSource>(this IEnumerable<TSource> first, TSource value, Func<TSource, TSource, bool> comparer)
        {
            return first.Contains(value, new Linq.LambdaComparer<TSource>(comparer));
        }

        /// <summary>
        /// Rollup 기능을 추가하여 Sub Total과 Total을 같이 넘길수 있다
        /// </summary>
        /// <typeparam name="TElement"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="elements"></param>
        /// <param name="primaryKeyOfElement"></param>
        /// <param name="calculateSubTotalElement"></param>
        /// <returns></returns>
        public static IEnumerable<TElement> WithRollup<TElement, TKey>(this IEnumerable<TElement> elements, Func<TElement, TKey> primaryKeyOfElement, Func<System.Linq.IGrouping<TKey, TElement>, TElement> calculateSubTotalElement)
        {
            // The result is built eagerly, so the source is enumerated once at call time. Empty
            // input yields an empty list.
            var rolledUp = new List<TElement>();

            //ILookup은 group화된 iEnumerable 같은 것이다
            //역시 getEnumerator가 abstract이다
            var elementsByKey = elements.ToLookup(primaryKeyOfElement);

            // Groups come in order of first key appearance, each followed by its subtotal. For
            // example, keys A, B, A give A1, A2, subtotal A, B1, subtotal B.
            foreach (var groupOfElementsByKey in elementsByKey)
            {
                rolledUp.AddRange(groupOfElementsByKey);
                //group화된 리스트에서 합계 계산
                rolledUp.Add(calculateSubTotalElement(groupOfElementsByKey));
            }

            return rolledUp;
        }

        public static IEnumerable<TElement> WithRollup<TElement, TKey>(this IEnumerable<TElement> elements, Func<TElement, TKey> primaryKeyOfElement, Func<System.Linq.IGrouping<TKey, TElement>, TElement> calculateSubTotalElement, TElement grandTotalElement)
        {
            var rolledUp = new List<TElement>();

            //ILookup은 group화된 iEnumerable 같은 것이다
            //역시 getEnumerator가 abstract이다
            var elementsByKey = elements.ToLookup(primaryKeyOfElement);

            foreach (var groupOfElementsByKey in elementsByKey)
            {
                rolledUp.AddRange(groupOfElementsByKey);
                //group화된 리스트에서 합계 계산
                rolledUp.Add(calculateSubTotalElement(groupOfElementsByKey));
            }

            // The grand total is the caller's element, added last as is; nothing here computes it.
            // Empty input yields only this element.
            rolledUp.Add(grandTotalElement);

            return rolledUp;
        }
    }
}
