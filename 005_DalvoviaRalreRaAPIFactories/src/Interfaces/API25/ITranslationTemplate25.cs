using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 TranslationTemplate service that the factory hands out.
    /// </summary>
    public interface ITranslationTemplate25 : IBaseAPI25
    {
        void Retrieve(out string xmlTranslationTemplateList);
        string Retrieve();
        void Create(string xmlTranslationTemplateList);
        void Delete();
        void Delete(string translationJobType, string alias);
    }
}
