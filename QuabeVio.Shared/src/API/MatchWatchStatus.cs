/*
 * Build turns one match poll into a MatchWatchView: a state and label for each player, plus one
 * headline chosen by a fixed order of checks that each return early. It first computes shared
 * flags (live, series, allReady, hostOk, launching) that both the per-player states and the
 * headline checks use. The checks run in this order: live game, series grace or hold or countdown,
 * sessions off, missing draw, unready players, refused launch, army, patch, start gate, neutral
 * host, start presses. All text comes from the caller's t function, given a key and an anonymous
 * argument object. Clock formats a millisecond span as minutes and seconds.
 */
namespace QuabeVio.Shared.API;

/// <summary>
/// Turns one match answer into plain language: what every player is
/// doing and how long until the game launches.
/// </summary>
public static class MatchWatchStatus
{
    /// <summary>
    /// Countdown headlines get this literal placeholder as their time argument, and the matching
    /// deadline goes into DeadlineMs, so the text itself holds no time.
    /// </summary>
    public const string TimeToken = "{time}";

    public static string Clock(long ms)
    {
        // Negative spans clamp to zero and partial seconds round up, so 61001 ms becomes 62 s and
        // "1:02", and -500 ms becomes "0:00". Minutes are not capped, so one hour reads "60:00".
        ms = Math.Max(0, (ms + 999) / 1000);
        return $"{ms / 60}:{ms % 60:00}";
    }

    public static MatchWatchView Build(TournamentsApi.MatchPoll? poll, Func<string, object?, string> t)
    {
        var view = new MatchWatchView();
        var match = poll?.Match;
        // With no poll or no match, the view has only a headline: the player list stays empty and
        // the tone keeps its default.
        if (poll == null || match == null)
        {
            view.Headline = t("arena.watchNoStatus", null);
            return view;
        }

        var players = poll.Players ?? new List<TournamentsApi.MatchPlayerStatus>();
        var live = match.Status == "live";
        var series = poll.Series;
        var missing = new HashSet<string>(series?.Missing ?? new List<string>());
        // An empty roster counts as not all ready, so launching is false and no player can reach
        // NeedsStart or PressedStart.
        var allReady = players.Count > 0 && players.All(p => p.Ready);
        // A neutral host counts only when someone has volunteered and both sides have approved.
        var hostOk = !string.IsNullOrEmpty(poll.HostVolunteerUuid) && poll.HostApprovedA && poll.HostApprovedB;
        // This joins the conditions the later headline checks test, except the pre-draw check, so
        // players show start states only when those gates all pass.
        var launching = allReady
            && series == null
            && !poll.SessionsDisabled
            && string.IsNullOrEmpty(poll.LaunchNotice)
            && players.All(p => p.Picked && p.OnPatch)
            && (poll.NotOnPatch == null || poll.NotOnPatch.Count == 0)
            && poll.AllOnPatch
            && poll.StartGateOpen
            && (!poll.NeutralRequired || hostOk);
        // Null or empty names are dropped from the joined list, so the count n can exceed the
        // names shown.
        var joined = new Func<IEnumerable<TournamentsApi.MatchPlayerStatus>, string>(ps =>
            string.Join(", ", ps.Select(p => p.Name).Where(n => !string.IsNullOrEmpty(n))));

        // The server's next game number wins when it is positive; otherwise it is the total score
        // plus one, so a 2–1 score gives game 4.
        var gameNo = poll.NextGame != null && poll.NextGame.Game > 0
            ? poll.NextGame.Game
            : match.ScoreA + match.ScoreB + 1;
        foreach (var p in players)
        {
            // The first condition that fails picks the state. During a series, only NotBack or
            // Here apply, and a null name is looked up as an empty string in Missing.
            var state = live ? WatchPlayerState.InGame
                : series != null ? (missing.Contains(p.Name ?? "") ? WatchPlayerState.NotBack : WatchPlayerState.Here)
                : (!p.Ready && !p.Online) ? WatchPlayerState.Offline
                : !p.Ready ? WatchPlayerState.NotReady
                : !p.Picked ? WatchPlayerState.PickingArmy
                : !p.OnPatch ? WatchPlayerState.GettingPatch
                : launching ? (p.Started ? WatchPlayerState.PressedStart : WatchPlayerState.NeedsStart)
                : WatchPlayerState.Ready;
            // NotBack, Offline, NotReady, PickingArmy, GettingPatch and NeedsStart are left not
            // done.
            view.Players.Add(new WatchPlayer
            {
                Uuid = p.Uuid ?? "",
                Name = p.Name ?? "",
                Side = p.Side ?? "",
                State = state,
                Label = t(StateKey(state), null),
                Done = state is WatchPlayerState.InGame or WatchPlayerState.Here
                    or WatchPlayerState.Ready or WatchPlayerState.PressedStart,
            });
        }

        if (live)
        {
            view.Tone = WatchTone.Live;
            // The live headline always uses score plus one, not the server's NextGame number.
            view.Headline = t("arena.watchLive", new { n = match.ScoreA + match.ScoreB + 1 });
            return view;
        }
        if (series != null)
        {
            // In the grace phase the missing names are joined as given, with no filtering of empty
            // entries.
            if (series.Phase == "grace")
            {
                view.Tone = WatchTone.Problem;
                view.DeadlineMs = series.GraceDeadlineMs;
                view.Headline = t("arena.tsWaitingFor", new { who = string.Join(", ", series.Missing ?? new List<string>()), time = TimeToken });
                view.Detail = t("arena.tsWaitingForSub", null);
                return view;
            }
            // A null or unrecognised hold gives no key and falls through to the launch countdown.
            var key = HoldKey(series.Hold);
            if (key != null)
            {
                view.Tone = WatchTone.Waiting;
                view.Headline = t(key, null);
                // Only the neutral-host hold adds a detail line naming who still has to approve.
                if (series.Hold == "need_neutral_host") view.Detail = NeutralOfferDetail(poll, players, t);
                return view;
            }
            view.Tone = WatchTone.Good;
            view.DeadlineMs = series.LaunchAtMs;
            view.Headline = t(series.Replay ? "arena.tsReplayIn" : "arena.tsNextGameIn", new { n = gameNo, time = TimeToken });
            return view;
        }
        if (poll.SessionsDisabled)
        {
            view.Tone = WatchTone.Problem;
            view.Headline = t("arena.tsHoldSessions", null);
            return view;
        }
        if (poll.PreDraw != null && poll.PreDraw.Missing)
        {
            view.Tone = WatchTone.Waiting;
            view.Headline = t("arena.tsHoldDraw", null);
            return view;
        }
        // Offline players are the part of the unready players who are also not online, and they
        // are shown only as the detail under the unready headline.
        var offline = players.Where(p => !p.Ready && !p.Online).ToList();
        var notReady = players.Where(p => !p.Ready).ToList();
        if (notReady.Count > 0)
        {
            view.Tone = WatchTone.Waiting;
            view.Headline = t("arena.watchWaitReady", new { who = joined(notReady), n = notReady.Count });
            if (offline.Count > 0)
                view.Detail = t("arena.watchOffline", new { who = joined(offline), n = offline.Count });
            return view;
        }
        // The server's launch notice is shown word for word, and only once every player is ready.
        if (!string.IsNullOrEmpty(poll.LaunchNotice))
        {
            view.Tone = WatchTone.Problem;
            view.Headline = t("arena.watchLaunchRefused", null);
            view.Detail = poll.LaunchNotice;
            return view;
        }
        // From here until the start-press check, Tone is never set and keeps its default value.
        var noArmy = players.Where(p => !p.Picked).ToList();
        if (noArmy.Count > 0)
        {
            view.Headline = t("arena.watchWaitArmy", new { who = joined(noArmy), n = noArmy.Count });
            return view;
        }
        // Names from the server's NotOnPatch list and players flagged as not on the patch are
        // merged, with empty names dropped and duplicates removed.
        var late = (poll.NotOnPatch ?? new List<TournamentsApi.NameRef>())
            .Select(n => n.Name)
            .Concat(players.Where(p => !p.OnPatch).Select(p => p.Name))
            .Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
        if (late.Count > 0)
        {
            view.Headline = t("arena.watchWaitPatch", new { who = string.Join(", ", late), n = late.Count });
            return view;
        }
        // This catches AllOnPatch being false when no player can be named.
        if (!poll.AllOnPatch)
        {
            view.Headline = t("arena.tsHoldPatch", null);
            return view;
        }
        if (!poll.StartGateOpen)
        {
            // Any start mode other than streamer_required shows the organizer hold.
            view.Headline = t(poll.StartMode == "streamer_required" ? "arena.tsHoldStreamer" : "arena.tsHoldOrganizer", null);
            return view;
        }
        if (poll.NeutralRequired && !hostOk)
        {
            view.Headline = t("arena.tsHoldNeutral", null);
            view.Detail = NeutralOfferDetail(poll, players, t);
            return view;
        }
        var notStarted = players.Where(p => !p.Started).ToList();
        if (notStarted.Count > 0)
        {
            view.Tone = WatchTone.Good;
            view.Headline = t("arena.watchWaitStart", new { who = joined(notStarted), n = notStarted.Count });
            // The host's own start is mentioned only when the host is approved and has not started
            // yet.
            if (hostOk && !poll.StartedH)
                view.Detail = t("arena.watchWaitHostStart", new { name = poll.HostVolunteerName });
            return view;
        }
        // Reached only when every player has pressed start; an empty roster also reaches this
        // point, since every filter above finds nothing.
        view.Tone = WatchTone.Good;
        view.Headline = t("arena.watchLaunching", new { n = gameNo });
        return view;
    }

    /// <summary>
    /// The default arm covers PressedStart and any value not listed.
    /// </summary>
    private static string StateKey(WatchPlayerState s) => s switch
    {
        WatchPlayerState.InGame => "arena.watchStateInGame",
        WatchPlayerState.NotBack => "arena.watchStateNotBack",
        WatchPlayerState.Here => "arena.watchStateHere",
        WatchPlayerState.Offline => "arena.watchStateOffline",
        WatchPlayerState.NotReady => "arena.watchStateNotReady",
        WatchPlayerState.PickingArmy => "arena.watchStatePickingArmy",
        WatchPlayerState.GettingPatch => "arena.watchStatePatch",
        WatchPlayerState.Ready => "arena.watchStateReady",
        WatchPlayerState.NeedsStart => "arena.watchStateNeedsStart",
        _ => "arena.watchStatePressedStart",
    };

    /// Who still has to say yes to the offered neutral host — in FFA, every
    /// player who has not approved it.
    private static string NeutralOfferDetail(TournamentsApi.MatchPoll poll, List<TournamentsApi.MatchPlayerStatus> players, Func<string, object?, string> t)
    {
        // With no volunteer there is nobody to approve, so a no-offer message is shown instead.
        if (string.IsNullOrEmpty(poll.HostVolunteerUuid))
            return t("arena.tsNeutralNoOffer", null);
        var all = poll.HostApprovedA && poll.HostApprovedB;
        // In FFA, when both approval flags are set nobody is listed, and otherwise each player
        // whose Uuid is missing from HostApprovedBy is listed. In team play, every player on a
        // side that has not approved is listed, and players with a side other than A or B never
        // are.
        var unapproved = (poll.Match?.Ffa != null
                ? players.Where(p => !all && (poll.HostApprovedBy?.Contains(p.Uuid) != true))
                : players.Where(p => (p.Side == "A" && !poll.HostApprovedA) || (p.Side == "B" && !poll.HostApprovedB)))
            .Select(p => p.Name).Where(n => !string.IsNullOrEmpty(n));
        return t("arena.tsNeutralOfferPending", new { host = poll.HostVolunteerName ?? "", who = string.Join(", ", unapproved) });
    }

    /// The roster's short names for the series holds.
    private static string? HoldKey(string? hold) => hold switch
    {
        "awaiting_streamer" => "arena.tsHoldStreamer",
        "awaiting_organizer_approval" => "arena.tsHoldOrganizer",
        "awaiting_draw" => "arena.tsHoldDraw",
        "need_neutral_host" => "arena.tsHoldNeutral",
        "patch" => "arena.tsHoldPatch",
        "sessions_disabled" => "arena.tsHoldSessions",
        "side_incomplete" => "arena.watchHoldSideIncomplete",
        "lineup_needed" => "arena.watchHoldLineup",
        _ => null,
    };
}
