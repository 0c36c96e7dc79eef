/*
 * Builds service objects for interfaces derived from IBaseAPI20: SetServiceImplementors first
 * stores a registry in one static field shared by all callers, then Create or CreateWithAC looks
 * up the type registered for the requested interface and method name and instantiates it. The two
 * create methods differ only in which interface family their constraint admits. A later
 * SetServiceImplementors call replaces the registry.
 */
using System;
using Dalvovia.RalreRa.API.Factories.Exceptions;
using Dalvovia.RalreRa.API.Factories.Helpers;
using Dalvovia.RalreRa.API.Factories.Lists;
using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Factories.API20
{
    public static class Factory20
    {
        private static ImplementorsAPI20List _implementors;
        private static ImplementorsAPI20List Implementors
        {
            get
            {
                GuardImplementors();
                return _implementors;
            }
        }

        /// <summary>
        /// Runs on every registry read, so creating before SetServiceImplementors throws here; the
        /// create methods wrap that in a FactoryException.
        /// </summary>
        private static void GuardImplementors()
        {
            if (_implementors == null)
            {
                throw new ArgumentException("Interface Implementors Not Defined");
            }
        }

        public static void SetServiceImplementors(ImplementorsAPI20List implementors)
        {
            _implementors = implementors;
        }

        public static T Create<T>(string method) where T : IBaseAPI20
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

        public static T CreateWithAC<T>(string method) where T : IBaseAPI20WithAC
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
        /// A key missing from the registry makes the Dictionary indexer throw KeyNotFoundException,
        /// which callers receive wrapped.
        /// </summary>
        private static Type GetImplementor<T>(string method)
        {
            FactoryKey key = new FactoryKey(typeof(T), method);
            return Implementors[key];
        }
    }
}
