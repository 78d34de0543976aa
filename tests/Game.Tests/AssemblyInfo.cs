// The game keeps its managers in static fields (Global, IGlobal) and the engine stand-in one scene, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
