using System;
using System.Collections.Generic;
using System.Reflection;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// A field definition of the stand-in project configuration: answers the members the border
    /// control reads (element, name, id, type, single value, not system, min/max).
    /// </summary>
    public class FieldDefinitionStandIn : DispatchProxy
    {
        public string Element { get; set; }
        public FieldType Type { get; set; }
        public long Id { get; set; }

        public static IFieldDefinition Create(string element, FieldType type, long id)
        {
            IFieldDefinition fieldDefinition = DispatchProxy.Create<IFieldDefinition, FieldDefinitionStandIn>();
            var standIn = (FieldDefinitionStandIn)(object)fieldDefinition;
            standIn.Element = element;
            standIn.Type = type;
            standIn.Id = id;
            return fieldDefinition;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            switch (targetMethod.Name)
            {
                case "get_Element":
                case "get_Name":
                    return Element;
                case "get_Description":
                case "get_ValueTable":
                    return string.Empty;
                case "get_Type":
                    return Type;
                case "get_Id":
                    return Id;
                case "get_Min":
                    return 0;
                case "get_Max":
                    return 1;
                case "IsMultiValue":
                case "IsSystem":
                case "IsMandatory":
                    return false;
                case "IsBasic":
                case "IsPublic":
                    return true;
                case "get_MaximumInStringValue":
                    return 1333;
                default:
                    throw new NotSupportedException("Field definition stand-in: " + targetMethod.Name);
            }
        }
    }

    /// <summary>
    /// A project configuration that knows a few field definitions and nothing else. Anything else
    /// that is asked of it throws NotSupportedException.
    /// </summary>
    public class BorderControlConfigurationStandIn : DispatchProxy
    {
        public Dictionary<string, IFieldDefinition> Fields { get; } = new Dictionary<string, IFieldDefinition>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == nameof(IProjectConfiguration.GetFieldDefinition) && args.Length == 1 && args[0] is string element)
            {
                if (Fields.TryGetValue(element, out IFieldDefinition fieldDefinition))
                {
                    return fieldDefinition;
                }
                throw new KeyNotFoundException("No field definition for " + element);
            }
            if (targetMethod.Name == "get_" + nameof(IProjectConfiguration.MaximumInStringValue))
            {
                return 1333;
            }
            throw new NotSupportedException("Project configuration stand-in: " + targetMethod.Name);
        }
    }

    /// <summary>
    /// Makes the stand-in configuration ProjectConfiguration.Current for the life of the scope
    /// (the XML constructors of the field sets read the field definitions from Current) and puts
    /// back whatever was there before. The test classes run one after another (TestAssembly.cs).
    /// </summary>
    public sealed class BorderControlConfigurationScope : IDisposable
    {
        private static readonly FieldInfo CurrentField =
            typeof(ProjectConfiguration).GetField("_projectConfiguration", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly object _previous;

        public IProjectConfiguration Configuration { get; }

        public BorderControlConfigurationScope()
        {
            Configuration = DispatchProxy.Create<IProjectConfiguration, BorderControlConfigurationStandIn>();
            var standIn = (BorderControlConfigurationStandIn)(object)Configuration;
            standIn.Fields.Add("FTITLE", FieldDefinitionStandIn.Create("FTITLE", FieldType.Text, 101));
            standIn.Fields.Add("FSTATUS", FieldDefinitionStandIn.Create("FSTATUS", FieldType.Text, 102));
            standIn.Fields.Add("FAUTHOR", FieldDefinitionStandIn.Create("FAUTHOR", FieldType.Text, 103));

            _previous = CurrentField.GetValue(null);
            CurrentField.SetValue(null, Configuration);
        }

        public void Dispose()
        {
            CurrentField.SetValue(null, _previous);
        }
    }
}
