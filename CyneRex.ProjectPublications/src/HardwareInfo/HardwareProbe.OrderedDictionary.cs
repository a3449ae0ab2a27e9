/*
 * Keeps key/value pairs in insertion order by pairing a Hashtable (keyIndex), which gives key
 * lookup and membership, with an ArrayList of DictionaryEntry values (entries), which gives
 * position and order. Every change to OrderedDictionary updates both containers, so they must hold
 * the same keys. Count, Keys, Values, copying and enumeration all read the list.
 * ArrayListEntryEnumerator walks that same live list by position. BufferedLineWriter builds lines
 * from a looked-up string, its separator, buffer and suffix, and then writes them to its
 * TextWriter.
 */
#nullable disable
namespace HardwareInfo
{
  using System;
  using System.Collections;
  using System.Text;
  using System.IO;

  using System.Runtime.CompilerServices;

  internal sealed partial class HardwareProbe
  {
    internal sealed partial class ArrayListEntryEnumerator : IDictionaryEnumerator, IEnumerator
    {
      /// <summary>
      /// Position of the enumerator in entries. Current, GetEntry, Entry and Key all throw
      /// InvalidOperationException unless it lies in [0, entries.Count).
      /// </summary>
      private int currentIndex;

      /// <summary>
      /// The list shared with the OrderedDictionary that created the enumerator, not a copy.
      /// Changes to the dictionary show through while enumerating.
      /// </summary>
      private ArrayList entries;

      object IEnumerator.Current
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
          // Does the same bounds check as GetEntry, but the count comes from GSPHLSAfubm29wuwHEv
          // instead of entries.Count. For two entries, index -1 or 2 throws and 0 or 1 returns
          // that entry boxed.
          if (this.currentIndex < 0 || this.currentIndex >= ArrayListEntryEnumerator.GSPHLSAfubm29wuwHEv((object) this.entries))
            throw new InvalidOperationException();
          return ArrayListEntryEnumerator.GetEntryAt((object) this.entries, this.currentIndex);
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public DictionaryEntry GetEntry()
      {
        if (this.currentIndex < 0 || this.currentIndex >= this.entries.Count)
          throw new InvalidOperationException();
        // Each list element is stored as a DictionaryEntry by OrderedDictionary, so the unboxing
        // cast holds for lists that came from it.
        return (DictionaryEntry) ArrayListEntryEnumerator.GetEntryAt((object) this.entries, this.currentIndex);
      }

      public DictionaryEntry Entry
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => this.GetEntry();
      }

      public object Key
      {
        // The bounds check in GetEntry runs first, so an out-of-range position throws instead of
        // returning a key.
        [MethodImpl(MethodImplOptions.NoInlining)] get => this.Entry.Key;
      }
    }

    internal partial class BufferedLineWriter : IDisposable
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      private string FormatEntry(string e)
      {
        // A null entry yields an empty string rather than the separator-wrapped form.
        if (e == null)
          return "";
        // Joins four parts in order: the string at table slot 320, lineSeparator, the same
        // slot-320 string again, then e.
        return (string) BufferedLineWriter.ConcatArray((object) new object[4]
        {
          BufferedLineWriter.LookupString(320),
          (object) this.lineSeparator,
          BufferedLineWriter.LookupString(320),
          (object) e
        });
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void WriteBufferedLine(string e)
      {
        // Writes the current buffer contents followed by e, without clearing the buffer, so the
        // same prefix goes out with each call.
        BufferedLineWriter.WriteToWriter((object) this.writer, BufferedLineWriter.ConcatTwo((object) this.buffer.ToString(), (object) e));
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void WriteWithSuffix(string e)
      {
        // The suffix is appended before the buffer prefix is added, giving buffer + e + suffix.
        this.WriteBufferedLine((string) BufferedLineWriter.ConcatTwo((object) e, (object) this.suffix));
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private string RemoveMarkers(string e)
      {
        // Deletes each occurrence of the string at table slot 3410 from e by replacing it with an
        // empty string.
        return (string) BufferedLineWriter.ReplaceText((object) e, BufferedLineWriter.LookupString(3410), (object) "");
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      static BufferedLineWriter() => BufferedLineWriter.InitializeStrings();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object LookupString(int e) => (object) Resources2.StringTable.sud7a2Kss(e);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetBuilderLength(object e) => ((StringBuilder) e).Length;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object RemoveFromBuilder(object e, int o, int @as) => (object) ((StringBuilder) e).Remove(o, @as);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object AppendCharToBuilder(object e, char o) => (object) ((StringBuilder) e).Append(o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool AlwaysTrue() => true;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool AlwaysFalse() => false;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void TriggerStaticInit() => Startup.StartupLoader.NoOperation();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetBaseStream(object e) => (object) ((StreamWriter) e).BaseStream;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void FlushWriter(object e) => ((TextWriter) e).Flush();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatFour(
        object e,
        object o,
        object @as,
        object by)
      {
        // Each argument is cast to string, so a non-string argument throws InvalidCastException.
        // Null strings are joined as empty.
        return (object) string.Concat((string) e, (string) o, (string) @as, (string) by);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatArray(object e) => (object) string.Concat((object[]) e);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DisposeWriter(object e, bool o) => ((BufferedLineWriter) e).Dispose(o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseWriter(object e) => ((TextWriter) e).Close();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseStream(object e) => ((Stream) e).Close();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void FinalizeObject(object e)
      {
      }

      /// <summary>
      /// Unlike ConcatTwo and ConcatFour, this takes plain objects and joins their ToString
      /// results, so any type is accepted.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatThree(object e, object o, object @as) => (object) string.Concat(e, o, @as);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatTwo(object e, object o) => (object) string.Concat((string) e, (string) o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void WriteToWriter(object e, object o) => ((TextWriter) e).Write((string) o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ReplaceText(object e, object o, object @as) => (object) ((string) e).Replace((string) o, (string) @as);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void InitializeStrings() => AppBootstrap.Initializer.kLjw4iIsCLsZtxc4lksN0j();
    }

    internal sealed class OrderedDictionary : IDictionary, ICollection, IEnumerable
    {
      /// <summary>
      /// Maps each key to its value. Its Add rejects duplicate keys, which is what keeps entries
      /// free of duplicates.
      /// </summary>
      private Hashtable keyIndex;

      /// <summary>
      /// Holds one DictionaryEntry per key in insertion or insert-position order. It is the source
      /// for Count and for positions.
      /// </summary>
      private ArrayList entries;

      public int Count
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => HardwareProbe.OrderedDictionary.GetEntryCount((object) this.entries);
      }

      public bool IsFixedSize
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => false;
      }

      public bool IsReadOnly
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => false;
      }

      public bool IsSynchronized
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => false;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public object GetValueAt(int e) => ((DictionaryEntry) HardwareProbe.OrderedDictionary.GetEntryAt((object) this.entries, e)).Value;

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetEntryAt(int e, object o)
      {
        // Only existing positions can be overwritten. For two entries, an index of 2 or -1 throws.
        if (e < 0 || e >= this.Count)
          throw new ArgumentOutOfRangeException((string) HardwareProbe.OrderedDictionary.LookupString(3416));
        // The key is taken from the list so that the position and the key stay paired. With
        // [(a,1),(b,2)], SetEntryAt(1, 9) gives [(a,1),(b,9)] and sets b to 9 in keyIndex.
        object key = ((DictionaryEntry) HardwareProbe.OrderedDictionary.GetEntryAt((object) this.entries, e)).Key;
        HardwareProbe.OrderedDictionary.SetListEntry((object) this.entries, e, (object) new DictionaryEntry(key, o));
        HardwareProbe.OrderedDictionary.SetHashtableEntry((object) this.keyIndex, key, o);
      }

      public object this[object e]
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => HardwareProbe.OrderedDictionary.GetHashtableValue((object) this.keyIndex, e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          // An unseen key is appended at the end through Add. A known key keeps its position and
          // has its value replaced in both containers.
          if (!HardwareProbe.OrderedDictionary.HashtableContains((object) this.keyIndex, e))
          {
            this.Add(e, value);
            return;
          }
          HardwareProbe.OrderedDictionary.SetHashtableEntry((object) this.keyIndex, e, value);
          // IndexOfKey is a linear scan, so an update by key costs time in proportion to Count.
          HardwareProbe.OrderedDictionary.SetListEntry((object) this.entries,
            this.IndexOfKey(e), (object) new DictionaryEntry(e, value));
        }
      }

      public ICollection Keys
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
          // Builds a new snapshot list in entry order. Later changes to the dictionary do not
          // affect the returned collection.
          ArrayList arrayList = new ArrayList();
          for (int index = 0; index < this.entries.Count; ++index)
            arrayList.Add(((DictionaryEntry) HardwareProbe.OrderedDictionary.GetEntryAt((object) this.entries, index)).Key);
          return (ICollection) arrayList;
        }
      }

      public ICollection Values
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
          // The values snapshot is in the same order as Keys, so index i of each refers to the
          // same entry.
          ArrayList arrayList = new ArrayList();
          for (int index = 0; index < this.entries.Count; ++index)
            HardwareProbe.OrderedDictionary.AddToList((object) arrayList,
              ((DictionaryEntry) HardwareProbe.OrderedDictionary.GetEntryAt((object) this.entries, index)).Value);
          return (ICollection) arrayList;
        }
      }

      public object SyncRoot
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => (object) this;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Add(object e, object o)
      {
        // The hashtable is updated first. A duplicate key throws ArgumentException there, before
        // the list changes, so the two containers stay in step.
        HardwareProbe.OrderedDictionary.AddToHashtable((object) this.keyIndex, e, o);
        this.entries.Add((object) new DictionaryEntry(e, o));
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Clear()
      {
        HardwareProbe.OrderedDictionary.ClearHashtable((object) this.keyIndex);
        HardwareProbe.OrderedDictionary.ClearList((object) this.entries);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool Contains(object e) => HardwareProbe.OrderedDictionary.HashtableContains((object) this.keyIndex, e);

      /// <summary>
      /// Copies DictionaryEntry elements in list order. Both CopyTo overloads copy the same
      /// elements.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopyTo(System.Array e, int o) => this.entries.CopyTo(e, o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopyTo2(DictionaryEntry[] e, int o) => this.entries.CopyTo((System.Array) e, o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void InsertAt(int e, object o, object @as)
      {
        // A position equal to Count is allowed and appends. With three entries, InsertAt(3, k, v)
        // adds at the end and InsertAt(4, k, v) throws.
        if (e > this.Count)
          throw new ArgumentOutOfRangeException((string) HardwareProbe.OrderedDictionary.LookupString(3416));
        // Adding to the hashtable before inserting into the list means a duplicate key throws
        // without changing the list.
        this.keyIndex.Add(o, @as);
        HardwareProbe.OrderedDictionary.InsertIntoList((object) this.entries, e,
          (object) new DictionaryEntry(o, @as));
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Remove(object e)
      {
        // Removing a key that is not present does nothing and raises no error.
        if (!HardwareProbe.OrderedDictionary.HashtableContains((object) this.keyIndex, e))
          return;
        HardwareProbe.OrderedDictionary.RemoveFromHashtable((object) this.keyIndex, e);
        // IndexOfKey scans the list, so it still finds the entry after the hashtable removal
        // above.
        this.entries.RemoveAt(this.IndexOfKey(e));
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void RemoveAt(int e)
      {
        if (e >= this.Count)
          throw new ArgumentOutOfRangeException((string) HardwareProbe.OrderedDictionary.LookupString(3416));
        // The key is read from the list before that entry is removed. Both containers then drop
        // the same pair.
        this.keyIndex.Remove(((DictionaryEntry) HardwareProbe.OrderedDictionary.GetEntryAt((object) this.entries, e)).Key);
        this.entries.RemoveAt(e);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public IEnumerator GetEnumerator() => (IEnumerator) new HardwareProbe.ArrayListEntryEnumerator(this.entries);

      [MethodImpl(MethodImplOptions.NoInlining)]
      IDictionaryEnumerator IDictionary.GetEnumerator() =>
        (IDictionaryEnumerator) new HardwareProbe.ArrayListEntryEnumerator(this.entries);

      [MethodImpl(MethodImplOptions.NoInlining)]
      IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) new HardwareProbe.ArrayListEntryEnumerator(this.entries);

      [MethodImpl(MethodImplOptions.NoInlining)]
      private int IndexOfKey(object e)
      {
        // Compares keys with Equals in list order and returns the first match, or -1 if no key
        // matches. This is O(Count), unlike lookups by key, which use the hashtable.
        for (int index = 0; index < HardwareProbe.OrderedDictionary.GetEntryCount((object) this.entries); ++index)
        {
          DictionaryEntry dictionaryEntry =
            (DictionaryEntry) HardwareProbe.OrderedDictionary.GetEntryAt((object) this.entries, index);
          if (dictionaryEntry.Key.Equals(e))
            return index;
        }
        return -1;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public OrderedDictionary()
      {
        this.keyIndex = new Hashtable();
        this.entries = new ArrayList();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      static OrderedDictionary() => AppBootstrap.Initializer.kLjw4iIsCLsZtxc4lksN0j();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetEntryCount(object e) => ((ArrayList) e).Count;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetEntryAt(object e, int o) => ((ArrayList) e)[o];

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void SetListEntry(object e, int o, object @as) => ((ArrayList) e)[o] = @as;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void SetHashtableEntry(object e, object o, object @as) => ((Hashtable) e)[o] = @as;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetHashtableValue(object e, object o) => ((Hashtable) e)[o];

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool HashtableContains(object e, object o) => ((Hashtable) e).Contains(o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int AddToList(object e, object o) => ((ArrayList) e).Add(o);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void AddToHashtable(
        object e,
        object o,
        object @as)
      {
        ((Hashtable) e).Add(o, @as);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void ClearHashtable(object e) => ((Hashtable) e).Clear();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void ClearList(object e) => ((ArrayList) e).Clear();

      /// <summary>
      /// Returns the Resources2.StringTable.sud7a2Kss result for slot e. Callers cast it to string
      /// for exception messages.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object LookupString(int e) => (object) Resources2.StringTable.sud7a2Kss(e);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void InsertIntoList(
        object e,
        int o,
        object @as)
      {
        ((ArrayList) e).Insert(o, @as);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void RemoveFromHashtable(object e, object o) => ((Hashtable) e).Remove(o);
    }
  }
}
