/*
 * Holds three test doubles: a field definition built from constructor arguments, a scope that
 * swaps the static configuration field through reflection, and a DispatchProxy that answers
 * interface calls from a dictionary keyed by member name. ComponentsTestFakes and
 * PluginFolderFixture combine them. FakeProxy builds an IProjectConfiguration, and
 * CurrentConfigurationScope installs it as ProjectConfiguration.Current.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.Tests
{
    /// <summary>
    /// Field definition for tests: type, multi-value, mandatory and sizes as given, no configuration behind it.
    /// </summary>
    internal sealed class FakeFieldDefinition : IFieldDefinition
    {
        private readonly bool _multiValue;
        private readonly bool _mandatory;

        /// <summary>
        /// Name and Description both take the element. With the defaults, the field is single
        /// valued and optional.
        /// </summary>
        public FakeFieldDefinition(long id, string element, FieldType type, bool multiValue = false, bool mandatory = false,
            string valueTable = "number_values", int maximumInStringValue = 1400, int maximumLongTextSegmentSize = 4000, bool indexable = false)
        {
            Id = id;
            Element = element;
            Name = element;
            Description = element;
            Type = type;
            _multiValue = multiValue;
            _mandatory = mandatory;
            ValueTable = valueTable;
            MaximumInStringValue = maximumInStringValue;
            MaximumLongTextSegmentSize = maximumLongTextSegmentSize;
            Indexable = indexable;
        }

        public string Element { get; }
        public string Name { get; }
        public string Description { get; }
        public long Id { get; }
        public FieldType Type { get; }
        /// <summary>
        /// Min and Max are derived from the two flags rather than stored, so they always agree with
        /// IsMandatory and IsMultiValue.
        /// </summary>
        public int Min => _mandatory ? 1 : 0;
        public int Max => _multiValue ? 0 : 1;
        public string ValueTable { get; }
        public bool Indexable { get; }
        /// <summary>
        /// Every field reports itself as non-system, non-basic and public, with no list of values.
        /// </summary>
        public bool IsSystem() => false;
        public bool IsMultiValue() => _multiValue;
        public bool IsBasic() => false;
        public bool IsPublic() => true;
        public bool IsMandatory() => _mandatory;
        /// <summary>
        /// Does nothing, so PossibleMembers stays null.
        /// </summary>
        public void AddPossibleMember(CardType cardType) { }
        public long LovId => 0;
        public LOVDefinition LovDefinition => null;
        public FieldPossibleMembers PossibleMembers => null;
        public int MaximumInStringValue { get; }
        public int MaximumLongTextSegmentSize { get; }
    }

    /// <summary>
    /// Makes the given configuration ProjectConfiguration.Current for the life of the scope and puts
    /// back whatever was there before. The test classes run one after another (TestAssembly.cs).
    /// </summary>
    internal sealed class CurrentConfigurationScope : IDisposable
    {
        /// <summary>
        /// Looks up the private static field behind Current by name. If no field has that name,
        /// GetField returns null and the scope throws a NullReferenceException.
        /// </summary>
        private static readonly FieldInfo CurrentField =
            typeof(ProjectConfiguration).GetField("_projectConfiguration", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Field initializers run before the constructor body, so this saves the value from before
        /// this scope's SetValue.
        /// </summary>
        private readonly object _previous = CurrentField.GetValue(null);

        public CurrentConfigurationScope(IProjectConfiguration configuration)
        {
            CurrentField.SetValue(null, configuration);
        }

        public void Dispose()
        {
            // Puts back the saved value rather than null, so nested scopes unwind correctly when
            // they are disposed in reverse order.
            CurrentField.SetValue(null, _previous);
        }
    }

    /// <summary>
    /// Interface stand-in: answers the members listed in the dictionary; any other member gives the
    /// default of its type.
    /// </summary>
    public class FakeProxy<T> : DispatchProxy where T : class
    {
        /// <summary>
        /// Keyed by method name only, so overloads share one entry, and property getters appear as
        /// get_X, as in get_PluginDir.
        /// </summary>
        private Dictionary<string, Func<object[], object>> _members;

        public static T Create(Dictionary<string, Func<object[], object>> members)
        {
            // The runtime type implements T and derives from FakeProxy<T>, so the cast through
            // object reaches the instance and attaches the dictionary after creation.
            T proxy = DispatchProxy.Create<T, FakeProxy<T>>();
            ((FakeProxy<T>)(object)proxy)._members = members;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (_members.TryGetValue(targetMethod.Name, out Func<object[], object> member))
            {
                // The delegate gets the call's arguments; for example, args[0] is the element name
                // for GetFieldDefinition.
                return member(args);
            }
            Type returnType = targetMethod.ReturnType;
            // Void and reference returns give null, and value types get their default, so a bool
            // member gives false and a long gives 0.
            return returnType == typeof(void) || !returnType.IsValueType ? null : Activator.CreateInstance(returnType);
        }
    }
}
