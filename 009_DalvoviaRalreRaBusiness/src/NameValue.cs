namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// A name with its value, such as a list value's element and its label.
    /// </summary>
    public class NameValue
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
