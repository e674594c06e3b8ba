/*
 * Checks the shared text helpers by round trips and fixed expected strings: URL slugs, chat reply
 * wrapping, big emotes, chat IP keys, clan tag styles and names, clan war game references,
 * workshop request bodies, the report queue and notification text. Each test builds its input
 * inline and calls static helpers only, so no setup or teardown is needed.
 */
using QuabeVio.Shared.Data.Reports;

namespace QuabeVio.Tests;

public class SharedTextTests
{
    [Fact]
    public void SlugsRepliesAndEmotes()
    {
        // The bracketed tag and the punctuation drop out. Ligatures and accented or slashed
        // letters become plain ASCII (œ to oe, Æ to ae, ø to o), and the words join in lower case
        // with single hyphens.
        Assert.Equal("fp-coeur-de-lion-aeroskobing", UrlSlug.From("[FP] Cœur de Lion — Ærøskøbing!"));
        // The predicate reports "rohirrim" as taken, so the plain slug is refused and the first
        // numbered form, suffix 2, comes back.
        Assert.Equal("rohirrim-2", UrlSlug.Unique("Rohirrim", s => s == "rohirrim"));

        string wrapped = ChatReply.Wrap("Ann", "hello there", "hi!");
        // The wrapped form puts the quoted author and the quoted text in a braced header ahead of
        // the reply body, separated by semicolons.
        Assert.Equal("{reply;Ann;hello there}hi!", wrapped);
        Assert.True(ChatReply.TryUnwrap(wrapped, out var who, out var quoted, out var body));
        Assert.Equal(("Ann", "hello there", "hi!"), (who, quoted, body));
        // Text with no reply header passes through unchanged.
        Assert.Equal("plain", ChatReply.QuotableTextOf("plain"));

        // A big emote token is the name between colons, with a plus after the first colon.
        Assert.Equal(":+smile:", BigEmotes.Token("smile"));
        // A supporter keeps one big emote a message; others get the small form.
        Assert.Equal(":+smile: :wave:", BigEmotes.Normalize(":+smile: :+wave:", true));
        // Without supporter status even a single big emote loses its plus.
        Assert.Equal(":smile:", BigEmotes.Normalize(":+smile:", false));
    }

    [Fact]
    public void GameChatKeysAndClanTagStyles()
    {
        string key = GameChatText.IpKey("secret", "10.0.0.1");
        Assert.Matches("^[0-9a-f]{32}$", key);
        // An IPv4-mapped IPv6 address yields the same key as the bare IPv4 address.
        Assert.Equal(key, GameChatText.IpKey("secret", "::ffff:10.0.0.1"));
        // An empty secret gives an empty key instead of a hash.
        Assert.Equal("", GameChatText.IpKey("", "10.0.0.1"));

        var style = new ClanTagStyle { Supporter = true, Color = "#d4a574", Bold = true, Glow = true };
        // The encoding is S for supporter, then the colour in upper case, then b for bold and g
        // for glow; italic is off and adds nothing.
        Assert.Equal("S#D4A574bg", style.Encode());
        var back = ClanTagStyle.Parse("S#D4A574bg");
        Assert.Equal(("#D4A574", true, false, true), (back.Color, back.Bold, back.Italic, back.Glow));
        // An unreadable style string maps to the shared None instance itself, not to a new object.
        Assert.Same(ClanTagStyle.None, ClanTagStyle.Parse("x"));
        // Without the supporter flag, a colour alone encodes to nothing.
        Assert.Equal("", new ClanTagStyle { Color = "#FFFFFF" }.Encode());
        Assert.True(ClanTagStyle.IsReadable("#FFFFFF"));
        Assert.False(ClanTagStyle.IsReadable("#000000"));

        // One letter fails on length, a hyphen fails on characters, and three plain letters pass
        // with an empty code.
        Assert.Equal(("clans.errTagLength", "clans.errTagChars", ""), (ClanText.ValidateTag("A"), ClanText.ValidateTag("A-B"), ClanText.ValidateTag("abc")));
        // "Administrators" passes even though it begins with the same letters as the reserved
        // phrase's middle word.
        Assert.Equal(("clans.errNameReserved", ""), (ClanText.ValidateName("the admin team"), ClanText.ValidateName("Administrators")));
    }

    [Fact]
    public void ClanWarGameRefsRoundTrip()
    {
        // The game number goes in as 0, and the rating list holds id, rating and change entries
        // joined by colons and separated by semicolons.
        string v = ClanWarGameRef.Format("s1", 0, "AAA", "BBB", "u1:1000:12;u2:990:-12");
        Assert.True(ClanWarGameRef.TryParse(v, out var game));
        // Passing 0 to Format reads back as game 1, so the parsed number is one above the
        // argument.
        Assert.Equal(("s1", 1, "AAA", "BBB"), (game.SeriesId, game.GameNumber, game.TagA, game.TagB));
        // RatingFor returns the rating and change for that player id; an id not in the list gives
        // zeros.
        Assert.Equal((990, -12), game.RatingFor("u2"));
        Assert.Equal((0, 0), game.RatingFor("nobody"));
        // Text that is not in the formatted shape makes TryParse return false instead of throwing.
        Assert.False(ClanWarGameRef.TryParse("garbage", out _));
    }

    [Fact]
    public void WorkshopRequestBodiesBuildParseAndValidate()
    {
        var f = new WorkshopRequestBody.Fields
        {
            ProjectName = "Edain", Game = 2, PackageType = 1, AuthorName = "Team", About = "A big mod",
            Links = "https://example.org", SizeBand = WorkshopRequestBody.SizeBands[1], DiscordHandle = "team#1", ConfirmsOwnership = true,
        };
        // An empty string means every field passed validation; failures come back as short codes.
        Assert.Equal("", WorkshopRequestBody.Validate(f));
        var back = WorkshopRequestBody.Parse(WorkshopRequestBody.Build(f));
        Assert.Equal((f.ProjectName, f.Game, f.PackageType, f.AuthorName, f.About, f.Links, f.SizeBand, f.DiscordHandle, true),
            (back.ProjectName, back.Game, back.PackageType, back.AuthorName, back.About, back.Links, back.SizeBand, back.DiscordHandle, back.ConfirmsOwnership));
        // With ownership unconfirmed, or with game 9, validation returns a code naming the failing
        // field.
        Assert.Equal("ownership_required", WorkshopRequestBody.Validate(f with { ConfirmsOwnership = false }));
        Assert.Equal("game_required", WorkshopRequestBody.Validate(f with { Game = 9 }));
    }

    [Fact]
    public void ReportQueueFindsTheReporterAnswerToATaggedAdminRequest()
    {
        // The admin comment starts with the information-request tag, which marks it as a question
        // to the reporter.
        var asked = new ReportInfoActionRecord(1_000_000, "admin", ReportQueue.InfoRequestedTag + " which game?");
        // The reporter's answer goes through MakeFollowUp with surrounding spaces, which BodyOf
        // later trims.
        var answer = new ReportInfoActionRecord(2_000_000, "me", ReportActionAuthor.MakeFollowUp(" the second "));
        var r = new ReportInfo("r1", 0, "me", "player", "u2", "", [asked, answer], false, "", ReportQueue.StatusInformationRequested);

        // The due time is the tagged request's timestamp plus 259,200,000 ms (72 hours): 1,000,000
        // + 259,200,000.
        Assert.Equal(1_000_000 + 259_200_000, ReportQueue.InfoReplyDueMs(r));
        Assert.True(ReportQueue.InQueue(r));
        // While the status is information requested, the report stays in the queue but asks for no
        // action.
        Assert.False(ReportQueue.NeedsAction(r));
        // Once the status is open, the tagged request comes back together with the reporter's
        // follow-ups after it.
        var (comment, followUps) = ReportQueue.NewInfoFromReporter(r with { Status = ReportQueue.StatusOpen })!.Value;
        Assert.Equal(asked, comment);
        Assert.Equal("the second", ReportActionAuthor.BodyOf(Assert.Single(followUps)));

        // An untagged admin comment above the answer links nothing.
        var plain = r with { Status = ReportQueue.StatusOpen, Actions = [new(1, "admin", "noted"), answer] };
        Assert.Null(ReportQueue.NewInfoFromReporter(plain));
        // The bracketed status prefix and everything from the line break on are removed.
        Assert.Equal("text", ReportActionAuthor.StripAdminStatusPrefix("[handled] text\nTrello: x"));
    }

    [Fact]
    public void NotificationTextResolvesThroughTheTableAndFallsBackToEnglish()
    {
        // A known key resolves to its English text when no arguments are given.
        Assert.Equal("Clan chat", NotificationText.Resolve("arena.chatSurfaceClan", null, "fallback"));
        // The JSON arguments fill the placeholder, here a score of 7.
        Assert.Equal("Rating after: 7", NotificationText.Resolve("rating.after", "{\"score\":7}", "fallback"));
        Assert.Equal("fallback", NotificationText.Resolve("no.such.key", null, "fallback"));
        // Unknown keys and unparsable argument JSON both return the given fallback instead of
        // throwing.
        Assert.Equal("fallback", NotificationText.Resolve("rating.after", "{broken", "fallback"));
        // A clan link is the word clan and a colon, followed by the id.
        Assert.Equal("clan:c1", NotificationLink.Clan("c1"));
    }
}
