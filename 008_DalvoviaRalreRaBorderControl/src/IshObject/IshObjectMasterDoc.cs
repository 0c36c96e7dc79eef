/*
 * Exposes a master document component as an ISH object from any of five sources: navigator,
 * logical, version object, master doc object or revision object. Each constructor just passes its
 * argument to IshObjectComponent, which supplies all of the behaviour.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects.Master;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectMasterDoc : IshObjectComponent
    {
        public IshObjectMasterDoc(XPathNavigator documentNavigator) : base(documentNavigator)
        { }

        public IshObjectMasterDoc(MasterDocLogical logical) : base(logical)
        { }

        public IshObjectMasterDoc(MasterDocVersionObject versionObject) : base(versionObject)
        { }

        public IshObjectMasterDoc(MasterDocObject masterDocObject) : base(masterDocObject)
        { }

        public IshObjectMasterDoc(MasterDocRevisionObject masterDocRevisionObject) : base(masterDocRevisionObject)
        { }
    }
}
