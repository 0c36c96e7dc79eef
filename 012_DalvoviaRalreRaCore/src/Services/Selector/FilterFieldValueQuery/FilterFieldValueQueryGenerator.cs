/*
 * Turns one filter field value into a query clause that selects card ids, so it can be combined
 * into a larger search query. The public Generate converts the sequence number to three digits,
 * then picks a private overload by the value's exact runtime class name. Each overload passes the
 * value to a database-specific data object, which is chosen once when the generator is built. For
 * card, LOV, number and string values, NotEqual and NotIn are turned around: a positive clause is
 * built with Equal or In, then handed to GenerateNotExists together with the original value. Any
 * other class name throws.
 */
using System;
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Common.Exceptions;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery
{
    /// <summary>
    ///     Generator to convert <see cref="FilterFieldValue" /> into an executable
    ///     <see cref="FilterFieldValueQueryClause" /> which is enhanced build on top of the <see cref="FilterQueryClause" />.
    /// </summary>
    /// <remarks>
    ///     The <see cref="FilterFieldValueQueryClause" /> is an executable and has no claim yet on the CardIdColumn. This means
    ///     the <see cref="FilterFieldValueQueryClause" /> can be consolidated into
    ///     <see cref="FilterUsageQueryClause" /> or another <see cref="FilterFieldValueQueryClause" />.
    /// </remarks>
    internal class FilterFieldValueQueryGenerator
    {
        protected static ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();
        private readonly FilterFieldValueQueryGeneratorData _filterFieldValueQueryGeneratorData;

        /// <summary>
        ///     Constructor using <see cref="ProjectConfiguration.Current" /> when no project configuration is passed.
        /// </summary>
        /// <param name="projectConfiguration"></param>
        public FilterFieldValueQueryGenerator(IProjectConfiguration projectConfiguration = null)
        {
            // A null argument falls back to ProjectConfiguration.Current. The Oracle or SQL Server
            // data object is created from this configuration and stays fixed for the lifetime of
            // this generator.
            projectConfiguration = projectConfiguration ?? ProjectConfiguration.Current;            
            _filterFieldValueQueryGeneratorData = FilterFieldValueQueryGeneratorData.Create(projectConfiguration);
        }

        /// <summary>
        ///     Generate a <see cref="FilterFieldValueQueryClause" />to be used in a complete search query.
        /// </summary>
        /// <param name="filterFieldValue"></param>
        /// <returns><see cref="FilterFieldValueQueryClause" /></returns>
        public FilterFieldValueQueryClause Generate(FilterFieldValue filterFieldValue)
        {
            // Sequence number 1 becomes "001" in GenerateFilterFieldSequenceNumber.
            return Generate(filterFieldValue, 1);
        }

        /// <summary>
        ///     Generate a <see cref="FilterFieldValueQueryClause" />to be used in a complete search query.
        /// </summary>
        /// <param name="filterFieldValue"></param>
        /// <param name="filterFieldValueSequenceNumber"></param>
        /// <returns></returns>
        public FilterFieldValueQueryClause Generate(FilterFieldValue filterFieldValue, int filterFieldValueSequenceNumber)
        {
            // The padded sequence is computed once and passed unchanged to the overload, and from
            // there to both Generate and GenerateNotExists.
            string filterFieldValueSequence = GenerateFilterFieldSequenceNumber(filterFieldValueSequenceNumber);
            // The match is on the exact runtime class name, lowercased with the invariant culture.
            // A subclass with its own name is therefore not matched by its base type's case and
            // reaches the throw below. Because the cases compare whole strings, "longstring…" and
            // "string…" cannot catch each other's values.
            switch (filterFieldValue.GetType().Name.ToLower(CultureInfo.InvariantCulture))
            {
                case "cardfilterfieldvalue":
                    return Generate((CardFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "cardlikefilterfieldvalue":
                    return Generate((CardLikeFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "lovfilterfieldvalue":
                    return Generate((LOVFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "lovlikefilterfieldvalue":
                    return Generate((LOVLikeFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "datefilterfieldvalue":
                    return Generate((DateFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "numberfilterfieldvalue":
                    return Generate((NumberFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "longstringfilterfieldvalue":
                    return Generate((LongStringFilterFieldValue)filterFieldValue, filterFieldValueSequence);
                case "stringfilterfieldvalue":
                    return Generate((StringFilterFieldValue)filterFieldValue, filterFieldValueSequence);
            }
            // This is the library NotImplementedException aliased in the usings, not
            // System.NotImplementedException.
            throw new NotImplementedException("Unknown FilterFieldValue type");
        }

        #region Private Generate Methods
        /// <summary>
        /// The number is prefixed with "00" and only the last three characters are kept. For
        /// example, 7 gives "007" and 42 gives "0042", which becomes "042". 1234 gives "001234",
        /// which becomes "234", the same string that 234 produces.
        /// </summary>
        private string GenerateFilterFieldSequenceNumber(int filterFieldSequenceNumber)
        {
            string paddedSequence = "00" + filterFieldSequenceNumber.ToString();
            return paddedSequence.Substring(paddedSequence.Length - 3, 3);
        }
        private FilterFieldValueQueryClause Generate(CardFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // Only the two negative operators take this path. Every other operator is handed to
            // the data object unchanged.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEqual || filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
            {
                FilterFieldValueOperator newOperator;
                if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
                    newOperator = FilterFieldValueOperator.In;
                else
                    newOperator = FilterFieldValueOperator.Equal;
                // A copy of the value is made with the positive operator. The original value,
                // still holding NotEqual or NotIn, goes to GenerateNotExists. The positive clause
                // has to exist first because GenerateNotExists takes it as input.
                var filterFieldValueQueryClause = _filterFieldValueQueryGeneratorData.Generate(
                    new CardFilterFieldValue(filterFieldValue, newOperator), filterFieldValueSequenceNumber);
                return _filterFieldValueQueryGeneratorData.GenerateNotExists(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else
            {
                return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
            }
        }
        /// <summary>
        /// Card-like values get no operator rewriting here, whatever operator they carry.
        /// </summary>
        private FilterFieldValueQueryClause Generate(CardLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
        }
        private FilterFieldValueQueryClause Generate(LOVFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // Same rewrite as for card values: NotIn becomes In and NotEqual becomes Equal, and
            // the resulting positive clause is then wrapped by GenerateNotExists.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEqual || filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
            {
                FilterFieldValueOperator newOperator;
                if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
                    newOperator = FilterFieldValueOperator.In;
                else
                    newOperator = FilterFieldValueOperator.Equal;
                var filterFieldValueQueryClause = _filterFieldValueQueryGeneratorData.Generate(
                    new LOVFilterFieldValue(filterFieldValue, newOperator), filterFieldValueSequenceNumber);
                return _filterFieldValueQueryGeneratorData.GenerateNotExists(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else
            {
                return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
            }
        }
        /// <summary>
        /// LOV-like values are passed through unchanged.
        /// </summary>
        private FilterFieldValueQueryClause Generate(LOVLikeFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
        }
        /// <summary>
        /// Date values are passed through with no operator rewriting.
        /// </summary>
        private FilterFieldValueQueryClause Generate(DateFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
        }
        private FilterFieldValueQueryClause Generate(NumberFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // Number values follow the same negative-operator rewrite as card and LOV values.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEqual || filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
            {
                FilterFieldValueOperator newOperator;
                if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
                    newOperator = FilterFieldValueOperator.In;
                else
                    newOperator = FilterFieldValueOperator.Equal;
                FilterFieldValueQueryClause filterFieldValueQueryClause = _filterFieldValueQueryGeneratorData.Generate(
                    new NumberFilterFieldValue(filterFieldValue, newOperator), filterFieldValueSequenceNumber);
                return _filterFieldValueQueryGeneratorData.GenerateNotExists(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else
            {
                return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
            }
        }
        private FilterFieldValueQueryClause Generate(StringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            // String values follow the same negative-operator rewrite. Long strings, below, do
            // not.
            if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotEqual || filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
            {
                FilterFieldValueOperator newOperator;
                if (filterFieldValue.IshOperator == FilterFieldValueOperator.NotIn)
                    newOperator = FilterFieldValueOperator.In;
                else
                    newOperator = FilterFieldValueOperator.Equal;
                FilterFieldValueQueryClause filterFieldValueQueryClause = _filterFieldValueQueryGeneratorData.Generate(
                    new StringFilterFieldValue(filterFieldValue, newOperator), filterFieldValueSequenceNumber);
                return _filterFieldValueQueryGeneratorData.GenerateNotExists(filterFieldValueQueryClause, filterFieldValue, filterFieldValueSequenceNumber);
            }
            else
            {
                return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
            }
        }        
        /// <summary>
        /// Long string values are passed through unchanged, including NotEqual and NotIn.
        /// </summary>
        private FilterFieldValueQueryClause Generate(LongStringFilterFieldValue filterFieldValue, string filterFieldValueSequenceNumber)
        {
            return _filterFieldValueQueryGeneratorData.Generate(filterFieldValue, filterFieldValueSequenceNumber);
        }
        #endregion
    }
}
