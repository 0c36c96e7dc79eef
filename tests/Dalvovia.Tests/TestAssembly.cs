using Xunit;

// Several parts keep process-wide state (NLog's configuration, ProjectConfiguration.Current, the
// MEF container), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
