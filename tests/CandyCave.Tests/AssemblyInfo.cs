using Xunit;

// The game keeps static state (CandyCave.instance, the events, the engine's scene): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
