// Stand-in for torneTec.Common.Foundation.BasicDataStructures.Forest (the maker's foundation library): a forest of
// given top nodes, the forest of an object's properties and a forest that folds equal nodes into one.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    /// <summary>A forest whose top nodes are set from outside; its nodes have no children unless a subclass gives them.</summary>
    public class StoreTopNodesEnumerableForestBase<T> : ILevelledForest<T>
    {
        private IEnumerable<T> m_topNodes = new List<T>();

        public event VoidFunctor<IForest<T>> Changed;

        public IEnumerable<T> TopNodes
        {
            get { return m_topNodes; }
        }

        public void SetTopNodes(IEnumerable<T> topNodes)
        {
            m_topNodes = topNodes ?? new List<T>();
            RaiseChanged();
        }

        public virtual IEnumerable<T> Children(T node)
        {
            return new List<T>();
        }

        public bool IsLeaf(T node)
        {
            return !Children(node).Any();
        }

        protected void RaiseChanged()
        {
            VoidFunctor<IForest<T>> changed = Changed;
            if (changed != null)
            {
                changed(this);
            }
        }
    }

    /// <summary>The children of an object are Pair(object, PropertyInfo) for each of its browsable public properties; a pair has no children.</summary>
    public class ObjectPropertiesForest<T> : IForest<T>
    {
        public event VoidFunctor<IForest<T>> Changed;

        public IEnumerable<T> TopNodes
        {
            get { return new List<T>(); }
        }

        public IEnumerable<T> Children(T node)
        {
            List<T> children = new List<T>();
            if (node == null || node is Pair<object, PropertyInfo>)
            {
                return children;
            }
            foreach (PropertyInfo info in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                BrowsableAttribute browsable = (BrowsableAttribute)info.GetCustomAttribute(typeof(BrowsableAttribute), true);
                if (info.CanRead && info.GetIndexParameters().Length == 0 && (browsable == null || browsable.Browsable))
                {
                    children.Add((T)(object)new Pair<object, PropertyInfo>(node, info));
                }
            }
            return children;
        }

        public bool IsLeaf(T node)
        {
            return !Children(node).Any();
        }
    }

    /// <summary>
    /// The nodes of the inner forest that are equal by the comparer become one node: by default the List of them
    /// (or what the fold functor makes of it; the unfold functor gives the inner nodes back).
    /// </summary>
    public class FoldForest<T1, T2> : IForest<T2>
    {
        private readonly IForest<T1> m_forest;
        private readonly IEqualityComparer<T1> m_comparer;
        private readonly Functor<IEnumerable<T1>, T2> m_fold;
        private readonly Functor<T2, IEnumerable<T1>> m_unfold;

        public FoldForest(IForest<T1> forest, IEqualityComparer<T1> comparer, Functor<IEnumerable<T1>, T2> fold, Functor<T2, IEnumerable<T1>> unfold)
        {
            m_forest = forest;
            m_comparer = comparer ?? EqualityComparer<T1>.Default;
            m_fold = fold;
            m_unfold = unfold;
            m_forest.Changed += f => RaiseChanged();
        }

        public event VoidFunctor<IForest<T2>> Changed;

        public IEnumerable<T2> TopNodes
        {
            get { return Group(m_forest.TopNodes); }
        }

        public IEnumerable<T2> Children(T2 node)
        {
            return Group(Unfold(node).SelectMany(n => m_forest.Children(n)));
        }

        public bool IsLeaf(T2 node)
        {
            return Unfold(node).All(n => m_forest.IsLeaf(n));
        }

        private List<T2> Group(IEnumerable<T1> nodes)
        {
            List<List<T1>> groups = new List<List<T1>>();
            foreach (T1 node in nodes)
            {
                List<T1> group = groups.Find(g => m_comparer.Equals(g[0], node));
                if (group == null)
                {
                    groups.Add(new List<T1> { node });
                }
                else
                {
                    group.Add(node);
                }
            }
            return groups.ConvertAll(g => m_fold != null ? m_fold(g) : (T2)(object)g);
        }

        private IEnumerable<T1> Unfold(T2 node)
        {
            IEnumerable<T1> nodes = m_unfold != null ? m_unfold(node) : node as IEnumerable<T1>;
            return nodes ?? new List<T1>();
        }

        private void RaiseChanged()
        {
            VoidFunctor<IForest<T2>> changed = Changed;
            if (changed != null)
            {
                changed(this);
            }
        }
    }
}
