// Stand-in for torneTec.Common.Foundation.BasicDataStructures.Containers (the maker's foundation library): a set with
// transactions and change events, a set of at most one value and a dictionary with a default function.
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    public class Set<T> : IChangeSet<T>, IReadSet<T>
    {
        private readonly List<T> m_items = new List<T>();
        private readonly HashSet<T> m_lookup = new HashSet<T>();
        private int m_transactionDepth;
        private bool m_silent;
        private bool m_changed;

        public event VoidFunctor<IReadSet<T>, ReadSetChangedEventArgs<T>> Changed;

        public int Count
        {
            get { return m_items.Count; }
        }

        public bool IsIn(T item)
        {
            return m_lookup.Contains(item);
        }

        public bool IsNotIn(T item)
        {
            return !IsIn(item);
        }

        public virtual void Add(T item)
        {
            if (m_lookup.Add(item))
            {
                m_items.Add(item);
                OnChanged();
            }
        }

        public void Add(IEnumerable<T> items)
        {
            BeginTransaction(false);
            try
            {
                foreach (T item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                EndTransaction();
            }
        }

        public void Remove(T item)
        {
            if (m_lookup.Remove(item))
            {
                m_items.Remove(item);
                OnChanged();
            }
        }

        public void Clear()
        {
            if (m_items.Count > 0)
            {
                m_items.Clear();
                m_lookup.Clear();
                OnChanged();
            }
        }

        /// <param name="silent">true: the changes of this transaction raise no Changed event.</param>
        public void BeginTransaction(bool silent)
        {
            if (m_transactionDepth++ == 0)
            {
                m_silent = silent;
            }
        }

        public void EndTransaction()
        {
            if (m_transactionDepth == 0)
            {
                throw new InvalidOperationException("EndTransaction without BeginTransaction");
            }
            if (--m_transactionDepth == 0 && m_changed)
            {
                m_changed = false;
                if (!m_silent)
                {
                    RaiseChanged();
                }
            }
        }

        // A copy, so handlers may change the set while it is enumerated.
        public IEnumerator<T> GetEnumerator()
        {
            return new List<T>(m_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnChanged()
        {
            if (m_transactionDepth > 0)
            {
                m_changed = true;
            }
            else
            {
                RaiseChanged();
            }
        }

        private void RaiseChanged()
        {
            VoidFunctor<IReadSet<T>, ReadSetChangedEventArgs<T>> changed = Changed;
            if (changed != null)
            {
                changed(this, new ReadSetChangedEventArgs<T>());
            }
        }
    }

    /// <summary>A set holding at most one value: adding a value replaces the present one.</summary>
    public class OneValueSet<T> : Set<T>
    {
        public override void Add(T item)
        {
            if (Count == 1 && IsIn(item))
            {
                return;
            }
            BeginTransaction(false);
            try
            {
                Clear();
                base.Add(item);
            }
            finally
            {
                EndTransaction();
            }
        }
    }

    /// <summary>A dictionary whose missing values are computed by the default function (kept if CacheCaculatedValue); without one they are default(TValue).</summary>
    public class ExtendedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> m_values = new Dictionary<TKey, TValue>();
        private Functor<TKey, TValue> m_defaultFunction;

        public bool CacheCaculatedValue { get; set; }

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                if (key != null && m_values.TryGetValue(key, out value))
                {
                    return value;
                }
                if (m_defaultFunction == null)
                {
                    return default(TValue);
                }
                value = m_defaultFunction(key);
                if (CacheCaculatedValue && key != null)
                {
                    m_values[key] = value;
                }
                return value;
            }
            set
            {
                m_values[key] = value;
            }
        }

        public void SetDefaultFunction(Functor<TKey, TValue> defaultFunction)
        {
            m_defaultFunction = defaultFunction;
        }

        public TValue Apply(TKey key)
        {
            return this[key];
        }

        public bool ContainsKey(TKey key)
        {
            return m_values.ContainsKey(key);
        }

        public bool Remove(TKey key)
        {
            return m_values.Remove(key);
        }

        public void Clear()
        {
            m_values.Clear();
        }
    }
}
