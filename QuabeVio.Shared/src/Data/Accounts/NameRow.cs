using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts
{
    public static class NameRow
    {
        // The marker for an achievement emblem among the badges shown, followed by the achievement id.
        public const string AchievementTokenPrefix = "ach:";

        // The marker for a family's pin: "achfam:" followed by the family, which may be "".
        public const string FamilyPinPrefix = "achfam:";

        public static bool IsAchievementToken(string token) => !string.IsNullOrEmpty(token) && token.StartsWith(AchievementTokenPrefix);

        public static string AchievementIdOf(string token) => IsAchievementToken(token) ? token.Substring(AchievementTokenPrefix.Length) : "";

        public static bool IsFamilyPin(string pin) => !string.IsNullOrEmpty(pin) && pin.StartsWith(FamilyPinPrefix);

        /// <summary>
        /// "achfam:" on its own gives an empty family, which is still matched as a family name.
        /// </summary>
        public static string FamilyOf(string pin) => IsFamilyPin(pin) ? pin.Substring(FamilyPinPrefix.Length) : "";

        // The pin for a family, never the achievement inside it: a family's best shifts as the
        // account plays, so the pin names the family and is resolved when shown.
        public static string FamilyPin(string family) => FamilyPinPrefix + family;

        // What the name card should show, given the account's own choice. Mode "off" shows nothing and
        // "manual" shows only the pins. An empty mode uses the per-slot picks with the medal order
        // filling in behind them, or the automatic order when nothing is picked; any other mode is
        // automatic.
        public static List<string> Resolve(IEnumerable<string> badges, string mode, IEnumerable<string> pins, int slots, IReadOnlyList<HeldFamily> held)
        {
            // A slot count below one falls back to the medal default, the same as MedalsToShow.
            if (slots < 1) slots = MedalOrder.MedalSlots;
            List<string> earnedBadges = badges == null ? new List<string>() : new List<string>(badges);
            List<string> chosen = pins == null ? new List<string>() : new List<string>(pins);
            IReadOnlyList<HeldFamily> families = held ?? new List<HeldFamily>();

            // Modes are compared exactly, so "Off" is not "off" and falls through to automatic.
            if (mode == "off") return new List<string>();
            if (string.IsNullOrEmpty(mode))
            {
                // In this path only medal pins count. Achievement and family pins are filtered
                // out, and the fill comes from medals only.
                if (chosen.Count > 0) return MedalOrder.MedalsToShow(earnedBadges, chosen, slots);
                return Automatic(earnedBadges, families, slots);
            }
            if (mode == "manual") return Manual(earnedBadges, chosen, slots, families);
            return Automatic(earnedBadges, families, slots);
        }

        // Medals first, in the automatic medal order, then each held family's best achievement emblem,
        // until the slots are full.
        private static List<string> Automatic(List<string> badges, IReadOnlyList<HeldFamily> families, int slots)
        {
            List<string> output = new List<string>();
            foreach (string badge in MedalOrder.AutoMedalOrder(badges))
            {
                // Slots are checked before each add, so the medals can fill the card before any
                // family is reached.
                if (output.Count >= slots) return output;
                if (!output.Contains(badge)) output.Add(badge);
            }
            foreach (HeldFamily family in families)
            {
                if (output.Count >= slots) return output;
                // A family with no best is skipped and does not use up a slot.
                if (string.IsNullOrEmpty(family.BestId)) continue;
                string token = AchievementTokenPrefix + family.BestId;
                if (!output.Contains(token)) output.Add(token);
            }
            return output;
        }

        // The pins in their own order. A family pin shows the family's current best; an achievement pin
        // shows the best rung of its ladder while the account still holds it; a medal shows only while
        // held. Anything that resolves to nothing is skipped.
        private static List<string> Manual(List<string> badges, List<string> pins, int slots, IReadOnlyList<HeldFamily> families)
        {
            List<string> output = new List<string>();
            foreach (string pin in pins)
            {
                if (output.Count >= slots) break;
                if (string.IsNullOrEmpty(pin)) continue;
                if (IsFamilyPin(pin))
                {
                    string family = FamilyOf(pin);
                    string best = "";
                    // Only the first family with a matching name is used.
                    foreach (HeldFamily f in families) { if (f.Family == family) { best = f.BestId; break; } }
                    if (string.IsNullOrEmpty(best)) continue;
                    string resolved = AchievementTokenPrefix + best;
                    // Several pins that resolve to the same emblem show only once.
                    if (!output.Contains(resolved)) output.Add(resolved);
                    continue;
                }
                if (IsAchievementToken(pin))
                {
                    string achievementId = AchievementIdOf(pin);
                    // An achievement the account no longer holds is skipped outright.
                    if (!Holds(families, achievementId)) continue;
                    // For example, a pin to a rung-1 emblem whose ladder has rung 3 held shows the
                    // rung-3 emblem.
                    string resolvedId = BestInSameLadder(families, achievementId);
                    if (string.IsNullOrEmpty(resolvedId)) continue;
                    string resolved = AchievementTokenPrefix + resolvedId;
                    if (!output.Contains(resolved)) output.Add(resolved);
                    continue;
                }
                if (!MedalOrder.IsMedal(pin)) continue;
                if (MedalOrder.Count(badges, pin) == 0) continue;
                if (output.Contains(pin)) continue;
                output.Add(pin);
            }
            return output;
        }

        // The highest-tier rung on the same ladder as this emblem, within the first family that holds
        // it. The id itself when its rung has no ladder key; empty when the emblem is not held.
        public static string BestInSameLadder(IReadOnlyList<HeldFamily> families, string achievementId)
        {
            if (string.IsNullOrEmpty(achievementId) || families == null) return "";
            foreach (HeldFamily family in families)
            {
                if (family.Tiers == null) continue;

                bool isHeld = false;
                string ladder = "";
                foreach (HeldTier tier in family.Tiers)
                {
                    if (tier.Id != achievementId) continue;
                    ladder = tier.LadderKey ?? "";
                    isHeld = true;
                    break;
                }
                if (!isHeld) continue;
                // A rung with no ladder key stands alone and resolves to itself.
                if (ladder.Length == 0) return achievementId;

                string top = "";
                // Starting from int.MinValue lets any tier win. On a tie the first rung listed is
                // kept.
                int topTier = int.MinValue;
                foreach (HeldTier tier in family.Tiers)
                {
                    // A rung with a null ladder key never matches the non-empty ladder being
                    // searched.
                    if (tier.LadderKey != ladder || tier.Tier <= topTier) continue;
                    topTier = tier.Tier;
                    top = tier.Id;
                }
                // Only the first family that holds the id is searched. Later families are never
                // consulted.
                return top;
            }
            return "";
        }

        // What is kept when the client sends pins back: empty and repeated pins are dropped, and each
        // achievement pin is moved to the best rung of its ladder, or dropped when no longer held.
        // Without any held families the pins are only de-duplicated.
        public static List<string> NormalisePins(IEnumerable<string> pins, IReadOnlyList<HeldFamily> held)
        {
            List<string> output = new List<string>();
            if (pins == null) return output;
            // With no families, achievement pins cannot be checked, so they are kept as sent.
            if (held == null || held.Count == 0)
            {
                foreach (string pin in pins)
                    if (!string.IsNullOrEmpty(pin) && !output.Contains(pin)) output.Add(pin);
                return output;
            }
            foreach (string pin in pins)
            {
                if (string.IsNullOrEmpty(pin)) continue;
                if (IsAchievementToken(pin))
                {
                    string resolved = BestInSameLadder(held, AchievementIdOf(pin));
                    if (string.IsNullOrEmpty(resolved)) continue;
                    string token = AchievementTokenPrefix + resolved;
                    if (!output.Contains(token)) output.Add(token);
                    continue;
                }
                // Medal and family pins are kept without a held check. Manual skips them at show
                // time if they resolve to nothing.
                if (!output.Contains(pin)) output.Add(pin);
            }
            return output;
        }

        // Whether any held family lists this achievement among its tiers.
        public static bool Holds(IReadOnlyList<HeldFamily> families, string achievementId)
        {
            if (string.IsNullOrEmpty(achievementId) || families == null) return false;
            foreach (HeldFamily family in families)
                if (family.Tiers != null)
                    foreach (HeldTier tier in family.Tiers)
                        if (tier.Id == achievementId) return true;
            return false;
        }

        // One family of awarded achievement emblems and its current best.
        public struct HeldFamily
        {
            public string Family;
            public string BestId;
            public int Tier;
            public List<HeldTier> Tiers;
        }

        // One awarded emblem and the ladder it sits on. LadderKey may be empty, so
        // BestInSameLadder checks it rather than assuming every held id has one.
        public struct HeldTier
        {
            public string Id;
            public int Tier;
            public string LadderKey;
        }
    }
}
