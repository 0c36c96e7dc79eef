/*
 * Represents an ISH object that could not be resolved, starting from either a string reference or
 * a numeric language reference. It is always read-only and has an empty title. Both
 * AppendIshFieldsXml overloads write nothing, and reading IshFields throws
 * ObjectNotInitializedException.
 */
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectNotFound : BaseIshObject
    {
        private readonly string _lngRef;
        public override string ObjectTitle => string.Empty;
        public override IshFields IshFields => throw new ObjectNotInitializedException(string.Empty, "IshFields");

        public IshObjectNotFound(string ishRef) : base(ISHType.ISHNotFound, ishRef)
        {
            _lngRef = string.Empty;
        }

        /// <summary>
        /// With a numeric reference, ishref is empty and the number is written as ishlngref
        /// instead.
        /// </summary>
        public IshObjectNotFound(long lngRef) : base(ISHType.ISHNotFound, string.Empty)
        {
            _lngRef = IshConverter.ToString(lngRef);
        }

        protected override bool GetReadOnly()
        {
            return true;
        }

        public override void AppendIshFieldsXml(ref IshXmlWriter xmlWriter)
        { }

        public override void AppendIshFieldsXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata, IFieldValueResolver valueResolver = null)
        { }

        public override void InitializeXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishobject");
            xmlWriter.WriteAttributeString("ishref", IshRef);
            // An empty _lngRef marks the string constructor, so ishlngref is left out.
            if (_lngRef != string.Empty)
                xmlWriter.WriteAttributeString("ishlngref", _lngRef);
            xmlWriter.WriteAttributeString("ishtype", IshType.ToStringFast());
        }
    }
}
