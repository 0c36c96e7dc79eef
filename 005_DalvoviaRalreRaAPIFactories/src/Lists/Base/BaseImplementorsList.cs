using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.Base;

namespace Dalvovia.RalreRa.API.Factories.Lists.Base
{
    public abstract class BaseImplementorsList<I, IWithAC> : Dictionary<FactoryKey, Type>
        where I : IBase
        where IWithAC : IBaseWithAC
    {
        public void Add<T>(string methodName, Type implementorType) where T : I
        {
            Add(new FactoryKey(typeof(T), methodName), implementorType);
        }

        public void AddWithAC<TWithAC>(string methodName, Type implementorType) where TWithAC : IWithAC
        {
            Add(new FactoryKey(typeof(TWithAC), methodName), implementorType);
        }

        /// <summary>
        /// Uses Dictionary.Add, so a key already present throws ArgumentException and leaves the
        /// entries copied before it in place.
        /// </summary>
        public void MergeWith(BaseImplementorsList<I, IWithAC> list)
        {
            foreach (FactoryKey key in list.Keys)
            {
                Add(key, list[key]);
            }
        }
    }
}
