// The renderers of parallel tests share the thread pool with MudBlazor's popover timers, which
// then delay the dispatch of the tests' own events; one test at a time keeps each event in step.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
