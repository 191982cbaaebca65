// Tests that start the app share process-wide state (Device, DependencyService, Application.Current).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
