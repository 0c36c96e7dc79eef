using System;
using System.Collections.Generic;
using System.Reflection;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.Tests.Components
{
    /// <summary>
    /// A stand-in for an interface: members given a handler answer through it, every other member
    /// returns the default of its type.
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        private Dictionary<string, Func<object[], object>> _handlers = new Dictionary<string, Func<object[], object>>();

        public static T Create(Dictionary<string, Func<object[], object>> handlers)
        {
            T proxy = DispatchProxy.Create<T, Fake<T>>();
            ((Fake<T>)(object)proxy)._handlers = handlers;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (_handlers.TryGetValue(targetMethod.Name, out Func<object[], object> handler))
            {
                return handler(args);
            }
            Type returnType = targetMethod.ReturnType;
            return returnType == typeof(void) || !returnType.IsValueType ? null : Activator.CreateInstance(returnType);
        }
    }

    internal static class ComponentsTestFakes
    {
        /// <summary>
        /// A project configuration that only knows card types: each card type element gets a card
        /// type of the same name.
        /// </summary>
        public static IProjectConfiguration ProjectConfiguration()
        {
            return Fake<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetCardType"] = args => args[0] is CardTypeElement element
                    ? new CardType(100 + (long)element, element.ToString())
                    : new CardType(1, args[0].ToString()),
            });
        }

        /// <summary>
        /// An optional, single valued long text field definition, as the settings fields are.
        /// </summary>
        public static IFieldDefinition SettingsFieldDefinition(string element)
        {
            return Fake<IFieldDefinition>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_Element"] = args => element,
                ["get_MaximumLongTextSegmentSize"] = args => 2000,
            });
        }

        /// <summary>
        /// A settings value as the card holds it: stored (read from the database) or new.
        /// </summary>
        public static LongStringFieldValue SettingsValue(string xml, bool stored)
        {
            return new LongStringFieldValue(SettingsFieldDefinition("FISHWRITEOBJPLUGINCFG"), xml, stored);
        }
    }
}
