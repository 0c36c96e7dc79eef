/*
 * Drives WritePluginEngine end to end with a three-plugin XML configuration, a MEF factory over
 * FakeSetFieldValuePlugin, and FakePluginEngineContext. The tests call the engine in order:
 * InitializePlugins with the context returns the working set, then RunPlugins, then
 * SubmitAddedTasks, all inside a using block that disposes the engine. They check which plugins
 * the conditions select, that the working set holds only the selected plugins' fields, that a
 * second run is refused, and that an unknown handler fails initialization.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Xml;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.PluginsHost
{
    /// <summary>
    /// Write plug-in that sets the string field named by its FieldName parameter to its Value
    /// parameter.
    /// </summary>
    [Export("SetFieldValue", typeof(IWriteMetadataPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class FakeSetFieldValuePlugin : IWriteMetadataPlugin
    {
        /// <summary>
        /// Filled by Initialize from the configured parameters, so Run has a field to write only
        /// after Initialize.
        /// </summary>
        private string _fieldName;
        private string _value;

        public string Name { get; set; }

        public void Initialize(IPluginConfiguration configuration)
        {
            _fieldName = configuration.Parameters["FieldName"];
            _value = configuration.Parameters["Value"];
        }

        public void Run(IWriteMetadataContext context)
        {
            // Writes at Logical level whatever the context's IshLevel is, which is where the tests
            // read FTITLE and FSTATUS back.
            context.SetStringFieldValue(_fieldName, IshLevel.Logical, _value);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Plug-in factory over a MEF catalog of the given types, created the same way as the
    /// server's factory does from the plug-in folder.
    /// </summary>
    public sealed class FakePluginFactory : IPluginFactory
    {
        private readonly CompositionContainer _container;

        public FakePluginFactory(params Type[] types)
        {
            // TypeCatalog holds only the given types, so a handler name resolves only if one of
            // them exports that contract name.
            _container = new CompositionContainer(new TypeCatalog(types), CompositionOptions.IsThreadSafe);
        }

        public Lazy<T> TryCreatePlugin<T>(string handler) where T : class, IPlugin
        {
            // FirstOrDefault gives null when no type exports the handler name, e.g. NoSuchHandler.
            // With NonShared parts, each export read creates its own instance.
            return _container.GetExports<T>(handler).FirstOrDefault();
        }

        public void Release<T>(Lazy<T> export) where T : class, IPlugin
        {
            // A null export, as TryCreatePlugin returns for an unknown handler, is skipped;
            // releasing a NonShared export lets the container dispose the part it created.
            if (export != null)
            {
                _container.ReleaseExport(export);
            }
        }
    }

    public class WritePluginEngineTests
    {
        /// <summary>
        /// The three plugins share the SetFieldValue handler and differ by condition: TitleOnUpdate
        /// matches Update, TitleOnCreate matches Create, and StatusForModules matches ISHModule.
        /// Only the first two declare working-set fields, and a new document is built on each call.
        /// </summary>
        private static XmlDocument Configuration()
        {
            var document = new XmlDocument();
            document.LoadXml(
                "<ralreRaPluginConfig>" +
                "  <write>" +
                "    <body>" +
                "      <plugin name=\"TitleOnUpdate\" handler=\"SetFieldValue\" ishcondition=\"CurrentAction='Update'\">" +
                "        <workingset><ishfields><ishfield name=\"FTITLE\" level=\"logical\"/></ishfields></workingset>" +
                "        <initialize><parameters>" +
                "          <parameter name=\"FieldName\">FTITLE</parameter>" +
                "          <parameter name=\"Value\">Updated title</parameter>" +
                "        </parameters></initialize>" +
                "      </plugin>" +
                "      <plugin name=\"TitleOnCreate\" handler=\"SetFieldValue\" ishcondition=\"CurrentAction='Create'\">" +
                "        <workingset><ishfields><ishfield name=\"FAUTHOR\" level=\"logical\"/></ishfields></workingset>" +
                "        <initialize><parameters>" +
                "          <parameter name=\"FieldName\">FTITLE</parameter>" +
                "          <parameter name=\"Value\">Created title</parameter>" +
                "        </parameters></initialize>" +
                "      </plugin>" +
                "      <plugin name=\"StatusForModules\" handler=\"SetFieldValue\" ishcondition=\"ISHType='ISHModule'\">" +
                "        <initialize><parameters>" +
                "          <parameter name=\"FieldName\">FSTATUS</parameter>" +
                "          <parameter name=\"Value\">Draft</parameter>" +
                "        </parameters></initialize>" +
                "      </plugin>" +
                "    </body>" +
                "  </write>" +
                "</ralreRaPluginConfig>");
            return document;
        }

        [Fact]
        public void RunPlugins_RunsMatchingPlugins_AndSkipsPluginWhoseConditionDoesNotMatch()
        {
            // Update on an ISHModule selects TitleOnUpdate and StatusForModules but not
            // TitleOnCreate.
            var context = new FakePluginEngineContext(CurrentAction.Update, IshType.ISHModule, "GUID-W");
            context.SetOriginal("FTITLE", IshLevel.Logical, "Old title");
            context.SetOriginal("FSTATUS", IshLevel.Logical, "Released");

            using (var engine = new WritePluginEngine(Configuration(), new FakePluginFactory(typeof(FakeSetFieldValuePlugin))))
            {
                engine.InitializePlugins(context, out string workingSet);

                // FAUTHOR belongs to the skipped TitleOnCreate, and StatusForModules declares no
                // fields, so only FTITLE appears.
                Assert.Equal("<ishfields><ishfield name=\"FTITLE\" level=\"logical\" /></ishfields>", workingSet);

                engine.RunPlugins();
                engine.SubmitAddedTasks();
            }

            // TitleOnCreate also writes FTITLE, so "Updated title" shows it did not run.
            Assert.Equal("Updated title", context.GetStringFieldValue("FTITLE", IshLevel.Logical));
            Assert.Equal("Draft", context.GetStringFieldValue("FSTATUS", IshLevel.Logical));
            // The seeded value survives in the original map, which is what makes both change
            // checks below true.
            Assert.Equal("Old title", context.GetOriginalStringFieldValue("FTITLE", IshLevel.Logical));
            Assert.True(context.IsFieldValueChanged("FTITLE", IshLevel.Logical));
            Assert.True(context.IsObjectChanged());
            Assert.Equal(1, context.SubmitAddedTasksCalls);
        }

        [Fact]
        public void RunPlugins_TwiceOnOneEngine_IsRejected()
        {
            var context = new FakePluginEngineContext(CurrentAction.Update, IshType.ISHModule, "GUID-W");
            context.SetOriginal("FTITLE", IshLevel.Logical, "Old title");
            using (var engine = new WritePluginEngine(Configuration(), new FakePluginFactory(typeof(FakeSetFieldValuePlugin))))
            {
                engine.InitializePlugins(context, out _);
                engine.RunPlugins();
                // A second RunPlugins on the same engine throws instead of running the plugins
                // again.
                Assert.Throws<RalreRaInvalidOperationException>(() => engine.RunPlugins());
            }
        }

        [Fact]
        public void Initialize_WithUnknownHandler_FailsPluginInitialization()
        {
            var document = new XmlDocument();
            // No type in the factory's catalog exports NoSuchHandler, so the lookup for it finds
            // nothing.
            document.LoadXml("<ralreRaPluginConfig><write><body><plugin name=\"Missing\" handler=\"NoSuchHandler\"/></body></write></ralreRaPluginConfig>");
            var context = new FakePluginEngineContext(CurrentAction.Update, IshType.ISHModule, "GUID-W");
            using (var engine = new WritePluginEngine(document, new FakePluginFactory(typeof(FakeSetFieldValuePlugin))))
            {
                // The missing handler fails during InitializePlugins, not when the engine is
                // constructed.
                Assert.Throws<PluginInitializationFailureException>(() => engine.InitializePlugins(context, out _));
            }
        }
    }
}
