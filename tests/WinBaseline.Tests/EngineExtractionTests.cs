using Win11Debloater.Services;
using Xunit;

namespace Win11Debloater.Tests;

public class EngineExtractionTests
{
    [Fact]
    public void EnsureExtracted_WritesTheScript_AndRepairsAChangedCopy()
    {
        Sandbox.FreshAppData();

        EmbeddedEngineExtractor.EnsureExtracted();
        var original = File.ReadAllText(EmbeddedEngineExtractor.ScriptPath);
        Assert.Contains("LOGPATH:", original);

        File.WriteAllText(EmbeddedEngineExtractor.ScriptPath, "tampered");
        EmbeddedEngineExtractor.EnsureExtracted();
        Assert.Equal(original, File.ReadAllText(EmbeddedEngineExtractor.ScriptPath));
    }
}
