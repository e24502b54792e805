// Part of the stand-in for the db4o object database (see Db4o.cs): queries and evaluations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.db4o.query
{
    /// <summary>Decides for each candidate whether it is kept, by calling include(true).</summary>
    public interface Evaluation : j4o.io.Serializable
    {
        void evaluate(Candidate candidate);
    }

    public class Candidate
    {
        private readonly object obj;
        internal bool Included;

        internal Candidate(object obj) { this.obj = obj; }

        public object getObject() { return obj; }

        public void include(bool flag) { Included = flag; }
    }

    /// <summary>
    /// A query node. The root stands for the candidate objects; a node made by descend stands for
    /// the value of a field of its parent's value. All constraints on all nodes are ANDed.
    /// </summary>
    public class Query
    {
        private readonly ObjectContainer container;
        private readonly Query root;
        private readonly Query parent;
        private readonly string field;
        private readonly List<Constraint> constraints = new List<Constraint>();
        private readonly List<KeyValuePair<Query, bool>> orderings = new List<KeyValuePair<Query, bool>>();

        internal Query(ObjectContainer container)
        {
            this.container = container;
            root = this;
        }

        private Query(Query parent, string field)
        {
            root = parent.root;
            this.parent = parent;
            this.field = field;
        }

        /// <summary>A Type keeps objects of that type, an Evaluation decides itself, any other value must be equal.</summary>
        public Constraint constrain(object value)
        {
            Constraint constraint = new Constraint(this, value);
            root.constraints.Add(constraint);
            return constraint;
        }

        /// <summary>A node for the instance field of that name, public or not, in the type or a base type.</summary>
        public Query descend(string fieldName)
        {
            return new Query(this, fieldName);
        }

        public void orderAscending()
        {
            root.orderings.Add(new KeyValuePair<Query, bool>(this, false));
        }

        public void orderDescending()
        {
            root.orderings.Add(new KeyValuePair<Query, bool>(this, true));
        }

        public ObjectSet execute()
        {
            // Type constraints first, so evaluations only see objects of the expected type.
            List<Constraint> ordered = root.constraints.OrderBy(c => c.Rank).ToList();
            IEnumerable<object> results = root.container.Select(o => ordered.All(c => c.Matches(o)));

            // OrderBy and ThenBy are stable; System.Collections.Comparer puts nulls first.
            IComparer<object> comparer = Comparer<object>.Create((a, b) => Comparer.Default.Compare(a, b));
            IOrderedEnumerable<object> sorted = null;
            foreach (KeyValuePair<Query, bool> order in root.orderings)
            {
                Query node = order.Key;
                if (sorted == null)
                    sorted = order.Value ? results.OrderByDescending(node.ValueOf, comparer) : results.OrderBy(node.ValueOf, comparer);
                else
                    sorted = order.Value ? sorted.ThenByDescending(node.ValueOf, comparer) : sorted.ThenBy(node.ValueOf, comparer);
            }
            return new ObjectSet((sorted ?? results).ToList());
        }

        /// <summary>The value this node stands for, for one candidate; null if a null lies along the path.</summary>
        internal object ValueOf(object candidate)
        {
            if (parent == null)
                return candidate;
            object owner = parent.ValueOf(candidate);
            if (owner == null)
                return null;
            FieldInfo f = Fields.Find(owner.GetType(), field);
            return f == null ? null : f.GetValue(owner);
        }
    }

    public class Constraint
    {
        private readonly Query node;
        private readonly object value;
        private bool smallerThan;

        internal Constraint(Query node, object value)
        {
            this.node = node;
            this.value = value;
        }

        internal int Rank { get { return value is Type ? 0 : value is Evaluation ? 2 : 1; } }

        /// <summary>The node's value must be less than the constraint value.</summary>
        public Constraint smaller()
        {
            smallerThan = true;
            return this;
        }

        /// <summary>Constraints are always ANDed, so this only gives back this constraint.</summary>
        public Constraint and(Constraint other)
        {
            return this;
        }

        internal bool Matches(object candidate)
        {
            object actual = node.ValueOf(candidate);
            if (value is Type)
                return ((Type)value).IsInstanceOfType(actual);
            if (value is Evaluation)
            {
                Candidate c = new Candidate(actual);
                ((Evaluation)value).evaluate(c);
                return c.Included;
            }
            if (smallerThan)
                return actual is IComparable && value != null && ((IComparable)actual).CompareTo(value) < 0;
            if (value is string || (value != null && value.GetType().IsValueType))
                return value.Equals(actual);
            return ReferenceEquals(actual, value);
        }
    }
}
