/*
 * Link kinds passed to ContainingLogicalId and GetChildren: content, hyper, or all.
 */
namespace Dalvovia.RalreRa.Business
{
    public enum IshLinkType { ContentLink = 0, HyperLink = 1, All = 2 };
}
