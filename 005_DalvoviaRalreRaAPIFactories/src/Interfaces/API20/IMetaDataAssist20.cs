using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20
{
    /// <summary>
    /// The operations of the API20 MetaDataAssist service that the factory hands out.
    /// </summary>
    public interface IMetaDataAssist20 : IBaseAPI20
    {
        void GetLOVValues(string lovId, out string[] outLovValues);
        void GetLOV(string lovId, out string outXmlLov);
    }
}
