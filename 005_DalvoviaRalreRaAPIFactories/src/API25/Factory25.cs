/*
 * Builds service objects for interfaces derived from IBaseAPI25: SetServiceImplementors first
 * stores a registry in one static field shared by all callers, then Create or CreateWithAC looks
 * up the type registered for the requested interface and method name and instantiates it. The two
 * create methods differ only in which interface family their constraint admits. A later
 * SetServiceImplementors call replaces the registry.
 */
using System;
using Dalvovia.RalreRa.API.Factories.Exceptions;
using Dalvovia.RalreRa.API.Factories.Helpers;
using Dalvovia.RalreRa.API.Factories.Lists;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Factories.API25
{
    public static class Factory25
    {
        private static ImplementorsAPI25List _implementors;
        private static ImplementorsAPI25List Implementors
        {
            get
            {
                GuardImplementors();
                return _implementors;
            }
        }

        /// <summary>
        /// Checked on every registry read, so a create call made before SetServiceImplementors
        /// fails here and reaches the caller wrapped in a FactoryException.
        /// </summary>
        private static void GuardImplementors()
        {
            if (_implementors == null)
            {
                throw new ArgumentException("Interface Implementors Not Defined");
            }
        }

        public static void SetServiceImplementors(ImplementorsAPI25List implementors)
        {
            _implementors = implementors;
        }

        public static T Create<T>(string method) where T : IBaseAPI25
        {
            try
            {
                return ReflectionHelper.CreateInstance<T>(GetImplementor<T>(method));
            }
            catch (Exception e)
            {
                throw new FactoryException(typeof(T), method, e);
            }
        }

        public static T CreateWithAC<T>(string method) where T : IBaseAPI25WithAC
        {
            try
            {
                return ReflectionHelper.CreateInstance<T>(GetImplementor<T>(method));
            }
            catch (Exception e)
            {
                throw new FactoryException(typeof(T), method, e);
            }
        }

        /// <summary>
        /// An unregistered key makes the Dictionary indexer throw KeyNotFoundException, which
        /// callers receive wrapped.
        /// </summary>
        private static Type GetImplementor<T>(string method)
        {
            FactoryKey key = new FactoryKey(typeof(T), method);
            return Implementors[key];
        }
    }
}
