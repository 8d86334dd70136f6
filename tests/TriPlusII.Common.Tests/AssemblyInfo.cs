using Xunit;

// The library keeps its settings, log and caches in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
