/*
 * Exposes a reusable object component as an ISH object from one of five sources: an XPath
 * navigator, logical, version object, reusable object or revision object. Every constructor simply
 * forwards its argument to IshObjectComponent, which provides the title, fields and XML handling.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectReusableObject : IshObjectComponent
    {
        public IshObjectReusableObject(XPathNavigator documentNavigator) : base(documentNavigator)
        { }

        public IshObjectReusableObject(ReusableObjectLogical logical) : base(logical)
        { }

        public IshObjectReusableObject(ReusableObjectVersionObject versionObject) : base(versionObject)
        { }

        public IshObjectReusableObject(ReusableObjectObject reusableObjectObject) : base(reusableObjectObject)
        { }

        public IshObjectReusableObject(ReusableObjectRevisionObject reusableObjectRevisionObject) : base(reusableObjectRevisionObject)
        { }
    }
}
