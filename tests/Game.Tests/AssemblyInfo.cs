using Xunit;

// The engine stand-in keeps its scenes, time and prefs in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
