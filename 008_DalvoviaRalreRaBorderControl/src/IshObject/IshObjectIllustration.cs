/*
 * Wraps an illustration component as an ISH object built from one of five sources: an XPath
 * navigator, a logical, a version object, a language-level object or a revision object. Each typed
 * constructor hands its input to the IshObjectComponent base and fills the levels it can reach by
 * walking up the chain. Levels below the starting one stay null. GetObjectTitle adds a title part
 * only for the levels that were filled.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components.ComponentObjects.Illustration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectIllustration : IshObjectComponent
    {
        /// <summary>
        /// Set by every constructor except the XPathNavigator one, and GetObjectTitle reads FTITLE
        /// from it.
        /// </summary>
        private readonly IllustrationLogical _logical;
        private readonly IllustrationVersion _version;
        private readonly IllustrationLanguage _language;
        private readonly IllustrationVersionObject _versionObject;
        private readonly IllustrationObject _illustrationObject;
        private readonly IllustrationRevisionObject _illustrationRevisionObject;

        public IshObjectIllustration(XPathNavigator documentNavigator) : base(documentNavigator)
        { }

        public IshObjectIllustration(IllustrationLogical logical) : base(logical)
        {
            _logical = logical;
        }

        public IshObjectIllustration(IllustrationVersionObject versionObject) : base(versionObject)
        {
            _versionObject = versionObject;
            _logical = _versionObject.Logical;
            _version = _versionObject.Version;
        }

        public IshObjectIllustration(IllustrationObject illustrationObject) : base(illustrationObject)
        {
            _illustrationObject = illustrationObject;
            _versionObject = _illustrationObject.VersionObject;
            _logical = _versionObject.Logical;
            _version = _versionObject.Version;
            _language = _illustrationObject.Language;
        }

        /// <summary>
        /// The deepest entry point reaches every level through ComponentObject and then
        /// VersionObject.
        /// </summary>
        public IshObjectIllustration(IllustrationRevisionObject illustrationRevisionObject) : base(illustrationRevisionObject)
        {
            _illustrationRevisionObject = illustrationRevisionObject;
            _illustrationObject = illustrationRevisionObject.ComponentObject;
            _versionObject = _illustrationObject.VersionObject;
            _logical = _versionObject.Logical;
            _version = _versionObject.Version;
            _language = _illustrationObject.Language;
        }

        /// <summary>
        /// Returns null when the logical has no FTITLE. For example, FTITLE "Wiring", version "2"
        /// and language "en" with resolution "High" give "Wiring v.2 - en High", while a
        /// logical-only object gives just "Wiring".
        /// </summary>
        protected override string GetObjectTitle()
        {
            if (!_logical.FieldValues.TryGetValue("FTITLE", out FieldValue title))
                return null;

            var objectName = title.ToString();
            if (_version != null)
                objectName += string.Format(" v.{0}", _version.Version);
            if (_language != null)
                objectName += $" - {_language.DocumentLanguage} {_language.Resolution}";

            return objectName;
        }
    }
}
