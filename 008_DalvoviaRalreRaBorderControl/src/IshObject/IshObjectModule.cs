/*
 * Lets a module component be built as an ISH object from a navigator, logical, version object,
 * module object or revision object. The constructors add nothing of their own, so
 * IshObjectComponent does all the work.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects.Module;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectModule : IshObjectComponent
    {
        public IshObjectModule(XPathNavigator documentNavigator) : base(documentNavigator)
        { }

        public IshObjectModule(ModuleLogical logical) : base(logical)
        { }

        public IshObjectModule(ModuleVersionObject versionObject) : base(versionObject)
        { }

        public IshObjectModule(ModuleObject moduleObject) : base(moduleObject)
        { }

        public IshObjectModule(ModuleRevisionObject moduleRevisionObject) : base(moduleRevisionObject)
        { }
    }
}
