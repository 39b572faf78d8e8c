using Xunit;

// The engine stand-in holds one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
