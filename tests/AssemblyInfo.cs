using Xunit;

// The engine stand-in is one process-wide engine, as the device has one: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
