/*
 * Returns a random element; the integer Range excludes Count, keeping indexes valid.
 */
using System.Collections.Generic;

namespace Battle_Royale {
  public static class IListEx {
    public static T RandomElement<T>(this IList<T> source) {
      return source[UnityEngine.Random.Range(0, source.Count)];
    }
  }
}
