using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.Utilities.Logging
{
    /// <summary>
    /// The Logger is a service component used by Dalvovia components to send structured logging information to any given runtime component supporting NLog (eventing, file to cosole log listener).
    /// <para>The logger defines the following API:
    /// <list type="bullet">
    /// <item><description>NLog-like TRACE, DEBUG, INFO, WARN, ERROR and FATAL functions per exception need or per variable key-value need, for example Log.InfoVariables or Log.TraceException.</description></item>
    /// <item><description>A timer to allow performance optimisation, with a Begin, Lap and End functionality.</description></item>
    /// <item><description>MethodEnter/MethodExit combines Begin-End and variable logging in one slick API.</description></item>
    /// <item><description>Querying logging output was added so infrastructure team can help diagnose slow running queries in SQL Server.</description></item>
    /// <item><description>XML dumping logging output was added to help diagnose issues the logging can't every uncover, but an XML consume/produce elementary analysis can.</description></item>
    /// </list>
    /// </para>
    /// </summary>
    public interface ILogService
    {
        /// <summary>    
        /// The logging method is lazily evaluated, the function will only be evaluated when the message will be logged.
        /// </summary>
        /// <param name="logFunc">Function returning the message</param>
        void Trace(Func<string> logFunc);

        /// <summary>
        /// This function will never log as variables are boxed, and could therefore cause performance issues. 
        /// </summary>
        /// <param name="message">string</param>
        /// <param name="args">arguments</param>
        [Obsolete("[V15] Use the \"Trace\" functions with generic parameters that don't do the data boxing.")]
        [Localizable(false)]
        void Trace(string message, params object[] args);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values
        /// </summary>
        /// <param name="message">string</param>
        [Localizable(false)]
        void Trace(string message);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Trace<T0>(string message, T0 arg0);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Trace<T0, T1>(string message, T0 arg0, T1 arg1);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Trace<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Trace<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>
        void TraceException(Exception exception);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>  
        /// <param name="variables">variables</param>
        void TraceException(Exception exception, IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        void TraceException(string message, Exception exception);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        void TraceVariables(string name, object? value);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values.
        /// </summary>
        /// <param name="names">names</param>
        /// <param name="values">values</param>
        void TraceVariables(string[] names, object?[] values);

        /// <summary>
        /// Log TRACE severity logging event providing the message and values.
        /// </summary>
        /// <param name="variables">variables</param>
        void TraceVariables(IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values
        /// </summary> 
        /// <param name="logFunc">Function returning the message</param>
        void Debug(Func<string> logFunc);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="args">arguments</param>
        [Obsolete("[V15] Use the \"Debug\" functions with generic parameters that don't do the data boxing.")]
        [Localizable(false)]
        void Debug(string message, params object[] args);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        [Localizable(false)]
        void Debug(string message);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Debug<T0>(string message, T0 arg0);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Debug<T0, T1>(string message, T0 arg0, T1 arg1);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Debug<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Debug<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>
        void DebugException(Exception exception);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>  
        /// <param name="variables">variables</param>
        void DebugException(Exception exception, IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        [Localizable(false)]
        void DebugException(string message, Exception exception);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        void DebugVariables(string name, object? value);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values.
        /// </summary>
        /// <param name="names">names</param>
        /// <param name="values">values</param>
        void DebugVariables(string[] names, object?[] values);

        /// <summary>
        /// Log DEBUG severity logging event providing the message and values.
        /// </summary>
        /// <param name="variables">variables</param>
        void DebugVariables(IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values
        /// </summary>    
        /// <param name="logFunc">Function returning the message</param>
        void Info(Func<string> logFunc);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="args">arguments</param>
        [Obsolete("[V15] Use the \"Info\" functions with generic parameters that don't do the data boxing.")]
        [Localizable(false)]
        void Info(string message, params object[] args);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        void Info(string message);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Info<T0>(string message, T0 arg0);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Info<T0, T1>(string message, T0 arg0, T1 arg1);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Info<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Info<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>
        void InfoException(Exception exception);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>  
        /// <param name="variables">variables</param>
        void InfoException(Exception exception, IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        [Localizable(false)]
        void InfoException(string message, Exception exception);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        void InfoVariables(string name, object? value);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values.
        /// </summary>
        /// <param name="names">names</param>
        /// <param name="values">values</param>
        void InfoVariables(string[] names, object?[] values);

        /// <summary>
        /// Log INFORMATION severity logging event providing the message and values.
        /// </summary>
        /// <param name="variables">variables</param>
        void InfoVariables(IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary> 
        /// Log WARNING severity logging event providing the message and values
        /// </summary> 
        /// <param name="logFunc">Function returning the message</param>
        void Warn(Func<string> logFunc);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="args">arguments</param>
        [Obsolete("[V15] Use the \"Warn\" functions with generic parameters that don't do the data boxing.")]
        [Localizable(false)]
        void Warn(string message, params object[] args);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        [Localizable(false)]
        void Warn(string message);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Warn<T0>(string message, T0 arg0);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Warn<T0, T1>(string message, T0 arg0, T1 arg1);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Warn<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Warn<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>
        void WarnException(Exception exception);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>  
        /// <param name="variables">variables</param>
        void WarnException(Exception exception, IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        [Localizable(false)]
        void WarnException(string message, Exception exception);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        void WarnVariables(string name, object? value);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values.
        /// </summary>
        /// <param name="names">names</param>
        /// <param name="values">values</param>
        void WarnVariables(string[] names, object?[] values);

        /// <summary>
        /// Log WARNING severity logging event providing the message and values.
        /// </summary>
        /// <param name="variables">variables</param>
        void WarnVariables(IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values
        /// </summary>
        /// <param name="logFunc">Function returning the message</param>
        void Error(Func<string> logFunc);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="args">arguments</param>
        [Obsolete("[V15] Use the \"Error\" functions with generic parameters that don't do the data boxing.")]
        [Localizable(false)]
        void Error(string message, params object[] args);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        [Localizable(false)]
        void Error(string message);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Error<T0>(string message, T0 arg0);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Error<T0, T1>(string message, T0 arg0, T1 arg1);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Error<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Error<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>
        void ErrorException(Exception exception);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>  
        /// <param name="variables">variables</param>
        void ErrorException(Exception exception, IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        [Localizable(false)]
        void ErrorException(string message, Exception exception);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        void ErrorVariables(string name, object? value);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values.
        /// </summary>
        /// <param name="names">names</param>
        /// <param name="values">values</param>
        void ErrorVariables(string[] names, object?[] values);

        /// <summary>
        /// Log ERROR severity logging event providing the message and values.
        /// </summary>
        /// <param name="variables">variables</param>
        void ErrorVariables(IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values
        /// </summary>
        /// <param name="logFunc">Function returning the message</param>
        void Fatal(Func<string> logFunc);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="args">arguments</param>
        [Obsolete("[V15] Use the \"Fatal\" functions with generic parameters that don't do the data boxing.")]
        [Localizable(false)]
        void Fatal(string message, params object[] args);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values
        /// </summary>
        /// <param name="message">message</param>
        [Localizable(false)]
        void Fatal(string message);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Fatal<T0>(string message, T0 arg0);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Fatal<T0, T1>(string message, T0 arg0, T1 arg1);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Fatal<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// Parameter is lazily evaluated, the parameter will only be evaluated when the message will be logged.
        /// </summary>
        [Localizable(false)]
        void Fatal<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>
        void FatalException(Exception exception);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="exception">exception</param>  
        /// <param name="variables">variables</param>
        void FatalException(Exception exception, IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values, and log the exception logging event with context values.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        [Localizable(false)]
        void FatalException(string message, Exception exception);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">value</param>
        void FatalVariables(string name, object? value);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values.
        /// </summary>
        /// <param name="names">names</param>
        /// <param name="values">values</param>
        void FatalVariables(string[] names, object?[] values);

        /// <summary>
        /// Log FATAL severity logging event providing the message and values.
        /// </summary>
        /// <param name="variables">variables</param>
        void FatalVariables(IEnumerable<KeyValuePair<string, object?>> variables);

        /// <summary>
        /// Start the hi-resolution timer
        /// </summary>
        /// <returns>A TimerToken that should be passed to further timer calls</returns>
        TimerToken TimerBegin();

        /// <summary>
        /// Start the hi-resolution timer and log a starting message
        /// </summary>
        /// <param name="message">The message to be logged at the beginning of the operation being timed.  The message supports composite formatting</param>
        /// <returns>A TimerToken that should be passed to further timer calls</returns>
        [Localizable(false)]
        TimerToken TimerBegin(string message);

        /// <summary>
        /// Start the hi-resolution timer
        /// </summary>
        /// <param name="logFunc">Function returning the message</param>
        /// <returns>A TimerToken that should be passed to further timer calls</returns>
        TimerToken TimerBegin(Func<string> logFunc);

        /// <summary>
        /// Logs the elapsed time since
        /// </summary>
        /// <param name="token">The TimerToken returned by TimerBegin that will be used to calculate the elapsed time</param>
        void TimerLap(TimerToken token);

        /// <summary> 
        /// Logs the elapsed time since
        /// </summary>
        /// <param name="token">The TimerToken returned by TimerBegin that will be used to calculate the elapsed time</param>
        /// <param name="message">The message to be logged at the lap of the operation being timed.  The message supports composite formatting</param>
        [Localizable(false)]
        void TimerLap(TimerToken token, string message);

        /// <summary>
        /// Logs the elapsed time since
        /// </summary>
        /// <param name="token">The TimerToken returned by TimerBegin that will be used to calculate the elapsed time</param>
        /// <param name="logFunc">Function returning the message</param>
        void TimerLap(TimerToken token, Func<string> logFunc);

        /// <summary>
        /// Stop the hi-resolution timer
        /// </summary>
        /// <param name="token">The TimerToken returned by TimerBegin that will be used to calculate the elapsed time</param>
        void TimerEnd(TimerToken token);

        /// <summary>
        /// Stop the hi-resolution timer
        /// </summary>
        /// <param name="token">The TimerToken returned by TimerBegin that will be used to calculate the elapsed time</param>
        /// <param name="message">The message to be logged at the end of the operation being timed.  The message supports composite formatting</param>
        [Localizable(false)]
        void TimerEnd(TimerToken token, string message);

        /// <summary>
        /// Stop the hi-resolution timer
        /// </summary>
        /// <param name="token">The TimerToken returned by TimerBegin that will be used to calculate the elapsed time</param> 
        /// <param name="logFunc">Function returning the message</param>
        void TimerEnd(TimerToken token, Func<string> logFunc);

        /// <summary>
        /// Log the parameters and start a hi-resolution timer. Even uses method.FullName keys in the context, so downstream logging can cheaply extract.
        /// </summary>
        /// <param name="createTimer">true creates a timer and returns a token that needs to be passed into a MethodExit method, false skips the xtra timer creation and just logs the values. The token proxies will only perform a output log when the created timer is passed.</param>
        /// <returns>A TimerToken reference to be used to pass into the MethodExit typically. Both timed and non-timed logging method can return null..</returns>
        TimerToken MethodEnter(bool createTimer = false);

        /// <summary>
        /// Log the parameters and start a hi-resolution timer. Even uses method.FullName keys in the context, so downstream logging can cheaply extract.
        /// </summary>
        /// <param name="name">The parameter name, typically set with a nameof(myMethodParameter)</param>
        /// <param name="value">The parameter value, typically starts of with a simple object, should be a reasonable ToString()able method otherwise ugly log messages.</param>
        /// <param name="createTimer">true creates a timer and returns a token that needs to be passed into a MethodExit method, false skips the xtra timer creation and just logs the values. The token proxies will only perform a output log when the created timer is passed.</param>
        /// <returns>A TimerToken reference to be used to pass into the MethodExit typically. Both timed and non-timed logging method can return null..</returns>
        TimerToken MethodEnter(string name, object? value, bool createTimer = false);

        /// <summary>
        /// Log the passed in input parameters and start a hi-resolution timer. Even uses method.FullName keys in the context, so downstream logging can cheaply extract.
        /// </summary>
        /// <param name="names">The input parameter names</param>
        /// <param name="values">The input parameter values</param>
        /// <param name="createTimer">true creates a timer and returns a token that needs to be passed into a MethodExit method, false skips the xtra timer creation and just logs the values. The token proxies will only perform a output log when the created timer is passed.</param>
        /// <returns>A TimerToken reference to be used to pass into the MethodExit typically. Both timed and non-timed logging method can return null.</returns>
        TimerToken MethodEnter(string[] names, object?[] values, bool createTimer = false);

        /// <summary>
        /// Log the passed in input parameters and start a hi-resolution timer. Even uses method.FullName keys in the context, so downstream logging can cheaply extract.
        /// </summary>
        /// <param name="logVariables">The input parameter name-value pairs (most likely in a Dictionary&lt;string,object&gt;), typically set with a nameof(myMethodParameter) as Key and its value as value</param>
        /// <param name="createTimer">true creates a timer and returns a token that needs to be passed into a MethodExit method, false skips the xtra timer creation and just logs the values. The token proxies will only perform a output log when the created timer is passed.</param>
        /// <returns>A TimerToken reference to be used to pass into the MethodExit typically. Both timed and non-timed logging method can return null.</returns>
        TimerToken MethodEnter(IEnumerable<KeyValuePair<string, object?>>? logVariables, bool createTimer = false);

        /// <summary>
        /// Stops the hires-timer
        /// </summary>
        /// <param name="token">The TimerToken passed into the MethodEnter to represent the timer to stop</param>
        void MethodExit(TimerToken? token = null);

        /// <summary>
        /// Stop the timer, hard to maintain, use overflow method
        /// </summary>
        /// <param name="outName">The method return parameter name, typically set with a nameof(myMethodParameter)</param>
        /// <param name="outValue">The method return parameter value, typically starts of with a simple object, should be a reasonable ToString()able method otherwise ugly log messages.</param>
        /// <param name="token">The TimerToken passed into the MethodEnter to represent the timer to stop</param>
        void MethodExit(string outName, object? outValue, TimerToken? token = null);

        /// <summary>
        /// Stops the hires-timer
        /// </summary>
        /// <param name="outNames">The method output parameter names</param>
        /// <param name="outValues">The method output parameter values</param>
        /// <param name="token">The TimerToken passed into the MethodEnter to represent the timer to stop</param>
        void MethodExit(string[] outNames, object?[] outValues, TimerToken? token = null);

        /// <summary>
        /// Method return value proxy, the parameter itself, the object most would start with as return value
        /// </summary>
        /// <param name="returnValue">The method return object, which will be parameterized like returnValue.ToString(); </param>
        /// <param name="token">The TimerToken passed into the MethodEnter to represent the timer to stop</param>
        void MethodExit(object? returnValue, TimerToken? token = null);

        /// <summary>
        /// Comple; Method return value proxy, fully check overflow with output parameters
        /// </summary>
        /// <param name="returnValue">The method return object, which will be parameterized like returnValue.ToString();</param>
        /// <param name="outName">The method return parameter name, typically set with a nameof(myMethodParameter)</param>
        /// <param name="outValue">The method return parameter value, typically starts of with a simple object, should be a reasonable ToString()able method otherwise ugly log messages.</param>
        /// <param name="token">The TimerToken passed into the MethodEnter to represent the timer to stop</param>
        void MethodExit(object? returnValue, string outName, object? outValue, TimerToken? token = null);

        /// <summary>
        /// Complete; Method return value proxy, fully check overflow with output parameters
        /// </summary>
        /// <param name="returnValue">The method return object, which will be parameterized like returnValue.ToString();</param>
        /// <param name="outNames">The method output parameter names</param>
        /// <param name="outValues">The method output parameter values</param>
        /// <param name="token">The TimerToken passed into the MethodEnter to represent the timer to stop</param>
        void MethodExit(object? returnValue, string[] outNames, object?[] outValues, TimerToken? token = null);

        /// <summary>
        /// Log the query comment, the query and an auto generated DumpID. Supports configLevel overriding.
        /// </summary>
        /// <param name="comment">Query comment</param>
        /// <param name="query">Query</param>
        /// <returns>A QueryToken reference to be used to pass into the MethodExit typically. Both timed and non-timed logging method can return null..</returns>
        QueryToken QueryBegin(string comment, string query);

        /// <summary>
        /// Closes the SQL profiler logging scope, useful to log query duration and reply values.
        /// </summary>
        /// <param name="token">The query token with context about the reply, so can use ToString() proxying from query to reply</param>
        void QueryEnd(QueryToken token);

        /// <summary>
        /// Dumps an XML file (maybe support more soon, but starts here).
        /// </summary>
        /// <param name="name">Name prefix, a sequence is added to the name so all files (assumed chronologicla) are sorted in order when listed.</param> 
        /// <param name="data">XML as string</param>
        void DumpXml(string name, string data);

        /// <summary>
        /// Dumps an XML file (maybe support more soon, but starts here).
        /// </summary>
        /// <param name="name">Name prefix, a sequence is added to the name so all files (assumed chronologicla) are sorted in order when listed.</param> 
        /// <param name="data">XML as string</param>
        Task DumpXmlAsync(string name, string data);

        /// <summary>
        /// Dumps several XML files (maybe support more soon, but starts here).
        /// </summary>
        /// <param name="names">Sequence of names, preferrably same length as data with same index, to allow later retrieval</param>
        /// <param name="data">Sequence of data, where each item is XML as string</param>
        void DumpXml(IEnumerable<string> names, IEnumerable<string> data);

        /// <summary>
        /// Dumps several XML files (maybe support more soon, but starts here).
        /// </summary>
        /// <param name="names">Sequence of names, preferrably same length as data with same index, to allow later retrieval</param>
        /// <param name="data">Sequence of data, where each item is XML as string</param>
        Task DumpXmlAsync(IEnumerable<string> names, IEnumerable<string> data);

        /// <summary>
        /// Dumps an XML file (maybe support more soon, but starts here). This method will further check the Stream and not write any non-XML or empty values.
        /// </summary>
        /// <param name="name">Name prefix, a sequence is added to the name so all files (assumed chronologicla) are sorted in order when listed.</param> 
        /// <param name="stream">Stream, will try to determine if the stream is XMLable and belongs to the namespace scope.</param>
        void DumpXml(string name, Stream stream);

        /// <summary>
        /// Dumps an XML file (maybe support more soon, but starts here). This method will further check the Stream and not write any non-XML or empty values.
        /// </summary>
        /// <param name="name">Name prefix, a sequence is added to the name so all files (assumed chronologicla) are sorted in order when listed.</param> 
        /// <param name="stream">Stream, will try to determine if the stream is XMLable and belongs to the namespace scope.</param>
        Task DumpXmlAsync(string name, Stream stream);

        /// <summary>
        /// Gets or sets the EntityName for your assembly, will show up where ${PdtVariable:Name} is used in NLog
        /// </summary>
        string EntityName { get; set; }

        /// <summary>
        /// Gets or sets the LogDirectory for your assembly, will be replaced in NLog file paths with the string ${PdtVariable:LogDirectory}
        /// </summary>
        string LogDirectory { get; set; }
    }
}
