// Stand-in for torneTec.Common.Foundation.BasicDataStructures and its small namespaces .Action, .Misc, .ITypeImpl,
// .CollectionInterfaces and .ReadSet (the maker's foundation library).
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures
{
    public static class EqualityComparerCreator
    {
        private static readonly IEqualityComparer<object> s_identity = new IdentityComparer();

        /// <summary>Objects are equal only when they are the same object.</summary>
        public static IEqualityComparer<object> IdentityEqualityComparer
        {
            get { return s_identity; }
        }

        private class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructures.Action
{
    /// <summary>A named command: DoOp runs DoOpFunctor, OpMakesSense asks OpMakesSenseFunctor.</summary>
    public class SimpleAction
    {
        private readonly string m_name;

        // The second argument names the menu context of the command in the maker's menu configuration (not rebuilt).
        public SimpleAction(string name, string menuContext)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public Functor<string, object> DoOpFunctor { get; set; }

        public Functor<string, bool> OpMakesSenseFunctor { get; set; }

        public object DoOp(string argument)
        {
            return DoOpFunctor == null ? null : DoOpFunctor(argument);
        }

        public bool OpMakesSense(string argument)
        {
            return OpMakesSenseFunctor == null ? DoOpFunctor != null : OpMakesSenseFunctor(argument);
        }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    /// <summary>A value shown under another text.</summary>
    public class ToStringWrapper<T>
    {
        private readonly T m_value;
        private readonly string m_text;

        public ToStringWrapper(T value, string text)
        {
            m_value = value;
            m_text = text;
        }

        public T Value
        {
            get { return m_value; }
        }

        public override string ToString()
        {
            return m_text;
        }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
    /// <summary>A value type described by a TypeConverter (text conversion and standard values for the editor).</summary>
    public class SimpleType : IType
    {
        private readonly TypeConverter m_converter;

        public SimpleType(TypeConverter converter)
        {
            m_converter = converter;
        }

        public TypeConverter Converter
        {
            get { return m_converter; }
        }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructures.CollectionInterfaces
{
    // Imported by the plug-in, nothing of it is used.
    internal static class NamespaceMarker
    {
    }
}

namespace torneTec.Common.Foundation.BasicDataStructures.ReadSet
{
    // Imported by the plug-in, nothing of it is used.
    internal static class NamespaceMarker
    {
    }
}
