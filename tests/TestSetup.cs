using Xunit;

// The Android stand-in keeps one UI thread, screen and data folder per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
