// Stand-in for torneTec.Common.Foundation.BasicDataStructures.Enumerable (the maker's foundation library): lazy
// enumerables (typed view, one value, mapped, joined), counting and an equality comparer for enumerables.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    public static class EnumerableExtensions
    {
        public static int Count<T>(this IEnumerable<T> source)
        {
            ICollection<T> collection = source as ICollection<T>;
            if (collection != null)
            {
                return collection.Count;
            }
            int count = 0;
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    count++;
                }
            }
            return count;
        }
    }

    public static class WrapTypelessEnumerable<T>
    {
        /// <summary>The elements of a non-generic enumerable as T (each element must be a T).</summary>
        public static IEnumerable<T> Create(IEnumerable source)
        {
            return source.Cast<T>();
        }
    }

    public class OneValueEnumerable<T> : IEnumerable<T>
    {
        private readonly T m_value;

        public OneValueEnumerable(T value)
        {
            m_value = value;
        }

        public IEnumerator<T> GetEnumerator()
        {
            yield return m_value;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The functor applied to each element of the source, computed on enumeration.</summary>
    public class FunctorApplyEnumerable<T1, T2> : IEnumerable<T2>
    {
        private readonly Functor<T1, T2> m_functor;
        private readonly IEnumerable<T1> m_source;

        public FunctorApplyEnumerable(Functor<T1, T2> functor, IEnumerable<T1> source)
        {
            m_functor = functor;
            m_source = source;
        }

        public IEnumerator<T2> GetEnumerator()
        {
            foreach (T1 item in m_source)
            {
                yield return m_functor(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The elements of several enumerables one after the other.</summary>
    public class JoinEnumerables<T> : IEnumerable<T>
    {
        private readonly IEnumerable<IEnumerable<T>> m_sources;

        public JoinEnumerables(IEnumerable<IEnumerable<T>> sources)
        {
            m_sources = sources;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (IEnumerable<T> source in m_sources)
            {
                if (source == null)
                {
                    continue;
                }
                foreach (T item in source)
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class CompareEnumerables
    {
        /// <summary>Two enumerables of TElement are equal when their elements are pairwise equal by the element comparer; other values by Equals.</summary>
        public static IEqualityComparer<TValue> GetEqualityComparer<TElement, TValue>(IEqualityComparer<TElement> elementComparer)
        {
            return new SequenceComparer<TElement, TValue>(elementComparer);
        }

        private class SequenceComparer<TElement, TValue> : IEqualityComparer<TValue>
        {
            private readonly IEqualityComparer<TElement> m_elementComparer;

            public SequenceComparer(IEqualityComparer<TElement> elementComparer)
            {
                m_elementComparer = elementComparer ?? EqualityComparer<TElement>.Default;
            }

            public bool Equals(TValue x, TValue y)
            {
                IEnumerable<TElement> ex = x as IEnumerable<TElement>;
                IEnumerable<TElement> ey = y as IEnumerable<TElement>;
                if (ex != null && ey != null)
                {
                    return ex.SequenceEqual(ey, m_elementComparer);
                }
                return object.Equals(x, y);
            }

            public int GetHashCode(TValue obj)
            {
                IEnumerable<TElement> e = obj as IEnumerable<TElement>;
                if (e == null)
                {
                    return obj == null ? 0 : obj.GetHashCode();
                }
                int hash = 17;
                foreach (TElement element in e)
                {
                    hash = hash * 31 + (element == null ? 0 : m_elementComparer.GetHashCode(element));
                }
                return hash;
            }
        }
    }
}
