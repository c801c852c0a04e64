/*
 * Wraps an IList and exposes it read-only. Counts, lookups, copying and enumeration pass straight
 * to the wrapped list. The indexer setter and every add, insert, remove and clear throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Collections_IEnumerator = System.Collections.IEnumerator;
using Collections_IEnumerable = System.Collections.IEnumerable;

namespace Devart.Common {
  public static class ArrayHelper {
  }

  [CLSCompliant(true)]
  public partial class ReadOnlyCollection<TItem>: ICollection<TItem>, IList<TItem>, IEnumerable<TItem>, Collections_IEnumerable {
    /// <summary>
    /// Kept by reference, so changes made later through the wrapped list show through this
    /// collection.
    /// </summary>
    private readonly IList<TItem> list;

    /// <summary>
    /// A null list is stored as is; the first member call then fails, not the constructor.
    /// </summary>
    public ReadOnlyCollection(IList<TItem> collection) { this.list = collection; }
    public Int32 Count { get {return this.list.Count;} }
    public Boolean IsReadOnly { get {return true;} }
    /// <summary>
    /// Reads pass straight to the wrapped list, which does its own index checking.
    /// </summary>
    public TItem this[Int32 index] { get {return this.list[index];} set {throw new InvalidOperationException();} }
    public Int32 IndexOf(TItem item) {return this.list.IndexOf(item);}
    public Boolean Contains(TItem item) {return this.list.Contains(item);}
    public void CopyTo(TItem[] array, Int32 arrayIndex) { this.list.CopyTo(array, arrayIndex); }
    /// <summary>
    /// Hands out the wrapped list's own enumerator, so changing that list during a loop behaves as
    /// it does for that list.
    /// </summary>
    public IEnumerator<TItem> GetEnumerator() {return this.list.GetEnumerator();}
    Collections_IEnumerator Collections_IEnumerable.GetEnumerator() {return this.list.GetEnumerator();}
    /// <summary>
    /// The mutators are explicit interface members, reachable only through an ICollection or IList
    /// reference.
    /// </summary>
    void ICollection<TItem>.Add(TItem item) {throw new InvalidOperationException();}
    void ICollection<TItem>.Clear() {throw new InvalidOperationException();}
    Boolean ICollection<TItem>.Remove(TItem item) {throw new InvalidOperationException();}
    void IList<TItem>.Insert(Int32 index, TItem item) {throw new InvalidOperationException();}
    void IList<TItem>.RemoveAt(Int32 index) {throw new InvalidOperationException();}
  }
}
