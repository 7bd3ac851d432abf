/*
 * Checks that image names quoted in the app's sources exist as compiled resources, and that the
 * station WAV reaches the output folder.
 */
using Xunit;
using System.Resources;
using System.Text.RegularExpressions;
using RenneRen;

namespace RenneRen.Tests;

public class AssetTests
{
    /// <summary>
    /// Walks up from the test output folder to the first ancestor containing src/RenneRen.csproj;
    /// if none does, the dereference throws.
    /// </summary>
    static string SourceFolder()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "src", "RenneRen.csproj"))) dir = dir.Parent;
        return Path.Combine(dir!.FullName, "src");
    }

    [Fact]
    public void EveryNamedImageIsAResourceAndTheStationWavIsInTheOutput()
    {
        using var stream = typeof(SpeechController).Assembly.GetManifestResourceStream("RenneRen.g.resources")!;
        var keys = new HashSet<string>();
        using (var reader = new ResourceReader(stream))
            foreach (System.Collections.DictionaryEntry entry in reader) keys.Add((string)entry.Key);

        // A pack URI naming Assets/ maps to "assets/", and a bare quoted file name maps to
        // "assets/components/"; names are lowercased to match the resource keys.
        var named = Directory.GetFiles(SourceFolder(), "*.cs")
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"(?:pack://application:,,,/(Assets/))?([A-Za-z0-9_]+\\.(?:png|jpg))\""))
            .Select(m => (m.Groups[1].Success ? "assets/" : "assets/components/") + m.Groups[2].Value.ToLowerInvariant())
            .Distinct().ToList();
        // Guards against the regex matching nothing, which would let the final check pass
        // vacuously.
        Assert.Contains("assets/meldanix_software_works_logo.png", named);
        Assert.Contains("assets/components/rf_inductor_types_photo.jpg", named);
        Assert.All(named, name => Assert.Contains(name, keys));

        var wav = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "Audio", "meldanix_radio_761_am.wav"));
        Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        Assert.Equal("WAVE", System.Text.Encoding.ASCII.GetString(wav, 8, 4));
    }
}
