/*
 * Describes how one player appears to another socially: presence status text, current arena and
 * party, party settings, and friendship and block flags. The helper methods read Status by exact
 * match, substring or prefix, so they depend on the exact wording the status was set with.
 */
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Socials
{
    public struct PlayerSocialStatus
    {
        public PlayerAccountPublicInfo Player;
        public string Status;
        public string CurentArena;
        public string CurentParty;
        public bool PartyPlayAgainst;
        /// <summary>
        /// The constructor does not take these fields, so they keep these values, which are the
        /// same as what default(PlayerSocialStatus) gives.
        /// </summary>
        public bool PartyMembersCanInvite = false;
        public bool PartyListed = false;
        public bool IsHostEligibleInParty = false;
        public bool IsPartyObserver = false;
        public bool IsAfk = false;
        public string PartyChosenRelayAddress = null;
        public string PartyMatchingMode = null;
        public bool IsLive;
        public bool Friends;
        public bool Blocking;
        public bool Blocked;
        /// <summary>
        /// A request needs Friends set and "request" anywhere in Status, so "Incomming request"
        /// counts too; IsIncommingRequest narrows the check to that exact text.
        /// </summary>
        public bool IsRequest() =>
            this.Friends && this.Status.Contains("request");
        public bool IsIncommingRequest() => this.Friends && this.Status == "Incomming request";
        public bool IsOnline() => this.Status != "Offline";
        public bool IsPlaying() => this.Status != null && this.Status.StartsWith("Playing");
        public PlayerSocialStatus(
          PlayerAccountPublicInfo player,
          string status,
          string curentArena,
          string curentParty,
          bool partyPlayAgainst,
          bool isLive,
          bool friends,
          bool blocked,
          bool blocking)
        {
            this.Player = default(PlayerAccountPublicInfo);
            this.Status = "";
            this.CurentArena = "";
            this.CurentParty = "";
            this.PartyPlayAgainst = false;
            this.IsLive = false;
            this.Friends = false;
            this.Blocking = false;
            this.Blocked = false;
            this.Player = player;
            this.Status = status;
            this.CurentArena = curentArena;
            this.CurentParty = curentParty;
            this.PartyPlayAgainst = partyPlayAgainst;
            this.IsLive = isLive;
            this.Friends = friends;
            // The parameters take blocked before blocking, the reverse of the field order, so
            // positional callers must follow the signature.
            this.Blocked = blocked;
            this.Blocking = blocking;
        }
    }
}
