/*
 * Sorts items so that unsaved ones precede saved ones, then newer before older by modification
 * time; subclasses supply the change context that decides whether an item is new.
 */
using System.Collections;
using System.Collections.Generic;

using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
  public abstract class ItemsComparer<T>: IComparer<T>
    where T: ModelBase<T>, IRowInfoItem, IStorageContextHolder, new()
  {
    #region Protected methods

    protected abstract ItemsChangeContext<T> ChangeContext { get; }

    #endregion Protected methods

    #region Public methods

    /// <summary>
    /// Items not saved yet come first, then the latest modified.
    /// </summary>
    public virtual int Compare(T x, T y)
    {
      // Arguments are swapped so true sorts first: if y is new and x is not, true.CompareTo(false)
      // gives 1 and x goes after y.
      int result = ChangeContext.IsItemNew(y).CompareTo(ChangeContext.IsItemNew(x));
      if (result == 0)
        result = y.RowInfo.Modified.CompareTo(x.RowInfo.Modified);
      return result;
    }

    #endregion Public methods
  }
}
