// Stand-in for torneTec.Common.Foundation.FundamentalTypes (the maker's foundation library): pair, three-state bool
// and text localization.
using System.Collections.Generic;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>Two values; pairs with equal values are equal.</summary>
    public class Pair<T1, T2>
    {
        private readonly T1 m_first;
        private readonly T2 m_second;

        public Pair(T1 first, T2 second)
        {
            m_first = first;
            m_second = second;
        }

        public T1 First
        {
            get { return m_first; }
        }

        public T2 Second
        {
            get { return m_second; }
        }

        public override bool Equals(object obj)
        {
            Pair<T1, T2> other = obj as Pair<T1, T2>;
            return other != null && EqualityComparer<T1>.Default.Equals(m_first, other.m_first) && EqualityComparer<T2>.Default.Equals(m_second, other.m_second);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(m_first) * 31 + EqualityComparer<T2>.Default.GetHashCode(m_second);
        }
    }

    public class Bool3
    {
        public enum BoolValues
        {
            @false,
            @true,
            undefined
        }

        private readonly BoolValues m_value;

        public Bool3(bool value)
        {
            m_value = value ? BoolValues.@true : BoolValues.@false;
        }

        public Bool3(BoolValues value)
        {
            m_value = value;
        }

        public bool IsTrue
        {
            get { return m_value == BoolValues.@true; }
        }
    }

    public static class Localization
    {
        /// <summary>The text in the current language; the stand-in has no translation tables, so the default text (formatted with args).</summary>
        public static string LocalizeDefault(string text, string context, string category, object[] args)
        {
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
