/*
 * Builds a ReadOnlyCollection<TItem> over a list, letting the compiler infer TItem.
 */
using System.Collections.Generic;

namespace Devart.Common {
  public static class ReadOnlyCollection {
    public static ReadOnlyCollection<TItem> Create<TItem>(IList<TItem> collection) {
      return new ReadOnlyCollection<TItem>(collection);
    }
  }
}
