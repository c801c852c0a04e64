/*
 * Owns a dictionary of CommentCacheItem lists keyed by integer, created empty and exposed directly
 * so callers modify it in place.
 */
using System.Collections.Generic;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant {
  public class UndoManager {
    private readonly Dictionary<int, List<CommentCacheItem>> cache;

    public UndoManager() {
      cache = new Dictionary<int, List<CommentCacheItem>>();
    }

    public Dictionary<int, List<CommentCacheItem>> Cache {
      get { return cache; }
    }
  }
}
