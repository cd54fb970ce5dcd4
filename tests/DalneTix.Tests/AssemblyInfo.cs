using Xunit;

// Each game run takes the machine's two cores, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
