// The add-in keeps its state in statics (AppState, the registry settings), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
