/*
 * Instantiates a type through its public parameterless constructor, given a Type or a name
 * resolved with Type.GetType, optionally casting the result to T.
 */
using System;

namespace Dalvovia.RalreRa.API.Factories.Helpers
{
    public static class ReflectionHelper
    {
        public static object CreateInstance(string type)
        {
            return CreateInstance(Type.GetType(type));
        }

        public static T CreateInstance<T>(string type)
        {
            return (T) CreateInstance(type);
        }

        public static object CreateInstance(Type type)
        {
            // A type lacking that constructor, or a name Type.GetType cannot resolve, ends in
            // NullReferenceException here.
            return type.GetConstructor(Type.EmptyTypes).Invoke(null);
        }

        public static T CreateInstance<T>(Type type)
        {
            return (T) CreateInstance(type);
        }
    }
}
