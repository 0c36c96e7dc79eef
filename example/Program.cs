/*
 * Splits the command line into options that start with -- and the words of the call, builds the
 * host configuration from those options and registers the API 2.0 and 2.5 implementors with their
 * factories. It then runs the call by reflection. Call picks the factory from the interface name,
 * creates the implementor, chooses an overload by argument count, turns each argument text into
 * its parameter type through Convert and prints the result and the ref/out values through Format.
 * The exit code is 1 when fewer than two call words are given, 2 for any exception and 0
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Dalvovia.RalreRa.API.Factories.API20;
using Dalvovia.RalreRa.API.Factories.API25;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API.Interfaces.Base;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.Example
{
    /// <summary>
    /// The start: does the part of the web-service host that loads the API classes, and no more.
    /// It builds the configuration from appsettings.json, registers the implementors with the
    /// factories and calls one operation named on the command line.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: Dalvovia.Example [--Section:Key=value ...] [--AuthenticationContext=<value>] <interface> <operation> [arguments...]\n" +
                                     "  e.g. IApplication25 GetVersion, IApplication25 Login admin secret\n" +
                                     "  list arguments are comma-separated; out values are printed after the result";

        public static int Main(string[] args)
        {
            // Only arguments that start with -- reach the host as command-line configuration, so a
            // call argument can never itself begin with --.
            string[] settings = args.Where(a => a.StartsWith("--", StringComparison.Ordinal)).ToArray();
            string[] call = args.Where(a => !a.StartsWith("--", StringComparison.Ordinal)).ToArray();
            // At least the interface name and the operation name are needed; everything after them
            // is passed to the operation.
            if (call.Length < 2)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            try
            {
                // A content root at the program folder lets the host find appsettings.json there
                // whatever the working directory is. The in-memory source on the next line is
                // inserted at index 0, the lowest precedence, so appsettings.json or a
                // --FileSystem:AppDir option overrides it.
                HostApplicationBuilder builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { ContentRootPath = AppContext.BaseDirectory, Args = settings });
                // The plug-in folder lies beside the program unless the settings name another AppDir.
                builder.Configuration.Sources.Insert(0, new Microsoft.Extensions.Configuration.Memory.MemoryConfigurationSource { InitialData = new Dictionary<string, string> { ["FileSystem:AppDir"] = AppContext.BaseDirectory } });
                builder.Services.AddDalvoviaRalreRaConfiguration(builder.Configuration);
                using IHost host = builder.Build();
                // The returned instance is discarded. The call only makes the container build the
                // configuration object before the factories are used, and it throws if that
                // service is not registered.
                host.Services.GetRequiredService<IProjectConfiguration>();

                // Both factories must hold their implementors before Call, which creates every
                // implementor through them.
                Factory25.SetServiceImplementors(Dalvovia.RalreRa.API25.Export.ImplementorsList.Get());
                Factory20.SetServiceImplementors(Dalvovia.RalreRa.API20.Export.ImplementorsList.Get());

                // AuthenticationContext comes from configuration, so it can be given as
                // --AuthenticationContext=value or in appsettings.json.
                Console.WriteLine(Call(call[0], call[1], call.Skip(2).ToArray(), builder.Configuration["AuthenticationContext"]));
                return 0;
            }
            catch (Exception exception)
            {
                // Exceptions thrown inside a reflected Invoke arrive wrapped, possibly several
                // times, so the innermost one is reported.
                while (exception is TargetInvocationException && exception.InnerException != null)
                {
                    exception = exception.InnerException;
                }
                // ResourceId is read by reflection, so any exception type that has such a property
                // shows it. For other types it is null and "(none)" is printed.
                object resourceId = exception.GetType().GetProperty("ResourceId")?.GetValue(exception);
                Console.WriteLine($"{exception.GetType().Name}: {exception.Message}");
                Console.WriteLine($"resource id: {resourceId ?? "(none)"}");
                return 2;
            }
        }

        /// <summary>
        /// Creates the implementor of the interface for the operation through its factory and calls
        /// the overload that takes as many arguments as given.
        /// </summary>
        private static string Call(string interfaceName, string operation, string[] arguments, string authenticationContext)
        {
            // Only interfaces in the assembly of IBase are searched, by simple name, and the first
            // match wins, e.g. "IApplication25".
            Type interfaceType = typeof(IBase).Assembly.GetTypes().FirstOrDefault(t => t.IsInterface && t.Name == interfaceName)
                                 ?? throw new ArgumentException($"Unknown interface '{interfaceName}'");
            // A name ending in 20 or 20WithAC selects Factory20; every other interface, e.g.
            // IApplication25, goes to Factory25.
            Type factory = interfaceType.Name.EndsWith("20", StringComparison.Ordinal) || interfaceType.Name.EndsWith("20WithAC", StringComparison.Ordinal) ? typeof(Factory20) : typeof(Factory25);
            // As the host does: the call's authentication context goes through the converter of the
            // operation's API version before the operation runs.
            if (!string.IsNullOrEmpty(authenticationContext))
            {
                if (factory == typeof(Factory20))
                {
                    Factory20.CreateWithAC<IAuthenticationContextConverter20WithAC>("InitializeFromAuthenticationContext").InitializeFromAuthenticationContext(ref authenticationContext);
                }
                else
                {
                    Factory25.CreateWithAC<IAuthenticationContextConverter25WithAC>("InitializeFromAuthenticationContext").InitializeFromAuthenticationContext(ref authenticationContext);
                }
            }
            // Interfaces that derive from IBaseWithAC are built with CreateWithAC, all others with
            // Create. Both are invoked as generic methods closed over the interface, with the
            // operation name as their only argument.
            string create = typeof(IBaseWithAC).IsAssignableFrom(interfaceType) ? "CreateWithAC" : "Create";
            object implementor = factory.GetMethod(create).MakeGenericMethod(interfaceType).Invoke(null, new object[] { operation });

            // Type.GetMethods on an interface returns only its own members, so operations
            // inherited from base interfaces are not found here. Out parameters are not counted:
            // "Login admin secret" matches a Login with two in or ref parameters plus any outs.
            // Among matches, a non-void overload is preferred.
            MethodInfo method = interfaceType.GetMethods()
                .Where(m => m.Name == operation && m.GetParameters().Count(p => !p.IsOut) == arguments.Length)
                .OrderBy(m => m.ReturnType == typeof(void) ? 1 : 0)
                .FirstOrDefault() ?? throw new ArgumentException($"{interfaceName} has no {operation} taking {arguments.Length} arguments");

            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            int next = 0;
            // Out slots stay null. A ref parameter is converted to the type it refers to, and next
            // moves through the arguments only for parameters that are not out.
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut)
                {
                    values[i] = Convert(arguments[next++], parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType);
                }
            }
            // MethodInfo.Invoke writes ref and out results back into values, which the output
            // lines below read by parameter position.
            object result = method.Invoke(implementor, values);
            List<string> lines = new List<string>();
            if (method.ReturnType != typeof(void))
            {
                lines.Add(Format(result));
            }
            // One "name: value" line is added for each ref or out parameter, after the return
            // value if there is one.
            lines.AddRange(parameters.Where(p => p.ParameterType.IsByRef).Select(p => $"{p.Name}: {Format(values[p.Position])}"));
            (implementor as IDisposable)?.Dispose();
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Nullable types are converted to their underlying type. Enum names are parsed without
        /// regard to case, e.g. "active" for an Active member.
        /// </summary>
        private static object Convert(string argument, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsEnum)
            {
                return Enum.Parse(underlying, argument, true);
            }
            // Any generic enumerable with one type argument is filled as a List of that item type
            // from the comma-separated parts, dropping empty parts: "1,,2" for a list of int gives
            // [1, 2]. A string is not generic, so it falls through to ChangeType.
            if (underlying.IsGenericType && underlying.GetGenericArguments().Length == 1 && typeof(System.Collections.IEnumerable).IsAssignableFrom(underlying))
            {
                Type item = underlying.GetGenericArguments()[0];
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (string part in argument.Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    list.Add(Convert(part, item));
                }
                return list;
            }
            if (underlying == typeof(byte[]))
            {
                // byte[] is not generic, so it reaches this test; the argument text becomes its
                // UTF-8 bytes.
                return System.Text.Encoding.UTF8.GetBytes(argument);
            }
            // The invariant culture makes "1.5" parse the same under every locale.
            return System.Convert.ChangeType(argument, underlying, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string Format(object value)
        {
            // Collections other than strings are joined with ", ", so a byte[] of 65 and 66 prints
            // as "65, 66". A null value prints as "(null)".
            return value is System.Collections.IEnumerable items && !(value is string) ? string.Join(", ", items.Cast<object>()) : value?.ToString() ?? "(null)";
        }
    }
}
