/*
 * Declares name validation controlled by an empty-allowed flag and a StringConformMode.
 */
namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    public interface IValidateHelper
    {
        string ValidateName(string objectName, string name, bool allowEmpty, StringConformMode stringConformMode);
    }
}
