using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// List of required current fields.
    /// </summary>
    public class IshRequiredCurrentFields : BaseIshFields<IshRequiredCurrentField>
    {
        #region public indexer ishFields[fieldElement] which is efficient for field discovery
        /// <summary>
        /// Very quick GetValue for registered IshFields, where exact fieldElement and ishLevel match on the IshField, does not add a new IshField.
        /// Internal indexer, do not use outside of BorderControlServices, it does not throw SystemException in case of faulty use!
        /// </summary>
        public IshRequiredCurrentField this[string fieldElement, ISHLevel ishLevel, IshValueType ishValueType] { get { return this.IshFields[IshField.GenerateKey(fieldElement, ishLevel)]; } }
        #endregion

        #region public static IshRequiredCurrentFields Empty
        /// <summary>
        /// When an IshRequiredCurrentFields instance is required while no metadata is available Empty returns an empty <see cref="IshRequiredCurrentFields"/> instance.
        /// </summary>
        static public IshRequiredCurrentFields Empty
        {
            // A new instance on each call, so callers may modify it without affecting anyone else.
            get { return new IshRequiredCurrentFields(); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor without arguments.
        /// </summary>
        public IshRequiredCurrentFields()
        {
        }
        /// <summary>
        /// Constructor based on an XML string.
        /// </summary>
        /// <param name="xmlIshFields">Xml string containing an optional ishfields container.</param>
        public IshRequiredCurrentFields(string xmlIshFields)
            : base(xmlIshFields)
        {
        }
        #endregion

        #region Implement CreateFieldInstance
        /// <summary>
        /// Implementation of the abstract base method, creates an IshRequiredCurrentField.
        /// </summary>
        protected override IshRequiredCurrentField CreateFieldInstance(XPathNavigator documentNavigator)
        {
            return new IshRequiredCurrentField(documentNavigator);
        }
        #endregion

        #region Override AddIshField() to throw an exception if an attempt is made to add the same field twice
        /// <summary>
        /// Adds the IshRequiredCurrentField to the list IshFields if not already there. Is identified by Element and IshLevel.
        /// </summary>
        /// <param name="ishField">IshRequiredCurrentField to add</param>
        protected override void AddIshField(IshRequiredCurrentField ishField)
        {
            // A repeated Element and level key throws ObjectAlreadyExistException instead of being
            // ignored.
            if (this.IshFields.ContainsKey(ishField.Key))
                throw new ObjectAlreadyExistException(ishField.Key);
            base.AddIshField(ishField);
        }
        #endregion
    }
}
