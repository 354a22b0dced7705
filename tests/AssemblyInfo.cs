using Xunit;

// GlobalData and the current culture are shared by every test, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
