/*
 * Carries the interface type and method name whose instance could not be built, with a message
 * joining the type's full name and the method: an interface Ns.IFoo and method Get give "Could not
 * create instance for Ns.IFoo.Get".
 */
using System;
using System.Runtime.Serialization;

namespace Dalvovia.RalreRa.API.Factories.Exceptions
{
    [Serializable]
    public class FactoryException : Exception
    {
        public Type InterfaceType { get; }
        public string MethodName { get; }

        public FactoryException(Type interfaceType, string methodName) : this(interfaceType, methodName, null)
        {
        }

        public FactoryException(Type interfaceType, string methodName, Exception inner) : base($"Could not create instance for {interfaceType.FullName}.{methodName}", inner)
        {
            InterfaceType = interfaceType;
            MethodName = methodName;
        }

        protected FactoryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
