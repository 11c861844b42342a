using Xunit;

// Mono's Windows Forms and GDI+ are not safe to drive from several test threads at once (the
// dialog and drawing tests crashed the test host now and then when classes ran side by side).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
