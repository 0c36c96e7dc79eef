using System.Collections.Generic;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// The revision log of a component object as a list of items.
    /// </summary>
    public class IshRevisionInformation
    {
        public IList<IshRevisionInformationItem> Items { get; } = new List<IshRevisionInformationItem>();

        public IshRevisionInformation(IshObjectComponent ishObjectComponent)
        {
            foreach (var item in ishObjectComponent.ComponentLanguage.RevisionInformation)
            {
                Items.Add(new IshRevisionInformationItem(item.RevisionId, item.Sequence, item.DateTime, item.UserName, item.Status, item.FromStatus));
            }
        }
    }
}
