/*
 * Tests plural category selection, the ICU-style message formatter, and the Loc lookups, including
 * a translation overlay in AppData and the stored language choice. Loc keeps the current language
 * in static state, so the overlay test sets it back to English in a finally block.
 */
using System.Globalization;

namespace QuabeVio.Tests;

public class SharedLocalizationTests
{
    [Fact]
    public void PluralRulesFollowEachFamily()
    {
        // Under East Slavic rules, 1 is one, 22 ends in 2 so it is few, 11 is a teen so it is
        // many, 27 is many, and a fraction is other.
        Assert.Equal([PluralCategory.One, PluralCategory.Few, PluralCategory.Many, PluralCategory.Many, PluralCategory.Other],
            new[] { 1, 22, 11, 27, 1.5 }.Select(n => PluralRules.Select(PluralFamily.EastSlavic, n)));
        Assert.Equal(PluralCategory.Few, PluralRules.Select(PluralFamily.Polish, 22));
        // French uses many for a round million such as 2,000,000.
        Assert.Equal(PluralCategory.Many, PluralRules.Select(PluralFamily.French, 2000000));
        // Czech puts fractions in many.
        Assert.Equal(PluralCategory.Many, PluralRules.Select(PluralFamily.Czech, 1.5));
    }

    [Fact]
    public void MessageFormatterHandlesPluralSelectQuotesAndMissingArguments()
    {
        var en = CultureInfo.GetCultureInfo("en");
        string Format(string p, object args) => MessageFormatter.Format(p, MessageFormatter.ToArgs(args), PluralFamily.OnePlusOther, en);
        const string games = "{n, plural, =0 {no games} one {# game} other {# games}}";
        // =0 wins over the category keywords, # prints the number in the culture's format, and the
        // argument N matches n without regard to case.
        Assert.Equal(("no games", "1 game", "1,234 games"), (Format(games, new { n = 0 }), Format(games, new { n = 1 }), Format(games, new { N = 1234 })));
        Assert.Equal("she", Format("{g, select, f {she} other {they}}", new { g = "f" }));
        // Single quotes make the braces inside them literal.
        Assert.Equal("{x} is 5", Format("'{x}' is {x}", new { x = 5 }));
        // An argument that is not supplied leaves its placeholder as written.
        Assert.Equal("hi {who}", Format("hi {who}", new { other = 1 }));
    }

    [Fact]
    public void LocReadsTheShippedTableSwitchesLanguageAndKeepsTheChoice()
    {
        Assert.Equal("Rating change", Loc.T("rating.title"));
        Assert.Equal("3 packages", Loc.T("ws.lib.count", new { n = 3 }));
        // An unknown key comes back as the key itself.
        Assert.Equal("missing.key", Loc.T("missing.key"));
        Assert.Equal("x Rating change y", Loc.Splice("x {rating.title} y"));
        // Text in braces that contains a space is returned unchanged.
        Assert.Equal("{a b}", Loc.Resolve("{a b}"));

        // A translation overlay in AppData is laid over English key by key.
        string overlay = Path.Combine(LanguageStore.DirectoryPath, "translations");
        Directory.CreateDirectory(overlay);
        File.WriteAllText(Path.Combine(overlay, "de.json"), "{\"rating.title\":\"Wertungsänderung\",\"_note\":\"skipped\"}");
        // de-AT is reduced to the de language.
        Loc.SetLanguage("de-AT");
        try
        {
            Assert.Equal("de", Loc.CurrentCode);
            Assert.Equal("Wertungsänderung", Loc.T("rating.title"));
            // A key that the overlay lacks falls back to English.
            Assert.Equal("Result: win", Loc.T("rating.cwResultWin"));
            // The _note entry is not loaded as a key.
            Assert.False(Loc.HasKey("_note"));
            // The stored choice begins with the code and a bar, and ReadExplicitChoiceWithTime
            // below reads it back with its time.
            Assert.StartsWith("de|", File.ReadAllText(LanguageStore.FilePath));
            Assert.Equal("de", LanguageStore.ReadExplicitChoice());
            Assert.Equal("Rating change", Loc.TIn("en", "rating.title"));

            // The newer of the machine's and the account's choice wins.
            Assert.Null(Loc.ApplyAccountLanguage("fr", long.MaxValue));
            Assert.Equal("fr", Loc.CurrentCode);
            Assert.Equal(("fr", long.MaxValue), LanguageStore.ReadExplicitChoiceWithTime());
        }
        finally
        {
            // Restores English so that later tests see the shipped table.
            Loc.SetLanguage("en");
        }
        // A regional code falls back to its base language, and an unknown code gives null.
        Assert.Equal("pt", Languages.ByCode("pt-BR")!.Code);
        Assert.Null(Languages.ByCode("xx"));
        Assert.DoesNotContain(Languages.Selectable, l => l.Code == "qps");
    }
}
