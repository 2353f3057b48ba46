/*
 * LINQ-style helpers over any sequence: an indexed and a plain ForEach, and MaxBy, which returns
 * the element with the largest key.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale {
  public static class IEnumerableEx {
    /// <summary>
    /// Passes each element with its zero-based position in enumeration order.
    /// </summary>
    public static void ForEachI<T>(this IEnumerable<T> source, Action<T,int> action) {
      int i = 0;
      foreach(var val in source) {
        action(val,i);
        i++;
      }
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
      foreach(var val in source) {
        action(val);
      }
    }

    public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector) {
      return MaxBy(source, selector, null);
    }

    /// <summary>
    /// A null comparer falls back to the key type's default comparer. Only a strictly greater key
    /// replaces the max, so ties keep the first: keys 3, 5, 5 pick the first 5.
    /// </summary>
    public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer) {
      comparer = comparer ?? Comparer<TKey>.Default;
      using (var it = source.GetEnumerator()) {
        if (!it.MoveNext())
          throw new InvalidOperationException("Sequence contains no elements");
        var max = it.Current;
        var maxKey = selector(max);
        while (it.MoveNext()) {
          var next = it.Current;
          var nextKey = selector(next);
          if (comparer.Compare(nextKey, maxKey) > 0) {
            max = next;
            maxKey = nextKey;
          }
        }
        return max;
      }
    }
  }
}
