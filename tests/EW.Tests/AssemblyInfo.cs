using Xunit;

// The tests share the configuration files under CommonApplicationData and the event database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
