using Xunit;

// The code under test keeps its state in static lists, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
