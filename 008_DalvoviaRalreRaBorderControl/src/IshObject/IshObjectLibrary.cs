/*
 * Exposes the library component as an ISH object built from a navigator, logical, version object,
 * library object or revision object. Every constructor only forwards its argument to
 * IshObjectComponent, so all behaviour comes from that base.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects.Library;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectLibrary : IshObjectComponent
    {
        public IshObjectLibrary(XPathNavigator documentNavigator) : base(documentNavigator)
        { }

        public IshObjectLibrary(LibraryLogical logical) : base(logical)
        { }

        public IshObjectLibrary(LibraryVersionObject versionObject) : base(versionObject)
        { }

        public IshObjectLibrary(LibraryObject libraryObject) : base(libraryObject)
        { }

        public IshObjectLibrary(LibraryRevisionObject libraryRevisionObject) : base(libraryRevisionObject)
        { }
    }
}
