// Stand-in for torneTec.Common.Foundation.BasicDataStructureInterfaces (the maker's foundation library): functor
// delegates and the interfaces of read/change sets, forests and value types.
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public delegate TResult Functor<TResult>();

    public delegate TResult Functor<T1, TResult>(T1 arg1);

    public delegate TResult Functor<T1, T2, TResult>(T1 arg1, T2 arg2);

    public delegate void VoidFunctor();

    public delegate void VoidFunctor<T1>(T1 arg1);

    public delegate void VoidFunctor<T1, T2>(T1 arg1, T2 arg2);

    /// <summary>Raised by a read set after its content changed (once per transaction).</summary>
    public class ReadSetChangedEventArgs<T>
    {
    }

    public interface IReadSet<T> : IEnumerable<T>
    {
        event VoidFunctor<IReadSet<T>, ReadSetChangedEventArgs<T>> Changed;

        int Count { get; }

        bool IsIn(T item);

        bool IsNotIn(T item);
    }

    /// <summary>Changes made between BeginTransaction and EndTransaction are announced once, at the end.</summary>
    public interface IChangeSet<T>
    {
        void Add(T item);

        void Remove(T item);

        void Clear();

        void BeginTransaction(bool silent);

        void EndTransaction();
    }

    public interface IForest<T>
    {
        /// <summary>Raised when the top nodes or children changed.</summary>
        event VoidFunctor<IForest<T>> Changed;

        IEnumerable<T> TopNodes { get; }

        IEnumerable<T> Children(T node);

        bool IsLeaf(T node);
    }

    /// <summary>A forest shown level by level: a tree view hands its property functions Pair(level, node), level 0 = top nodes.</summary>
    public interface ILevelledForest<T> : IForest<T>
    {
    }

    /// <summary>The type of a property value; it decides the editor of a value (null = not editable).</summary>
    public interface IType
    {
    }
}
