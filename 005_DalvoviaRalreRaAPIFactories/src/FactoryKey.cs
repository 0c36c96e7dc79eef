/*
 * Identifies a registry entry by interface type plus method name, so one interface can map to a
 * different implementor per method.
 */
using System;

namespace Dalvovia.RalreRa.API.Factories
{
    public class FactoryKey
    {
        public Type Type { get; }
        public string Method { get; }

        internal FactoryKey(Type type, string method)
        {
            this.Type = type;
            this.Method = method;
        }

        public override bool Equals(object obj)
        {
            FactoryKey other = obj as FactoryKey;

            if (other == null)
            {
                return false;
            }

            return other.Type == this.Type && other.Method == this.Method;
        }

        /// <summary>
        /// Hashes on the type alone, so keys for one interface with different methods share a
        /// bucket and Equals separates them by ordinal string comparison.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
    }
}
