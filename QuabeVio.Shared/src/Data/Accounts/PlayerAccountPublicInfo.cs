/*
 * Holds the shareable view of a player: name, avatar flag, uuid, country, linked channels, badges,
 * and display extras such as donor, clan and rank fields. The constructor takes only the core
 * identity and the badges and sets every other field to a neutral default, so callers set the rest
 * through object initializers. Helpers wrap the view into an Online or Offline PlayerSocialStatus,
 * copy it with a new rank, or build a throwaway identity with a random name and uuid.
 */
using System;
using System.Collections.Generic;
using QuabeVio.Shared.Data.Socials;

namespace QuabeVio.Shared.Data.Accounts;

public struct PlayerAccountPublicInfo
{
    /// <summary>
    /// Each read returns a new all-empty view with its own badge list.
    /// </summary>
    public static PlayerAccountPublicInfo Empty
    {
        get { return new PlayerAccountPublicInfo("", "", false, "", "", "", new List<string>()); }
    }

    /// <summary>
    /// A fixed identity named System with uuid "server" and HasAvatar true, built anew on each
    /// read.
    /// </summary>
    public static PlayerAccountPublicInfo Server
    {
        get { return new PlayerAccountPublicInfo("System", "", true, "server", "", "", new List<string>()); }
    }

    public string DisplayName;
    public string LastDisplayName;
    public bool HasAvatar;
    public string Uuid;
    public string Country;
    public string TwitchChannel;
    public bool TwitchChannelVerified;
    public string AboutMe;
    public string DiscordHandle;
    public List<string> FavoriteGames;
    public string StreamingGame;   // game key being streamed (empty = not set)

    // Twitch live-stream display hints.
    public bool IsTwitchLive;
    public string TwitchStreamTitle;
    public int TwitchViewerCount;

    public List<string> Badges;

    public List<string> PinnedBadges;

    public List<string> NameRow;

    /// <summary>
    /// PlayerAccount.PublicInfo copies this from the account settings. The constructor leaves it
    /// null.
    /// </summary>
    public string NameRowMode;

    /// <summary>-1 = unset.</summary>
    public int RelevantRank;

    // Donor fields; defaults = no donor identity.
    public int DonorTier;
    public string DonorColorHex;
    public string DonorAccentHex;
    public string DonorBackgroundHex;
    public int DonorCumulativeAmountCents;

    public string YouTubeChannelId;
    public bool YouTubeChannelVerified;

    // Clan fields.
    public string ClanTag;
    public string ClanId;
    public string ClanStyle;

    /// <summary>
    /// Every field first gets a default so that none is left unassigned. The parameters then
    /// overwrite the core identity. badges is stored as given, so a null argument stays null.
    /// </summary>
    public PlayerAccountPublicInfo(string displayName, string lastDisplayName, bool hasAvatar, string uuid, string country, string twitchChannel, List<string> badges, int relevantRank = -1)
    {
        DisplayName = "";
        LastDisplayName = "";
        HasAvatar = false;
        Uuid = "";
        Country = "";
        TwitchChannel = "";
        AboutMe = "";
        DiscordHandle = "";
        FavoriteGames = new List<string>();
        StreamingGame = "";
        TwitchChannelVerified = false;
        IsTwitchLive = false;
        TwitchStreamTitle = "";
        TwitchViewerCount = 0;
        Badges = new List<string>();
        PinnedBadges = new List<string>();
        NameRow = null; NameRowMode = null;
        RelevantRank = -1;
        DonorTier = 0;
        DonorColorHex = null;
        DonorAccentHex = null;
        DonorBackgroundHex = null;
        DonorCumulativeAmountCents = 0;
        YouTubeChannelId = null; YouTubeChannelVerified = false;
        ClanTag = null; ClanId = null; ClanStyle = null;
        DisplayName = displayName;
        LastDisplayName = lastDisplayName;
        HasAvatar = hasAvatar;
        Uuid = uuid;
        Country = country;
        TwitchChannel = twitchChannel;
        Badges = badges;
        RelevantRank = relevantRank;
    }

    public bool IsDisplayNameValid()
    {
        return DisplayNameRules.IsAcceptableForPlay(DisplayName);
    }

    /// <summary>
    /// Shallow copy, so the copy shares its lists with the original.
    /// </summary>
    public PlayerAccountPublicInfo WithNewRelevantRank(int newRelevantRank)
    {
        var copy = this;
        copy.RelevantRank = newRelevantRank;
        return copy;
    }

    /// <summary>
    /// Offline and Online differ only in the status text. Arena and party are empty and every flag
    /// is false.
    /// </summary>
    public PlayerSocialStatus Offline()
    {
        return new PlayerSocialStatus(this, "Offline", "", "", false, false, false, false, false);
    }

    public PlayerSocialStatus Online()
    {
        return new PlayerSocialStatus(this, "Online", "", "", false, false, false, false, false);
    }

    /// <summary>
    /// Some words appear more than once, for example Optimistic three times and Modest and Radiant
    /// twice, so MakeRandom picks them more often.
    /// </summary>
    private static readonly List<string> FirstNames = new()
    {
        "Adorable", "Brave", "Charming", "Delightful", "Elegant",
        "Fearless", "Gracious", "Handsome", "Intelligent",
        "Joyful", "Kind", "Lively", "Magnificent", "Noble",
        "Optimistic", "Playful", "Quirky", "Radiant", "Sensible",
        "Thoughtful", "Unique", "Vivacious", "Wise", "Alluring",
        "Brilliant", "Creative", "Dazzling", "Enchanting", "Friendly",
        "Genuine", "Happy", "Ingenious", "Jovial", "Knowledgeable",
        "Loving", "Mischievous", "Nurturing", "Outgoing", "Passionate",
        "Quaint", "Resourceful", "Spirited", "Talented", "Upbeat",
        "Versatile", "Witty", "Youthful", "Zesty", "Affectionate",
        "Blissful", "Captivating", "Determined", "Energetic", "Fascinating",
        "Graceful", "Humble", "Inspiring", "Jubilant", "Kindhearted",
        "Modest", "Optimistic", "Patient", "Resilient", "Sincere",
        "Tranquil", "Vibrant", "Warmhearted", "Zealous", "Amiable",
        "Bright", "Compassionate", "Endearing", "Forgiving", "Honest",
        "Imaginative", "Joyous", "Kindred", "Modest", "Open-hearted",
        "Precious", "Radiant", "Sensitive", "Tender", "Unselfish",
        "Wholesome", "Zany", "Appreciative", "Charismatic", "Dynamic",
        "Exuberant", "Faithful", "Generous", "Harmonious", "Idealistic",
        "Jolly", "Kinetic", "Light-hearted", "Mellow", "Optimistic",
        "Peaceful"
    };

    /// <summary>
    /// Second part of the generated names, picked uniformly by MakeRandom.
    /// </summary>
    private static readonly List<string> Animals = new()
    {
        "Dog", "Cat", "Elephant", "Lion", "Tiger",
        "Giraffe", "Zebra", "Gorilla", "Hippopotamus", "Rhinoceros",
        "Cheetah", "Jaguar", "Leopard", "Panther", "Bear",
        "Panda", "Koala", "Kangaroo", "Wallaby", "Wombat",
        "Platypus", "Dingo", "Fox", "Wolf", "Coyote",
        "Jackal", "Hyena", "Meerkat", "Mongoose", "Otter",
        "Beaver", "Squirrel", "Chipmunk", "Mouse", "Hamster",
        "Rabbit", "Hare", "Deer", "Moose", "Caribou",
        "Antelope", "Gazelle", "Bison", "Buffalo", "Cow",
        "Bull", "Yak", "Sheep", "Goat", "Boar",
        "Warthog", "Baboon", "Monkey", "Chimpanzee", "Orangutan",
        "Gibbon", "Lemur", "Sloth", "Armadillo", "Anteater",
        "Pangolin", "Porcupine", "Hedgehog", "Shrew", "Bat",
        "Seal", "Sealion", "Walrus", "Dolphin", "Whale",
        "Shark", "Octopus", "Squid", "Cuttlefish", "Jellyfish",
        "Starfish", "Crab", "Lobster", "Shrimp", "Prawn",
        "Oyster", "Clam", "Mussel", "Caterpillar", "Butterfly",
        "Dragonfly", "Ladybug", "Beetle"
    };

    /// <summary>
    /// Random.Next excludes its upper bound. The indices therefore cover each list fully, and the
    /// suffix runs from 1000 to 9998, so it always has four digits. Example: Brave, Otter and 4821
    /// give BraveOtter4821. The view gets a new Guid as uuid, no avatar and no badges.
    /// </summary>
    public static PlayerAccountPublicInfo MakeRandom()
    {
        var firstName = FirstNames[Random.Shared.Next(0, FirstNames.Count)];
        var animal = Animals[Random.Shared.Next(0, Animals.Count)];
        var displayName = $"{firstName}{animal}{Random.Shared.Next(1000, 9999)}";
        return new PlayerAccountPublicInfo(displayName, "", false, Guid.NewGuid().ToString(), "", "", new List<string>());
    }
}
