/*
 * Holds an action's name, set once by the constructor.
 */
namespace Dalvovia.RalreRa.BorderControl.Validation
{
    public class IshAction
    {
        public IshAction(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
