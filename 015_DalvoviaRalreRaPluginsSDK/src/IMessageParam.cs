namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Data about a message parameter
    /// </summary>
    public interface IMessageParam
    {
        string Name { get; }
        /// <summary>
        /// Name and Value form one parameter of the message.
        /// </summary>
        string Value { get; }
    }
}
