using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Replays;

/// <summary>
/// A value type: every With method copies the struct, but the lists inside are shared unless the
/// method copies them itself.
/// </summary>
public struct ReplayInfo
{
	public string ReplayId;
	public string ArenaId;
	public string PatchId;
	public string PatchName;
	public string GameName;
	public string MapId;
	public string MapName;
	public string MapPreviewSource;
	public string GamemodeName;
	public string LadderName;
	public string Duration;
	public string Date;
	public int EloDelta;
	public int Downloads;
	public int Plays;
	public List<string> Likes;
	public List<ReplayCommentData> Comments;
	public List<ReplayPlayerData> Players;
	public bool IsValid;
	public bool IsQualificationRound;
	public string CastVideoUrl; // empty if the game has no cast
	public bool CastVideoUrlHidden; // admin has hidden it from public view
	public string HostUuid; // empty when the launcher didn't record one
	// Readable summary lines. Empty unless the game has them.
	public string ClanWarGame; // e.g. "G1 · 8 March · Player1 + Player2 vs Player3 & Player4"
	/// <summary>
	/// Only a sample of the readable text; nothing here parses these lines.
	/// </summary>
	public string ClanWarStanding; // e.g. "Game 3, Clan 1 5 lead 4-1. Clan 2 still to win. First at 6"
	public string TournamentGame; // e.g. "Game 5 · Final · Player vs Player"
	/// <summary>
	/// The game was given as a result without being played, so there is
	/// no replay file.
	/// </summary>
	public bool IsForfeit;
	/// <summary>
	/// Who lost, as readable names, on a forfeit whose losers are not in
	/// the players list. Empty when the loss is already on the player rows.
	/// </summary>
	public string ForfeitOpponents;
	/// <summary>
	/// The result was entered rather than played out, as in a clan war.
	/// There is no file to download.
	/// </summary>
	public bool IsUnrecorded;
	/// <summary>
	/// A game on a ladder that is not ranked, which takes nobody's rank.
	/// </summary>
	public bool IsUnranked;
	public bool TenPlayers; // this was one of the 10 player battles
	public bool RatesLadder; // this game rated a ladder
	/// <summary>
	/// How the players were put in the game, for a quickmatch game: "solo"
	/// when everyone queued on their own, "party" once any of them queued
	/// as one, and empty for a game with no queueing at all (a custom game
	/// or a clan war) or one recorded before this existed.
	/// See <see cref="ReplayQueueKind"/>.
	/// </summary>
	public string QueueKind;
	/// <summary>
	/// The clan tags of a clan war game's players. Empty wherever there is
	/// no clan, which is most of the replays.
	/// </summary>
	public string ClanTags;
	/// <summary>
	/// The word for what happened on a dodge, such as "left_lobby" or
	/// "no_show". Empty when the game is not a dodge.
	/// </summary>
	public string DodgeReason;
	/// <summary>
	/// Who dodged, as account ids separated with commas, on a game that is
	/// one. Empty when it is not known.
	/// </summary>
	public string Dodgers;
	/// <summary>
	/// The ruling on a dodge report: <see cref="ReplayDodgeStatus"/>.
	/// Empty means the automatic result stands.
	/// </summary>
	public string DodgeRuling;

	/// <summary>
	/// Every player queued on their own.
	/// </summary>
	public bool IsSoloQueue() => QueueKind == ReplayQueueKind.Solo;

	/// <summary>
	/// At least one player queued as a party.
	/// </summary>
	public bool IsPartyQueue() => QueueKind == ReplayQueueKind.Party;

	/// <summary>
	/// A game that counts on a ladder: valid or rating a ladder, and not
	/// unranked.
	/// </summary>
	public bool CountsForLadder() => (IsValid || RatesLadder) && !IsUnranked;

	/// <summary>
	/// A queued game rather than a clan war, a tournament, a co-op
	/// campaign, freeplay or a custom map.
	/// </summary>
	public bool IsQuickmatchGame()
	{
		// A null mode is treated as empty, and an empty mode is never a quickmatch.
		var gamemodeName = GamemodeName ?? "";

		// Exact, case sensitive names. A new non-queued mode must be added here and, if it keeps
		// its own result, in KeepsOwnResult too.
		return gamemodeName.Length > 0
			&& gamemodeName != "Clan War"
			&& gamemodeName != "Tournament"
			&& gamemodeName != "Co-op Campaign"
			&& gamemodeName != "Freeplay"
			&& gamemodeName != "Custom Map";
	}

	/// <summary>
	/// A clan war, a tournament, a co-op campaign or a custom map game.
	/// </summary>
	public bool KeepsOwnResult()
	{
		// Freeplay is left out here although it is not a quickmatch, so a Freeplay game is
		// neither.
		var gamemodeName = GamemodeName ?? "";

		return gamemodeName == "Clan War"
			|| gamemodeName == "Tournament"
			|| gamemodeName == "Co-op Campaign"
			|| gamemodeName == "Custom Map";
	}

	/// <summary>
	/// The small label on a game's card, as a language key.
	/// Empty when the game is neither unranked nor a quickmatch.
	/// </summary>
	public string MatchKindLabelKey()
	{
		// Unranked wins over the mode, so an unranked quickmatch game is labelled unranked, not
		// ranked.
		if (IsUnranked)
		{
			return "arena.matchTypeUnranked";
		}

		return IsQuickmatchGame() ? "arena.matchTypeRanked" : "";
	}

	/// <summary>
	/// A record of a game that has no replay file behind it: a forfeit or
	/// an unrecorded result.
	/// </summary>
	public bool HasNoReplayFile() => IsForfeit || IsUnrecorded;

	/// <summary>
	/// The game is a forfeit or carries a dodge reason.
	/// </summary>
	public bool IsDodgeRecord() => IsForfeit || !string.IsNullOrEmpty(DodgeReason);

	/// <summary>
	/// Whether `accountUuid` dodged this game: listed in Dodgers, or, when
	/// that is empty, one of the players of a forfeit game.
	/// </summary>
	public bool IsDodger(string accountUuid)
	{
		if (string.IsNullOrEmpty(accountUuid))
		{
			return false;
		}

		// Once Dodgers is set, it alone decides; the forfeit player fallback is not consulted.
		if (!string.IsNullOrEmpty(Dodgers))
		{
			// Wrapping both sides in commas matches whole ids only, so "ab" does not match inside
			// "xab,y". Matching is case sensitive and takes no spaces after commas.
			return ("," + Dodgers + ",").Contains("," + accountUuid + ",");
		}

		// Without a Dodgers list, every player on a forfeit counts as a dodger, winners included.
		return IsForfeit
			&& Players != null
			&& Players.Exists(p => p.PlayerAccountUuid == accountUuid);
	}

	public ReplayInfo(string gameId, string arenaId, string patchId, string mapId, string gamemodeName, string duration, string date, int eloDelta, int downloads, List<string> likes, List<ReplayCommentData> comments, bool isValid, List<ReplayPlayerData> players, string patchName = "", string gameName = "", string mapName = "", string mapPreviewSource = "", bool isQualificationRound = false, string castVideoUrl = "", bool castVideoUrlHidden = false)
	{
		ReplayId = gameId;
		ArenaId = arenaId;
		PatchId = patchId;
		PatchName = patchName;
		GameName = gameName;
		MapId = mapId;
		MapName = mapName;
		MapPreviewSource = mapPreviewSource;
		GamemodeName = gamemodeName;
		LadderName = null; // empty/not provided → falls back to GamemodeName
		Duration = duration;
		Date = date;
		EloDelta = eloDelta;
		Downloads = downloads;
		Plays = 0;
		Likes = likes;
		Comments = comments;
		IsValid = isValid;
		IsQualificationRound = isQualificationRound;
		Players = players;
		CastVideoUrl = castVideoUrl ?? "";
		CastVideoUrlHidden = castVideoUrlHidden;

		// The remaining fields stay at their defaults until set.
		HostUuid = null;
		ClanWarGame = null;
		ClanWarStanding = null;
		TournamentGame = null;
		IsForfeit = false;
		ForfeitOpponents = null;
		IsUnrecorded = false;
		IsUnranked = false;
		TenPlayers = false;
		RatesLadder = false;
		QueueKind = null;
		ClanTags = null;
		DodgeReason = null;
		Dodgers = null;
		DodgeRuling = null;
	}

	public ReplayInfo WithNewEloDelta(int newEloDelta)
	{
		// Copying the struct is what keeps the original unchanged; the same pattern runs through
		// the other With methods.
		var with = this;
		with.EloDelta = newEloDelta;
		return with;
	}

	/// <summary>
	/// Per-map ladder name for the leaderboard. Empty → falls back to GamemodeName.
	/// </summary>
	public ReplayInfo WithLadderName(string ladderName)
	{
		var with = this;
		// Null becomes empty, which GetLadderKey treats as "use the mode name".
		with.LadderName = ladderName ?? "";
		return with;
	}

	/// <summary>
	/// Effective key used for grouping/ordering on the leaderboard.
	/// </summary>
	public string GetLadderKey()
	{
		// Null and empty both fall back, so a ladder name can never be blank while a mode name
		// exists.
		if (!string.IsNullOrEmpty(LadderName)) return LadderName!;
		return GamemodeName ?? "";
	}

	public ReplayInfo WithTenPlayers(bool tenPlayers)
	{
		var with = this;
		with.TenPlayers = tenPlayers;
		return with;
	}

	public ReplayInfo WithNewPlayers(List<ReplayPlayerData> newPlayers)
	{
		var with = this;
		with.Players = newPlayers;
		return with;
	}

	public ReplayInfo WithHostUuid(string hostUuid)
	{
		var with = this;
		with.HostUuid = hostUuid ?? "";
		return with;
	}

	public bool IsHost(string accountUuid)
	{
		// An empty host never matches, even when the account id asked about is also empty.
		return !string.IsNullOrEmpty(HostUuid) && HostUuid == accountUuid;
	}

	public ReplayInfo WithOneNewDownload()
	{
		var with = this;
		with.Downloads = Downloads + 1;
		return with;
	}

	public ReplayInfo WithOneNewPlay()
	{
		var with = this;
		with.Plays = Plays + 1;
		return with;
	}

	public ReplayInfo AsValid()
	{
		var with = this;
		with.IsValid = true;
		return with;
	}

	public ReplayInfo AsInvalid()
	{
		var with = this;
		with.IsValid = false;
		return with;
	}

	public ReplayInfo WithCastVideoUrl(string newUrl)
	{
		var with = this;
		with.CastVideoUrl = newUrl ?? "";
		return with;
	}

	public ReplayInfo WithCastVideoUrlHidden(bool hidden)
	{
		var with = this;
		with.CastVideoUrlHidden = hidden;
		return with;
	}

	public ReplayInfo WithLike(string likedByUserUuid)
	{
		// Copied so that other copies of this struct, which share the old list, do not see the
		// change.
		var copiedList = Likes != null
			? new List<string>(Likes)
			: new List<string>();

		// One like per user: a second like from the same id is dropped.
		if (!copiedList.Contains(likedByUserUuid))
		{
			copiedList.Add(likedByUserUuid);
		}

		var with = this;
		with.Likes = copiedList;
		return with;
	}

	/// <summary>Remove a like. No-op if the user hadn't liked the replay.</summary>
	public ReplayInfo WithUnlike(string userUuid)
	{
		var copiedList = Likes != null
			? new List<string>(Likes)
			: new List<string>();

		// Removes only the first match; WithLike keeps ids unique, so that is all of them.
		copiedList.Remove(userUuid);

		var with = this;
		with.Likes = copiedList;
		return with;
	}

	/// <summary>
	/// Appends a new comment. Pass <paramref name="parentUuid"/> + <paramref name="parentDate"/>
	/// to post as a reply under an existing thread; leave empty for a top-level comment.
	/// </summary>
	public ReplayInfo WithComment(string comment, string byUserUuid, long date,
		string parentUuid = "", long parentDate = 0)
	{
		var copiedList = Comments != null
			? new List<ReplayCommentData>(Comments)
			: new List<ReplayCommentData>();

		// Must run on the copy before the new comment is added, so a reply cannot be re-parented
		// onto itself.
		NormaliseParent(copiedList, ref parentUuid, ref parentDate);

		copiedList.Add(new ReplayCommentData(
			byUserUuid,
			comment,
			date,
			parentUuid,
			parentDate,
			new List<string>()));

		var with = this;
		with.Comments = copiedList;
		return with;
	}

	/// <summary>
	/// Update a specific comment's body. The comment is identified by its
	/// author + post-date composite key.
	/// </summary>
	public ReplayInfo WithEditedComment(string byUserUuid, long commentDate, string newContent, out bool found)
	{
		found = false;
		// A null list means no comments, so nothing is found and the struct is returned as is.
		if (Comments == null) return this;

		for (var i = 0; i < Comments.Count; i++)
		{
			// Author plus post date is the key; if two comments share it, only the first is
			// edited.
			if (Comments[i].PlayerAccountUuid == byUserUuid && Comments[i].Date == commentDate)
			{
				// The list is copied so the old struct, which still shares the original list,
				// keeps the old text.
				var copied = new List<ReplayCommentData>(Comments)
				{
					[i] = new(byUserUuid,
						newContent,
						Comments[i].Date,
						Comments[i].ParentUuid,
						Comments[i].ParentDate,
						Comments[i].Likes)
				};

				found = true;

				var with = this;
				with.Comments = copied;
				return with;
			}
		}

		return this;
	}

	/// <summary>
	/// Remove a specific comment, identified by author + post date.
	/// </summary>
	public ReplayInfo WithRemovedComment(string byUserUuid, long commentDate, out bool found)
	{
		found = false;
		if (Comments == null) return this;

		for (var i = 0; i < Comments.Count; i++)
		{
			// Same author plus date key as editing; only the first match is removed, and its
			// replies stay behind and surface at the end of the thread order.
			if (Comments[i].PlayerAccountUuid == byUserUuid && Comments[i].Date == commentDate)
			{
				var copied = new List<ReplayCommentData>(Comments);
				copied.RemoveAt(i);
				found = true;

				var with = this;
				with.Comments = copied;
				return with;
			}
		}

		return this;
	}

	/// <summary>
	/// Toggle the client's heart on a specific comment. No-op when the comment
	/// can't be found.
	/// </summary>
	public ReplayInfo WithCommentLikeToggled(string commentAuthorUuid, long commentDate, string byUserUuid,
		out bool found, out bool nowLiked)
	{
		found = false;
		nowLiked = false;
		// An empty user cannot like anything, so that case reports not found rather than toggling.
		if (Comments == null || string.IsNullOrEmpty(byUserUuid)) return this;

		for (var i = 0; i < Comments.Count; i++)
		{
			if (Comments[i].PlayerAccountUuid != commentAuthorUuid || Comments[i].Date != commentDate)
			{
				continue;
			}

			var likes = Comments[i].Likes != null
				? new List<string>(Comments[i].Likes)
				: new List<string>();

			// The same user calling twice returns the comment to its earlier state.
			nowLiked = !likes.Contains(byUserUuid);
			if (nowLiked) likes.Add(byUserUuid);
			else likes.Remove(byUserUuid);

			var copied = new List<ReplayCommentData>(Comments)
			{
				[i] = new ReplayCommentData(
					Comments[i].PlayerAccountUuid,
					Comments[i].CommentContent,
					Comments[i].Date,
					Comments[i].ParentUuid,
					Comments[i].ParentDate,
					likes)
			};

			found = true;

			var with = this;
			with.Comments = copied;
			return with;
		}

		return this;
	}

	/// <summary>
	/// Flatten the comment tree into an ordering that reads naturally: each top-level
	/// comment followed immediately by its replies.
	///
	/// Comments whose parent can't be found are kept at the end rather than
	/// silently dropped.
	/// </summary>
	public List<ReplayCommentData> CommentsInThreadOrder()
	{
		var ordered = new List<ReplayCommentData>();

		if (Comments == null) return ordered;

		// Keys are author plus date, so two comments sharing both count as one here.
		var placed = new HashSet<string>();

		foreach (var comment in Comments)
		{
			// Top-level comments keep their list order, and so do replies within each thread.
			if (comment.IsReply) continue; // placed directly beneath its parent below

			ordered.Add(comment);
			placed.Add(CommentKey(comment));

			// This inner pass scans the whole list for every top-level comment, so the work grows
			// with the square of the count.
			foreach (var reply in Comments)
			{
				if (comment.IsParentOf(reply))
				{
					ordered.Add(reply);
					placed.Add(CommentKey(reply));
				}
			}
		}

		// Replies whose parent was removed or never existed are added here, in their original
		// order, so none are lost.
		foreach (var comment in Comments)
		{
			if (!placed.Contains(CommentKey(comment))) ordered.Add(comment);
		}

		return ordered;
	}

	private static string CommentKey(ReplayCommentData c) =>
		c.PlayerAccountUuid + ":" + c.Date;

	/// <summary>
	/// Posting only supports one level of threading: replying to a reply
	/// attaches to that reply's own parent rather than nesting deeper.
	/// </summary>
	private static void NormaliseParent(List<ReplayCommentData> comments, ref string parentUuid, ref long parentDate)
	{
		// A parent needs both an author and a positive date; anything less posts at the top level.
		if (string.IsNullOrEmpty(parentUuid) || parentDate <= 0)
		{
			parentUuid = "";
			parentDate = 0;
			return;
		}

		foreach (var c in comments)
		{
			if (c.PlayerAccountUuid != parentUuid || c.Date != parentDate) continue;

			// Only one level deep: a reply to a reply is hung under the first reply's own parent.
			if (c.IsReply)
			{
				parentUuid = c.ParentUuid;
				parentDate = c.ParentDate;
			}
			return;
		}

		// Unknown parent: post it at the top level rather than orphaning it.
		parentUuid = "";
		parentDate = 0;
	}

	/// <summary>
	/// Changes the shared list in place and throws when Likes is null, unlike WithLike.
	/// </summary>
	public void AddLike(string likedByUserUuid)
	{
		if (!Likes.Contains(likedByUserUuid))
		{
			Likes.Add(likedByUserUuid);
		}
	}

	/// <summary>
	/// In place, like AddLike: every copy sharing this list sees the new comment.
	/// </summary>
	public void AddComment(string comment, string byUserUuid, long date)
	{
		Comments.Add(new ReplayCommentData(
			byUserUuid,
			comment,
			date
		));
	}
}
