using Xunit;

// The engine stand-in is one player per process: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
