/*
 * Wraps a provider DbParameter together with an EscapeCharacters flag that DatabaseParameters
 * combines across a set; ParameterName reads straight through to the wrapped parameter.
 */
using System.Data.Common;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseParameter
    {
        public DatabaseParameter(DbParameter parameter, bool escapeCharacters)
        {
            this.EscapeCharacters = escapeCharacters;
            this.Parameter = parameter;
        }

        public DatabaseParameter(DbParameter parameter)
        {
            this.EscapeCharacters = false;
            this.Parameter = parameter;
        }

        public bool EscapeCharacters { get; }

        public DbParameter Parameter { get; }

        public string ParameterName { get { return this.Parameter.ParameterName; } }
    }
}
