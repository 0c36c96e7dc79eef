/*
 * Holds the status values for publication outputs as string constants. Each value is VPUBSTATUS
 * followed by the member name in uppercase, for example PublishedDraft becomes
 * VPUBSTATUSPUBLISHEDDRAFT, so callers compare statuses by exact text.
 */
namespace Dalvovia.Utilities.Names.Lovs
{
    public static class PublicationOutputStatusNames
    {
        public const string PublicationModified = "VPUBSTATUSPUBLICATIONMODIFIED";
        public const string PublishedDraft = "VPUBSTATUSPUBLISHEDDRAFT";
        public const string PublishedReleaseCandidate = "VPUBSTATUSPUBLISHEDRELEASECANDIDATE";
        public const string Publishing = "VPUBSTATUSPUBLISHING";
        public const string PublishingCancelled = "VPUBSTATUSPUBLISHINGCANCELLED";
        public const string PublishingFailed = "VPUBSTATUSPUBLISHINGFAILED";
        /// <summary>
        /// PublishPending and UnpublishPending differ only by the UN, as do Publishing and
        /// Unpublishing.
        /// </summary>
        public const string PublishPending = "VPUBSTATUSPUBLISHPENDING";
        public const string UnpublishPending = "VPUBSTATUSUNPUBLISHPENDING";
        public const string Released = "VPUBSTATUSRELEASED";
        public const string ToBePublished = "VPUBSTATUSTOBEPUBLISHED";
        public const string DeployingReleaseCandidate = "VPUBSTATUSDEPLOYINGRELEASECANDIDATE";
        public const string DeployingDraft = "VPUBSTATUSDEPLOYINGDRAFT";
        public const string Unpublishing = "VPUBSTATUSUNPUBLISHING";
        public const string UnpublishFailed = "VPUBSTATUSUNPUBLISHFAILED";
    }
}
