namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    /// <summary>
    /// Marks a client model that XmlSerialization reads from and writes to XML through its
    /// card field and XPath mapping attributes.
    /// </summary>
    public interface ISerializableModel
    {
    }
}
