using System;
using System.Linq.Expressions;
using System.Transactions;

using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Factories
{
    /// <summary>
    /// Provides static factory methods to create System.Transactions.TransactionScope objects with standard
    /// settings.
    /// </summary>
    /// <remarks>
    /// Standard TransactionScopeFactory methods:
    /// TransactionScope(TransactionScopeOption option)
    /// </remarks>
    public static class TransactionScopeFactory
    {
        private static readonly ILogService _logService = LogService.Create();

        /// <summary>
        /// Creates a new TransactionScope with standard settings except for the passed TransactionScopeOption.
        /// Note that in case of TransactionScopeOption.Required, any outer transaction is used wit respect to it's isolationlevel setting.
        ///
        /// typical usage:
        /// using (var transaction = new TransactionScope(TransactionScopeOption.RequiresNew))
        ///    logicalObject.Save(transactionScopeOption);
        /// </summary>
        /// <param name="transactionScopeOption">See Transaction.TransactionScopeOption</param>
        /// <returns>System.Transactions.TransactionScope</returns>
        public static TransactionScope Create(TransactionScopeOption transactionScopeOption)
        {
            // Uses the configured transaction timeout, and the ambient isolation level when
            // joining with Required.
            GetTransactionScopeSettings(transactionScopeOption, out IsolationLevel isolationLevel, out TimeSpan transactionTimeOut);
            return Create(transactionScopeOption, isolationLevel, transactionTimeOut);
        }

        /// <summary>
        /// Creates a new TransactionScope with standard settings except for the passed TransactionScopeOption and 
        /// the configured transaction timeout.
        /// Note that in case of TransactionScopeOption.Required, any outer transaction is used wit respect to it's isolationlevel setting.
        ///
        /// typical usage:
        /// using (var transaction = new TransactionScope(TransactionScopeOption.RequiresNew))
        ///    logicalObject.Save(transactionScopeOption);
        /// </summary>
        /// <param name="transactionScopeOption">See Transaction.TransactionScopeOption</param>
        /// <param name="transactionTimeOut">TimeSpan.FromMinutes(transactionTimeOut)</param>
        /// <returns>System.Transactions.TransactionScope</returns>
        public static TransactionScope Create(TransactionScopeOption transactionScopeOption, double transactionTimeOut)
        {
            // The timeout argument is in minutes, for example 2.5 gives 150 seconds; the
            // configured default is ignored.
            GetTransactionScopeSettings(transactionScopeOption, out IsolationLevel isolationLevel, out TimeSpan defaultTransactionTimeOut);
            return Create(transactionScopeOption, isolationLevel, TimeSpan.FromMinutes(transactionTimeOut));
        }

        /// <summary>
        /// Creates a new TransactionScope with standard settings except for the passed TransactionScopeOption and 
        /// the configured transaction timeout.
        /// Note that in case of TransactionScopeOption.Required, any outer transaction is used wit respect to it's isolationlevel setting.
        ///
        /// typical usage:
        /// using (var transaction = new TransactionScope(TransactionScopeOption.RequiresNew))
        ///    logicalObject.Save(transactionScopeOption);
        /// </summary>
        /// <param name="transactionScopeOption">See Transaction.TransactionScopeOption</param>
        /// <param name="transactionTimeOut">The transaction timeout</param>
        /// <returns>System.Transactions.TransactionScope</returns>
        public static TransactionScope Create(TransactionScopeOption transactionScopeOption, TimeSpan transactionTimeOut)
        {
            GetTransactionScopeSettings(transactionScopeOption, out IsolationLevel isolationLevel, out TimeSpan defaultTransactionTimeOut);
            return Create(transactionScopeOption, isolationLevel, transactionTimeOut);
        }

        /// <summary>
        /// Creates a new TransactionScope with standard settings except for the passed TransactionScopeOption and 
        /// the configured transaction timeout.
        /// Note that in case of TransactionScopeOption.Required, any outer transaction is used wit respect to it's isolationlevel setting.
        ///
        /// typical usage:
        /// using (var transaction = new TransactionScope(TransactionScopeOption.RequiresNew))
        ///    logicalObject.Save(transactionScopeOption);
        /// </summary>
        /// <param name="transactionScopeOption">See Transaction.TransactionScopeOption</param>
        /// <param name="isolationLevel">The isolation level of the transaction</param>
        /// <param name="transactionTimeOut">The transaction timeout</param>
        /// <returns>System.Transactions.TransactionScope</returns>
        private static TransactionScope Create(TransactionScopeOption transactionScopeOption, IsolationLevel isolationLevel, TimeSpan transactionTimeOut)
        {
            try
            {
                TransactionOptions transactionOptions = new TransactionOptions();
                transactionOptions.Timeout = transactionTimeOut;
                transactionOptions.IsolationLevel = isolationLevel;

                // EnterpriseServicesInteropOption.None keeps the scope away from COM+ contexts.
                // System.Transactions also caps Timeout at the machine maximum.
                return new TransactionScope(transactionScopeOption, transactionOptions, EnterpriseServicesInteropOption.None);
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown unchanged to the caller.
                _logService.ErrorException(null, ex);
                throw;
            }
        }


        private static void GetTransactionScopeSettings(TransactionScopeOption transactionScopeOption, out IsolationLevel isolationLevel, out TimeSpan transactionTimeOut)
        {
            // ReadCommitted is the default for new scopes or when there is no ambient transaction.
            isolationLevel = IsolationLevel.ReadCommitted;
            transactionTimeOut = ProjectConfiguration.Current.TransactionTimeOut;
            try
            {
                // Only Required joins an ambient transaction, and a nested scope must request that
                // transaction's isolation level or its constructor throws.
                if (transactionScopeOption != TransactionScopeOption.Required)
                    return;

                var transaction = Transaction.Current;
                if (transaction == null)
                    return;

                // If reading the ambient transaction throws, for example because it is disposed,
                // the exception is swallowed and ReadCommitted is kept.
                isolationLevel = transaction.IsolationLevel;
            }
            catch
            {
                // ignored
            }
        }
    }
}
