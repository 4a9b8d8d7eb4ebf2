// Stand-in for torneTec.Common.Foundation.BasicDataStructures.Property and .PropertyFlags (the maker's foundation
// library): properties = values computed per node (tree columns, icons, row appearance), with change events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    /// <summary>Sent with Changed; a property raised with null args changed for every node.</summary>
    public class PropertyChangedEventArgs<T1, T2>
    {
    }

    /// <summary>A value of type T2 for each node of type T1. GetIType: type of the value for an editor, null = read-only.</summary>
    public interface IProperty<T1, T2>
    {
        event VoidFunctor<IProperty<T1, T2>, PropertyChangedEventArgs<T1, T2>> Changed;

        T2 GetValue(T1 node);

        void SetValue(T1 node, T2 value);

        IType GetIType(T1 node);

        /// <summary>Further data for the viewer, e.g. "Caption" or "Width" of a column.</summary>
        void SetAdditionalInformation(string name, object value);

        object GetAdditionalInformation(string name);
    }

    public abstract class PropertyBase<T1, T2> : IProperty<T1, T2>
    {
        private readonly Dictionary<string, object> m_additionalInformation = new Dictionary<string, object>();

        public event VoidFunctor<IProperty<T1, T2>, PropertyChangedEventArgs<T1, T2>> Changed;

        public abstract T2 GetValue(T1 node);

        public abstract void SetValue(T1 node, T2 value);

        public abstract IType GetIType(T1 node);

        public void SetAdditionalInformation(string name, object value)
        {
            m_additionalInformation[name] = value;
        }

        public object GetAdditionalInformation(string name)
        {
            object value;
            return m_additionalInformation.TryGetValue(name, out value) ? value : null;
        }

        public void RaiseEvent(PropertyChangedEventArgs<T1, T2> args)
        {
            VoidFunctor<IProperty<T1, T2>, PropertyChangedEventArgs<T1, T2>> changed = Changed;
            if (changed != null)
            {
                changed(this, args);
            }
        }
    }

    /// <summary>Values from the getter function; one created with a dictionary also keeps values set per node.</summary>
    public class SimpleProperty<T1, T2> : PropertyBase<T1, T2>
    {
        private Functor<T1, T2> m_getter;
        private Dictionary<T1, T2> m_values;

        public static SimpleProperty<T1, T2> CreateWithDictionary()
        {
            SimpleProperty<T1, T2> property = new SimpleProperty<T1, T2>();
            property.m_values = new Dictionary<T1, T2>();
            return property;
        }

        public void SetGetterFunction(Functor<T1, T2> getter)
        {
            m_getter = getter;
            RaiseEvent(null);
        }

        public override T2 GetValue(T1 node)
        {
            T2 value;
            if (m_values != null && node != null && m_values.TryGetValue(node, out value))
            {
                return value;
            }
            return m_getter == null ? default(T2) : m_getter(node);
        }

        public override void SetValue(T1 node, T2 value)
        {
            if (m_values == null)
            {
                throw new InvalidOperationException("property without a dictionary keeps no values");
            }
            m_values[node] = value;
            RaiseEvent(null);
        }

        public override IType GetIType(T1 node)
        {
            return null;
        }
    }

    /// <summary>A property of folded nodes (enumerables of T1): the common value of the inner property, else default (or what foldValues makes of the values).</summary>
    public class FoldProperty<T1, T2, T3, T4> : PropertyBase<T3, T4>
    {
        private readonly IProperty<T1, T2> m_property;
        private readonly Functor<IEnumerable<T2>, T4> m_foldValues;

        public FoldProperty(IProperty<T1, T2> property, Functor<IEnumerable<T2>, T4> foldValues)
        {
            m_property = property;
            m_foldValues = foldValues;
            m_property.Changed += (p, e) => RaiseEvent(null);
        }

        public override T4 GetValue(T3 node)
        {
            List<T2> values = Members(node).Select(m => m_property.GetValue(m)).ToList();
            if (m_foldValues != null)
            {
                return m_foldValues(values);
            }
            if (values.Count > 0 && values.All(v => object.Equals(v, values[0])))
            {
                return (T4)(object)values[0];
            }
            return default(T4);
        }

        public override void SetValue(T3 node, T4 value)
        {
            foreach (T1 member in Members(node))
            {
                m_property.SetValue(member, (T2)(object)value);
            }
        }

        public override IType GetIType(T3 node)
        {
            List<IType> types = Members(node).Select(m => m_property.GetIType(m)).ToList();
            return types.Count == 0 || types.Contains(null) ? null : types[0];
        }

        private IEnumerable<T1> Members(T3 node)
        {
            return (node as IEnumerable<T1>) ?? new List<T1>();
        }
    }

    public static class ITypeServicePoint
    {
        /// <summary>The IType of a .NET type: its TypeConverter.</summary>
        public static IType TypeForType(Type type)
        {
            return new SimpleType(TypeDescriptor.GetConverter(type));
        }
    }

    public static class PropertyCreator
    {
        /// <summary>The .NET property propertyInfo of each node; editable unless read-only (type null: from the property type).</summary>
        public static IProperty<M1, M2> DotNetProperty1<M1, M2>(PropertyInfo propertyInfo, IType type)
        {
            return new DotNetPropertyImpl<M1, M2>(
                node => node != null && propertyInfo.DeclaringType.IsInstanceOfType(node) ? new Pair<object, PropertyInfo>(node, propertyInfo) : null,
                info => type);
        }

        /// <summary>For nodes Pair(object, PropertyInfo): the value of that property of that object; its IType from calculateIType, else type.</summary>
        public static IProperty<M1, M2> DotNetProperty<M1, M2>(IType type, Functor<PropertyInfo, IType> calculateIType)
        {
            return new DotNetPropertyImpl<M1, M2>(
                node => node as Pair<object, PropertyInfo>,
                info => (calculateIType == null ? null : calculateIType(info)) ?? type);
        }

        private class DotNetPropertyImpl<M1, M2> : PropertyBase<M1, M2>
        {
            private readonly Functor<M1, Pair<object, PropertyInfo>> m_target;
            private readonly Functor<PropertyInfo, IType> m_type;

            public DotNetPropertyImpl(Functor<M1, Pair<object, PropertyInfo>> target, Functor<PropertyInfo, IType> type)
            {
                m_target = target;
                m_type = type;
            }

            public override M2 GetValue(M1 node)
            {
                Pair<object, PropertyInfo> target = m_target(node);
                return target == null ? default(M2) : (M2)target.Second.GetValue(target.First, null);
            }

            public override void SetValue(M1 node, M2 value)
            {
                Pair<object, PropertyInfo> target = m_target(node);
                if (target == null)
                {
                    throw new ArgumentException("node without this property", "node");
                }
                target.Second.SetValue(target.First, value, null);
                RaiseEvent(null);
            }

            public override IType GetIType(M1 node)
            {
                Pair<object, PropertyInfo> target = m_target(node);
                if (target == null)
                {
                    return null;
                }
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(target.First)[target.Second.Name];
                if (descriptor == null || descriptor.IsReadOnly)
                {
                    return null;
                }
                return m_type(target.Second) ?? ITypeServicePoint.TypeForType(target.Second.PropertyType);
            }
        }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructures.Property.PropertyFlags
{
    /// <summary>The look of a tree row, handed to the row appearance functor.</summary>
    public interface IAppearance
    {
        Font Font { get; set; }
    }
}
