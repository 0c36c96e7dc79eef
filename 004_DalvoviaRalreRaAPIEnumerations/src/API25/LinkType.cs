namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Determines if there is a link of the specified type between logical objects
    /// </summary>    
    public enum LinkType
    {
        /// <summary>
        /// This value determines if there is a link between two logical objects (provided in the <see cref="IRepository.DoLinkTypesExist"/> method overloads or in the <see cref="DoLinkTypesExistCommand"/> class) 
        /// representing a link of <see cref="ISHLinkType.ISHContentRef"/> type (which includes any type of content link - containment, content reference, conref, keyref and content-key reference)
        /// </summary>
        ContentLink = 0,

        /// <summary>
        /// This value determines if there is a link between two logical objects (provided <see cref="IRepository.DoLinkTypesExist"/> method overrides or in the <see cref="DoLinkTypesExistCommand"/> class) representing hyper link of <see cref="HyperLink" /> type
        /// </summary>
        HyperLink = 1,

        /// <summary>
        /// This value determines if there is a link between two logical objects (provided in the <see cref="IRepository.DoLinkTypesExist"/> method overloads or in the <see cref="DoLinkTypesExistCommand"/> class) 
        /// representing links of all types
        /// </summary>
        All = 2
    }
}
