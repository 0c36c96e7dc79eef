/*
 * Walks every entry of both the API20 and API25 registries. For each, it checks that the key type
 * is an interface and that the implementor is a concrete class implementing it with a public
 * parameterless constructor. It also checks that the interface declares a method named by the
 * operation, unless the pair is one of the listed exceptions. Problems go into one list that is
 * asserted empty at the end, so a single run reports every bad entry instead of stopping at the
 * first; only the interface check asserts at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Xunit;

namespace Dalvovia.Tests.API
{
    /// <summary>
    /// The registries that API20 and API25 hand to their factories.
    /// </summary>
    public class ApiImplementorsListTests
    {
        /// <summary>
        /// Entries that name an operation no class implements; they stay in the lists as they are.
        /// </summary>
        private static readonly HashSet<(Type, string)> KnownUnimplementedOperations = new HashSet<(Type, string)>
        {
            (typeof(IBackgroundTask25), "CreateBackgroundTaskWithStartAfter"),
            (typeof(ITranslationJob25), "SendToTranslation"),
            (typeof(ITranslationJob25), "Cancel"),
        };

        [Fact]
        public void Get_EveryEntry_NamesAClassImplementingItsInterfaceAndTheOperation()
        {
            // Both registries are reduced to (interface, operation, implementor) tuples, so a
            // single loop checks them together.
            var entries = RalreRa.API20.Export.ImplementorsList.Get().Select(entry => (entry.Key.Type, entry.Key.Method, entry.Value))
                .Concat(RalreRa.API25.Export.ImplementorsList.Get().Select(entry => (entry.Key.Type, entry.Key.Method, entry.Value)))
                .ToList();
            // Without this an empty registry would pass, because the loop would record no
            // failures.
            Assert.NotEmpty(entries);

            var failures = new List<string>();
            foreach (var (interfaceType, operation, implementor) in entries)
            {
                Assert.True(interfaceType.IsInterface, interfaceType.FullName + " is not an interface");
                if (implementor == null || !implementor.IsClass || implementor.IsAbstract)
                {
                    failures.Add($"{interfaceType.Name}.{operation}: {implementor?.FullName ?? "null"} is not a concrete class");
                    // The later checks need a usable Type: a null implementor would throw on
                    // FullName, and an abstract one has no constructor worth checking.
                    continue;
                }
                if (!interfaceType.IsAssignableFrom(implementor))
                {
                    failures.Add($"{interfaceType.Name}.{operation}: {implementor.FullName} does not implement the interface");
                }
                if (implementor.GetConstructor(Type.EmptyTypes) == null)
                {
                    failures.Add($"{interfaceType.Name}.{operation}: {implementor.FullName} has no parameterless constructor");
                }
                // This matches by name only, so any overload counts, and GetMethods on an
                // interface lists only its own methods, not those of interfaces it inherits.
                bool declared = interfaceType.GetMethods().Any(method => method.Name == operation);
                // For example, (ITranslationJob25, "Cancel") is not reported even though the
                // interface declares no Cancel.
                if (!declared && !KnownUnimplementedOperations.Contains((interfaceType, operation)))
                {
                    failures.Add($"{interfaceType.Name}.{operation}: the interface declares no such operation");
                }
            }
            Assert.Empty(failures);
        }
    }
}
