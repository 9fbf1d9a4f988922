using Xunit;

namespace LanraRio.Tests
{
    /// <summary>
    /// The Android stand-in's settings, UI thread and screen are process-wide, so the test classes
    /// that use them run one at a time and apart from every other class.
    /// </summary>
    [CollectionDefinition("Android", DisableParallelization = true)]
    public class AndroidCollection
    {
    }
}
