/*
 * Collects DatabaseParameter objects by name, keeping a dictionary for lookup and a list for
 * insertion order, and tracks whether any added parameter has EscapeCharacters set.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseParameters
    {
        /// <summary>
        /// Uses the default string comparer, so parameter names are matched case-sensitively.
        /// </summary>
        private readonly Dictionary<string, DatabaseParameter> _parameters; // key is parameter name
        internal List<DatabaseParameter> List { get; }

        public DatabaseParameters()
        {
            this.EscapeCharacters = false;
            this._parameters = new Dictionary<string, DatabaseParameter>();
            this.List = new List<DatabaseParameter>();
        }

        public bool EscapeCharacters { get; private set; }

        public int Count { get { return this._parameters.Count; } }

        public DatabaseParameter this[string parameterName]
        {
            // Throws KeyNotFoundException for an unknown name; TryGetValue avoids that.
            get { return this._parameters[parameterName]; }
        }

        public void Add(DatabaseParameter parameter)
        {
            // A duplicate name is ignored without error, so the first parameter added under a name
            // wins.
            if (!this._parameters.ContainsKey(parameter.ParameterName))
            {
                this._parameters.Add(parameter.ParameterName, parameter);
                // Once the flag is true it never goes back to false.
                if (!this.EscapeCharacters)
                {
                    this.EscapeCharacters = parameter.EscapeCharacters;
                }
                this.List.Add(parameter);
            }
        }

        public void Append(DatabaseParameters parameters)
        {
            if (parameters.Count > 0)
            {
                // foreach works through the public GetEnumerator, which yields parameters in the
                // order they were added.
                foreach (DatabaseParameter parameter in parameters)
                {
                    this.Add(parameter);
                }
            }
        }

        public bool TryGetValue(string parameterName, out DatabaseParameter parameter)
        {
            return this._parameters.TryGetValue(parameterName, out parameter);
        }

        public IEnumerator<DatabaseParameter> GetEnumerator()
        {
            return this.List.GetEnumerator();
        }
    }
}
