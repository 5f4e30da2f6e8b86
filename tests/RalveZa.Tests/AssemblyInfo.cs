using Xunit;

// The engine stand-in keeps one global player loop, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
