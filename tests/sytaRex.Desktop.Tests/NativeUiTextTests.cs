using Xunit;
using System.Text.RegularExpressions;
using sytaRex.Desktop;

namespace sytaRex.Desktop.Tests;

public class NativeUiTextTests
{
    private static readonly string[] Languages = ["en-US", "pt-BR", "es", "de", "fr", "it"];

    /// <summary>
    /// Every literal key the desktop asks for, plus the keys the import progress names
    /// (PhysicalFailureReasonKey). en-US must hold each one, or Get throws at that call.
    /// </summary>
    private static IEnumerable<string> KeysAskedFor()
    {
        var source = new DirectoryInfo(AppContext.BaseDirectory);
        while (source is not null && !Directory.Exists(Path.Combine(source.FullName, "002_sytaRexDesktop"))) source = source.Parent;
        var files = Directory.EnumerateFiles(Path.Combine(source!.FullName, "002_sytaRexDesktop", "src"), "*.cs").Select(File.ReadAllText).ToArray();
        var keys = files.SelectMany(text => Regex.Matches(text, @"NativeUiText\.Get\([^,]+,\s*""(\w+)""\)").Select(match => match.Groups[1].Value))
            .Concat(files.SelectMany(text => Regex.Matches(text, @"""(importFailure\w+)""").Select(match => match.Groups[1].Value)))
            .Distinct().ToArray();
        Assert.Contains("exitConfirmTitle", keys);
        return keys;
    }

    [Fact]
    public void Every_key_the_desktop_asks_for_has_an_english_text()
    {
        foreach (var key in KeysAskedFor())
            Assert.False(string.IsNullOrWhiteSpace(NativeUiText.Get("en-US", key)), key);
    }

    [Fact]
    public void The_exit_and_import_texts_are_translated_in_every_language()
    {
        foreach (var key in new[] { "exitConfirmTitle", "exitConfirmMessage", "trayPauseBeforeExit", "importFailureSession", "importFailureItems" })
            Assert.Equal(Languages.Length, Languages.Select(language => NativeUiText.Get(language, key)).Distinct().Count());
    }

    [Fact]
    public void Unknown_or_regional_languages_and_missing_keys_fall_back_to_english()
    {
        var english = NativeUiText.Get("en-US", "trayExit");
        Assert.Equal(english, NativeUiText.Get("es-MX", "trayExit"));
        Assert.Equal(english, NativeUiText.Get("pt-br", "trayExit"));
        Assert.Equal(english, NativeUiText.Get(null!, "trayExit"));
        Assert.NotEqual(english, NativeUiText.Get("pt-BR", "trayExit"));
        Assert.Equal(NativeUiText.Get("en-US", "chooseStandaloneDownloadFolderTitle"), NativeUiText.Get("de", "chooseStandaloneDownloadFolderTitle"));
        Assert.Throws<KeyNotFoundException>(() => NativeUiText.Get("de", "noSuchKey"));
    }
}
