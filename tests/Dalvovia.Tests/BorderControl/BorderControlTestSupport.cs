using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.Tests.BorderControl
{
    /// <summary>
    /// Makes a project configuration that knows three text fields (FTITLE, FSTATUS, FAUTHOR) the
    /// current one for the life of the scope: the XML constructors of the field sets read the field
    /// definitions from Current. An unknown field element throws KeyNotFoundException.
    /// </summary>
    public sealed class BorderControlConfigurationScope : IDisposable
    {
        private readonly CurrentConfigurationScope _scope;

        public IProjectConfiguration Configuration { get; }

        public BorderControlConfigurationScope()
        {
            var fields = new Dictionary<string, IFieldDefinition>
            {
                ["FTITLE"] = new FakeFieldDefinition(101, "FTITLE", FieldType.Text, maximumInStringValue: 1333),
                ["FSTATUS"] = new FakeFieldDefinition(102, "FSTATUS", FieldType.Text, maximumInStringValue: 1333),
                ["FAUTHOR"] = new FakeFieldDefinition(103, "FAUTHOR", FieldType.Text, maximumInStringValue: 1333),
            };
            Configuration = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetFieldDefinition"] = args => fields.TryGetValue((string)args[0], out IFieldDefinition field) ? field : throw new KeyNotFoundException("No field definition for " + args[0]),
                ["get_MaximumInStringValue"] = args => 1333,
            });
            _scope = new CurrentConfigurationScope(Configuration);
        }

        public void Dispose()
        {
            _scope.Dispose();
        }
    }
}
