/*
 * Covers account rules: display name and password checks, how permission fields map to an admin
 * rank, badges and news rights, medal ordering, hashing helpers, avatar URLs, a persisted settings
 * flag, and the file names used by self-update. Validators return an error key, or an empty string
 * when the input passes.
 */
namespace QuabeVio.Tests;

public class SharedAccountTests
{
    [Fact]
    public void NameAndPasswordRules()
    {
        // " x" fails as too short rather than for its leading space, so the length check comes
        // first.
        Assert.Equal("display_name_too_short", DisplayNameRules.Validate(" x"));
        Assert.Equal("display_name_starts_with_space", DisplayNameRules.Validate(" abcd"));
        Assert.Equal("display_name_invalid_characters", DisplayNameRules.Validate("ab#cd"));
        Assert.Equal("display_name_no_letters_or_digits", DisplayNameRules.Validate("_-._"));
        Assert.Equal("", DisplayNameRules.Validate("Ma_Po"));
        // Ma_Po and mapo collide once case and the underscore are set aside.
        Assert.True(DisplayNameRules.ConformedNameCollides("Ma_Po", "mapo"));
        Assert.Equal("password_too_short", PasswordRules.Validate("abc"));
        Assert.True(PasswordRules.IsValid("long enough"));
    }

    [Fact]
    public void PermissionsDecideRankBadgesAndNewsAuthoring()
    {
        var player = new PlayerAccount { Uuid = "p1" };
        Assert.Equal(AdminRank.Player, player.GetAdminRank());
        Assert.Empty(player.GetBadges());
        // Null is passed for the author, and with no permissions the call still returns false
        // without throwing.
        Assert.False(player.MayAuthorNewsPost("news", null!));

        var admin = new PlayerAccount { Uuid = "a1", ArenaEditPermissions = ["*"], TwitchChannel = "tv", TwitchChannelVerified = true, SpecialBadges = ["tournament_1st"] };
        Assert.Equal(AdminRank.GeneralAdmin, admin.GetAdminRank());
        // The badges come in this order: manager from the '*' permission, twitch for a verified
        // channel, then the special badges in their stored order.
        Assert.Equal(["manager", "twitch", "tournament_1st"], admin.GetBadges());
        Assert.True(admin.MayAuthorNewsPost("news", "someone"));
        // A general admin may post plain news for anyone, but the mod_news kind is still refused.
        Assert.False(admin.MayAuthorNewsPost("mod_news", null!));

        var organizer = new PlayerAccount { Uuid = "o1", SystemPermissions = new() { OrganizeTournaments = true } };
        Assert.Equal(["event_organizer"], organizer.GetBadges());
        // An organizer may post news only as themselves, and the author id matches without regard
        // to case, O1 against o1.
        Assert.True(organizer.MayAuthorNewsPost("news", "O1"));
        Assert.False(organizer.MayAuthorNewsPost("news", "other"));
        // AuthInfo carries the uuid with an empty second value.
        Assert.Equal(new PlayerAuthenticationInfo("o1", ""), organizer.AuthInfo());

        Assert.Equal(AdminRank.ArenaAdmin, new PlayerAccount { SystemPermissions = new() { EditReports = true } }.GetAdminRank());
    }

    [Fact]
    public void MedalsFillFromPinsThenByTrackAndPlace()
    {
        string[] held = ["cw_season_1st", "tournament_2nd", "qm_season_1st", "tournament_1st", "tournament_1st"];
        // The duplicate tournament_1st appears once, and every first place comes before the second
        // place.
        Assert.Equal(["tournament_1st", "qm_season_1st", "cw_season_1st", "tournament_2nd"], MedalOrder.AutoMedalOrder(held));
        // Held pins come first, and qm_season_3rd and founder are skipped because they are not
        // held. The free slot is then filled in automatic order, stopping at the limit of 2.
        Assert.Equal(["cw_season_1st", "tournament_1st"], MedalOrder.MedalsToShow(held, ["cw_season_1st", "qm_season_3rd", "founder"], 2));
        Assert.Equal((1, 2), MedalOrder.BestInTrack(held, SpecialBadgeKinds.TournamentByPlace));
        Assert.Equal(("Gold", "Bronze", 5), (AchievementTiers.Name(3), AchievementTiers.Name(6), AchievementTiers.Clamp(7)));
    }

    [Fact]
    public void HashesFilesAvatarsAndSettings()
    {
        // These are the standard SHA-256 and MD5 digests of "abc", in lower-case hex.
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", SecurityUtils.GetStringSha256Hash("abc"));
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileUtils.GetFileMd5Hash(file));
        File.Delete(file);

        Assert.Equal("https://files.site.example/avatars/abc.png", AvatarUrl.For("abc", true));
        Assert.Equal("https://files.site.example/avatars/default_avatar.png", AvatarUrl.For("abc", false));
        // The server id maps to its own server.png image.
        Assert.Equal("https://files.site.example/avatars/server.png", AvatarUrl.For("server", true));

        // The default is returned while the key is unset. SetBool then persists the value in a
        // file under TestSetup.AppData, as the last assertion checks.
        Assert.True(ArenaSharedSettings.GetBool(ArenaSharedSettings.SingleCoreKey, true));
        ArenaSharedSettings.SetBool(ArenaSharedSettings.SingleCoreKey, false);
        Assert.False(ArenaSharedSettings.GetBool(ArenaSharedSettings.SingleCoreKey, true));
        Assert.StartsWith(TestSetup.AppData, ArenaSharedSettings.SettingsPath);
    }

    [Fact]
    public void SelfUpdateFilesNameTheNewImageAndCleanUpItsLeftovers()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string exe = Path.Combine(dir, "Studio.exe"), image = Path.Combine(dir, "Studio.new.exe");
        // NewPathFor puts .new before the extension and leaves a path already ending in .new.exe
        // as it is. CanonicalPathFor removes it again.
        Assert.Equal(image, SelfUpdateFiles.NewPathFor(exe));
        Assert.Equal(image, SelfUpdateFiles.NewPathFor(image));
        Assert.Equal(exe, SelfUpdateFiles.CanonicalPathFor(image));
        Assert.True(SelfUpdateFiles.IsStagedImage(image));
        Assert.False(SelfUpdateFiles.IsStagedImage(exe));

        // A unique label keeps this test's staging directory apart from any other.
        string label = "QuabeVio test " + Guid.NewGuid();
        Directory.CreateDirectory(SelfUpdateFiles.StagingDirectoryFor(label));
        File.WriteAllText(image, "old");
        // Running as the .new image keeps it; running as the installed build removes it.
        SelfUpdateFiles.CleanUpLeftovers(image, label);
        Assert.True(File.Exists(image));
        SelfUpdateFiles.CleanUpLeftovers(exe, label);
        Assert.False(File.Exists(image));
        // Cleanup run from the installed path also deletes the staging directory for the label.
        Assert.False(Directory.Exists(SelfUpdateFiles.StagingDirectoryFor(label)));
    }
}
