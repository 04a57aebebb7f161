using Xunit;

// The parts keep their state in static classes (the licence, the project database connection), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
