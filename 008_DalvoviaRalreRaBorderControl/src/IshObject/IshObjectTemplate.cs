/*
 * Wraps a template as an IshObjectComponent, built either from a parsed xml navigator or from one
 * of four template component levels. Each constructor forwards its argument unchanged to the
 * matching base constructor. The argument's type alone selects which base constructor builds the
 * object. This class adds no state or behavior of its own.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects.Template;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// Template wrapper; constructors only forward the navigator or component level to
    /// IshObjectComponent.
    /// </summary>
    public class IshObjectTemplate : IshObjectComponent
    {
        public IshObjectTemplate(XPathNavigator documentNavigator) : base(documentNavigator)
        { }

        public IshObjectTemplate(TemplateLogical logical) : base(logical)
        { }

        public IshObjectTemplate(TemplateVersionObject versionObject) : base(versionObject)
        { }

        public IshObjectTemplate(TemplateObject templateObject) : base(templateObject)
        { }

        public IshObjectTemplate(TemplateRevisionObject templateRevisionObject) : base(templateRevisionObject)
        { }
    }
}
