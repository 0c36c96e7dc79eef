namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Kind of an EDT: EdtDts is the XML EDT (element EDTXML), EdtEds any other.
    /// </summary>
    public enum EDTType
    {
        EdtDts,
        EdtEds,
        Structure
    }
}
