/*
 * Holds a fixed table of vector icon shapes keyed by icon key, each a path string over a 24x24 box
 * plus a flag choosing the fill rule, built once at static initialisation through the Solid and
 * Holed helpers. Get resolves a key to a shape and sends null, empty or unknown keys to the
 * FallbackKey entry, so that key must stay in Shapes or Get throws for any unmatched key.
 * ToWpfGeometry and SvgFillRule both go through Get and read the same EvenOdd flag, so a shape
 * renders with the same holes whether it ends up as WPF path markup or as an SVG path with a
 * fill-rule attribute.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Achievements;

/// <summary>
/// The achievement badge's icon library: one flat vector shape per icon key,
/// all drawn in one 24x24 viewport. Each shape records whether its cut-outs
/// need the even-odd fill rule; all others use nonzero.
/// </summary>
public static class AchievementIcons
{
	/// <summary>The badge falls back to this shape for an unknown or empty icon key.</summary>
	public const string FallbackKey = "disc";

	/// <summary>One shape.</summary>
	public struct IconShape
	{
		/// <summary>SVG path data over the 24x24 viewport.</summary>
		public string Path;

		/// <summary>True when the shape's cut-outs need the even-odd rule.</summary>
		public bool EvenOdd;
	}

	/// <summary>
	/// The icon library, keyed by icon key. Ring-style shapes are an outer
	/// circle plus an inner circle under the even-odd rule.
	/// </summary>
	public static readonly Dictionary<string, IconShape> Shapes = new()
	{
		["chevrons"] = Solid("M12,2 L21.5,8.2 L21.5,11.6 L12,5.4 L2.5,11.6 L2.5,8.2 Z M12,9.6 L21.5,15.8 L21.5,19.2 L12,13 L2.5,19.2 L2.5,15.8 Z"),
		["hourglass"] = Solid("M4,2 H20 V5 L14,12 L20,19 V22 H4 V19 L10,12 L4,5 Z"),
		["sword"] = Solid("M12,0.8 L15.3,6.4 V13.2 H8.7 V6.4 Z M5.2,13.2 H18.8 V16 H5.2 Z M10.6,16 H13.4 V20.6 H10.6 Z M8.8,20.6 H15.2 V23.2 H8.8 Z"),
		["flame"] = Solid("M12,1.8 C14.6,6.2 18.6,8.2 18.6,13.4 A6.6,6.6 0 1 1 5.4,13.4 C5.4,9.6 7.6,8.2 9.2,5.4 C9.6,8.2 10.6,9.4 12,10.2 C12.8,7.6 12.6,4.6 12,1.8 Z"),
		["crown"] = Solid("M2.4,7.2 L7,12 L12,3.6 L17,12 L21.6,7.2 L20,20.4 H4 Z"),
		["swords"] = Solid("M4,2.6 L6.6,1.4 L20,19.6 L17.4,20.8 Z M17.4,1.4 L20,2.6 L6.6,20.8 L4,19.6 Z"),
		["axe"] = Solid("M10.9,1.6 H13.1 V22.6 H10.9 Z M10.9,3.4 C6.9,3.8 2.8,6.1 2.8,9.5 C2.8,12.9 6.9,15.2 10.9,15.6 C9.5,11.5 9.5,7.5 10.9,3.4 Z M13.1,3.4 C17.1,3.8 21.2,6.1 21.2,9.5 C21.2,12.9 17.1,15.2 13.1,15.6 C14.5,11.5 14.5,7.5 13.1,3.4 Z"),
		["banner"] = Solid("M5,2 H19 V20.4 L12,16 L5,20.4 Z"),
		["compass"] = Solid("M12,1.4 L14.3,9.7 L22.6,12 L14.3,14.3 L12,22.6 L9.7,14.3 L1.4,12 L9.7,9.7 Z"),
		["layers"] = Solid("M12,2 L22,7 L12,12 L2,7 Z M12,14.4 L19.6,10.6 L22,11.8 L12,16.8 L2,11.8 L4.4,10.6 Z M12,19.2 L19.6,15.4 L22,16.6 L12,21.6 L2,16.6 L4.4,15.4 Z"),
		["calendar"] = Solid("M6,2 H9 V4.6 H15 V2 H18 V4.6 H21 V22 H3 V4.6 H6 Z"),
		["trophy"] = Solid("M7,2 H17 V8 C17,11.4 14.8,13.7 12,14 C9.2,13.7 7,11.4 7,8 Z M7,3.4 H4 V5.2 C4,7 5.3,8.4 7,8.7 Z M17,3.4 H20 V5.2 C20,7 18.7,8.4 17,8.7 Z M11,13.8 H13 V18 H11 Z M7.4,18 H16.6 V21.6 H7.4 Z"),
		["standard"] = Solid("M4.6,1.8 H6.8 V22.4 H4.6 Z M6.8,3.2 L20.4,6.8 L6.8,10.4 Z"),
		["tree"] = Solid("M12,1.4 C15.4,1.4 18.1,3.2 19.3,5.6 C21.5,6.2 22.7,8 22.5,10.1 C22.3,12.3 20.1,13.9 17.3,13.9 H13.2 V22.6 H10.8 V13.9 H6.7 C3.9,13.9 1.7,12.3 1.5,10.1 C1.3,8 2.5,6.2 4.7,5.6 C5.9,3.2 8.6,1.4 12,1.4 Z"),
		["eye"] = Holed("M12,4 C17,4 21.5,7.6 23,12 C21.5,16.4 17,20 12,20 C7,20 2.5,16.4 1,12 C2.5,7.6 7,4 12,4 Z M12,7.4 C13.1,7.4 14,9.5 14,12 C14,14.5 13.1,16.6 12,16.6 C10.9,16.6 10,14.5 10,12 C10,9.5 10.9,7.4 12,7.4 Z"),
		["shields2"] = Solid("M8.6,1.8 L15.4,4.1 V9.5 C15.4,13.4 12.7,16.7 8.6,17.9 C4.5,16.7 1.8,13.4 1.8,9.5 V4.1 Z M15.4,6.1 L22.2,8.4 V13.8 C22.2,17.7 19.5,21 15.4,22.2 C11.3,21 8.6,17.7 8.6,13.8 V8.4 Z"),
		["stopwatch"] = Holed("M9.4,1.4 H14.6 V4.2 H9.4 Z M12,4.2 A8.9,8.9 0 1 0 12.01,4.2 Z M11.3,7.6 H12.7 V12.5 H17 V13.9 H11.3 Z"),
		["speech"] = Solid("M2.6,3 H21.4 V16.6 H13.4 L8.2,21.6 V16.6 H2.6 Z"),
		["bug"] = Solid("M12,5.4 C14.8,5.4 17,7.7 17,10.5 V14.4 C17,17.2 14.8,19.6 12,19.6 C9.2,19.6 7,17.2 7,14.4 V10.5 C7,7.7 9.2,5.4 12,5.4 Z M1.4,8.8 H6 V10.5 H1.4 Z M18,8.8 H22.6 V10.5 H18 Z M1.4,14 H6 V15.7 H1.4 Z M18,14 H22.6 V15.7 H18 Z M8.4,1.9 L10.2,5.5 L8.8,6.2 L7,2.6 Z M15.6,1.9 L17,2.6 L15.2,6.2 L13.8,5.5 Z"),
		["map"] = Solid("M2,5 L9,2.4 L15,5 L22,2.4 V19 L15,21.6 L9,19 L2,21.6 Z"),
		["magnifier"] = Holed("M9.8,1.8 A8.2,8.2 0 1 0 9.81,1.8 Z M9.8,5.4 A4.6,4.6 0 1 1 9.79,5.4 Z M15.1,16.5 L17.3,14.3 L22.6,19.6 L20.4,21.8 Z"),
		["people2"] = Solid("M8,1.8 A3.4,3.4 0 1 0 8.01,1.8 Z M1.6,20.6 C1.6,15.6 4.4,12.6 8,12.6 C11.6,12.6 14.4,15.6 14.4,20.6 Z M16.6,5 A2.9,2.9 0 1 0 16.61,5 Z M12,20.6 C12,16.4 14,13.8 16.6,13.8 C19.2,13.8 22.4,16.4 22.4,20.6 Z"),
		["people3"] = Solid("M5.4,4.6 A2.8,2.8 0 1 0 5.41,4.6 Z M0.8,20.6 C0.8,16.4 2.8,13.8 5.4,13.8 C6.4,13.8 7.3,14.2 8,14.9 C6.9,16.3 6.3,18.3 6.3,20.6 Z M18.6,4.6 A2.8,2.8 0 1 0 18.61,4.6 Z M17.7,20.6 C17.7,18.3 17.1,16.3 16,14.9 C16.7,14.2 17.6,13.8 18.6,13.8 C21.2,13.8 23.2,16.4 23.2,20.6 Z M12,2.6 A3.3,3.3 0 1 0 12.01,2.6 Z M5.9,20.6 C5.9,15.8 8.6,12.9 12,12.9 C15.4,12.9 18.1,15.8 18.1,20.6 Z"),
		["link"] = Holed("M8,4.6 A6.4,6.4 0 1 0 8.01,4.6 Z M8,7.8 A3.2,3.2 0 1 1 7.99,7.8 Z M16,10.6 A6.4,6.4 0 1 0 16.01,10.6 Z M16,13.8 A3.2,3.2 0 1 1 15.99,13.8 Z"),
		["heart"] = Solid("M12,21.6 C12,21.6 2.4,15.2 2.4,8.8 C2.4,5.4 5,2.8 8.3,2.8 C10.1,2.8 11.3,3.7 12,4.8 C12.7,3.7 13.9,2.8 15.7,2.8 C19,2.8 21.6,5.4 21.6,8.8 C21.6,15.2 12,21.6 12,21.6 Z"),
		["diamonds3"] = Solid("M12,1.4 L16.1,7 L12,12.6 L7.9,7 Z M5.7,11.8 L9.8,17.4 L5.7,23 L1.6,17.4 Z M18.3,11.8 L22.4,17.4 L18.3,23 L14.2,17.4 Z"),
		["chest"] = Solid("M2.4,9.2 C2.4,5.6 6,3 12,3 C18,3 21.6,5.6 21.6,9.2 V11.2 H2.4 Z M2.4,12.8 H21.6 V20.6 H2.4 Z M10.4,12.8 H13.6 V16.4 H10.4 Z"),
		["star"] = Solid("M12,1.4 L15.3,8.6 L23.2,9.5 L17.3,14.8 L18.9,22.6 L12,18.6 L5.1,22.6 L6.7,14.8 L0.8,9.5 L8.7,8.6 Z"),
		["tower"] = Solid("M4,22.4 V7 H3.4 V3.4 H7 V5.4 H10.2 V3.4 H13.8 V5.4 H17 V3.4 H20.6 V7 H20 V22.4 Z"),
		["leaf"] = Solid("M12,1.6 C16.6,5.2 20.4,9.4 20.4,13.6 C20.4,18.2 16.6,21.8 12,22.4 C7.4,21.8 3.6,18.2 3.6,13.6 C3.6,9.4 7.4,5.2 12,1.6 Z M11.4,9.6 H12.6 V20.4 H11.4 Z"),
		["phial"] = Solid("M10,1.8 H14 V4.4 H10 Z M10.6,4.4 H13.4 V7.6 C16.6,8.8 18.6,11.6 18.6,15 C18.6,19.2 15.6,22.4 12,22.4 C8.4,22.4 5.4,19.2 5.4,15 C5.4,11.6 7.4,8.8 10.6,7.6 Z"),
		["band"] = Holed("M12,2.4 A9.6,9.6 0 1 0 12.01,2.4 Z M12,7.2 A4.8,4.8 0 1 1 11.99,7.2 Z"),
		["horse"] = Solid("M8.6,1.8 L10.2,5.4 H13.6 L15.2,1.8 L16.4,6.2 C19.2,8.4 20.6,11.8 20.6,15.6 V22.2 H16.2 V15.8 C16.2,13.2 14.6,11.2 12.2,10.6 L5,13 L2.2,12.2 V8.8 L4.6,7.6 L8.2,8.8 Z"),
		["hand"] = Solid("M7.6,10.2 H16.4 C17.6,10.2 18.6,11.2 18.6,12.4 V16.4 C18.6,19.6 16.4,22.4 13,22.4 H11 C7.6,22.4 5.4,19.6 5.4,16.4 V14 C5.4,12.8 5,12.2 4.2,11.4 C3.4,10.6 3.4,9.4 4.2,8.6 C5,7.8 6.2,7.8 7,8.6 Z M8,3.4 H10.2 V11 H8 Z M11.2,2 H13.4 V11 H11.2 Z M14.4,3.4 H16.6 V11 H14.4 Z"),
		["spire"] = Solid("M6.4,22.4 V19.6 H8.6 V8.2 L10,6.6 V2.2 L11,4.2 L12,1.2 L13,4.2 L14,2.2 V6.6 L15.4,8.2 V19.6 H17.6 V22.4 Z"),
		["helm"] = Solid("M12,4 C15.4,4 18,7 18,11 V22 H14.4 V13.8 H9.6 V22 H6 V11 C6,7 8.6,4 12,4 Z M6.4,11.8 C3.2,10.6 1.6,7.8 1.8,4.4 L4.6,5.2 C4.5,7.4 5.2,9.2 6.8,10.4 Z M17.6,11.8 L17.2,10.4 C18.8,9.2 19.5,7.4 19.4,5.2 L22.2,4.4 C22.4,7.8 20.8,10.6 17.6,11.8 Z"),
		["anvil"] = Solid("M1.4,9.8 L6,6.4 H21.4 V10.6 H15 V14.4 C15,16.2 14,17.6 12.6,18.2 H18.6 V21.8 H5.4 V18.2 H11.4 C10,17.6 9,16.2 9,14.4 V10.6 H6 Z"),
		["scimitar"] = Solid("M19.6,2.2 C11.6,5.4 6,11.8 4.6,19.4 L9.2,20.2 C10.4,13.8 14.2,8.2 21.4,4.6 Z M2.8,18.4 L10.2,19.6 L9.8,22.4 L2.4,21.2 Z"),
		["bow"] = Solid("M14.8,1.4 C9.4,4.6 6.4,8.2 6.4,12 C6.4,15.8 9.4,19.4 14.8,22.6 L16.4,20.4 C11.8,17.6 9.2,14.8 9.2,12 C9.2,9.2 11.8,6.4 16.4,3.6 Z M15.2,2 H16.6 V22 H15.2 Z"),
		["shards"] = Solid("M12,1 L14.8,6.4 V9 H13.2 L12,7.8 L10.8,9 H9.2 V6.4 Z M9.2,13.2 H10.8 L12,14.4 L13.2,13.2 H14.8 V15.4 H18.4 V18 H14.8 V22.6 H9.2 V18 H5.6 V15.4 H9.2 Z"),
		["mountains"] = Solid("M1.4,20.6 L8,7.4 L11.8,14.4 L14.6,9.4 L22.6,20.6 Z"),
		["scroll"] = Holed("M4.6,2.6 H19.4 C18.4,3.6 18.4,5.2 19.4,6.2 V17.8 C20.4,18.8 20.4,20.4 19.4,21.4 H4.6 C5.6,20.4 5.6,18.8 4.6,17.8 V6.2 C3.6,5.2 3.6,3.6 4.6,2.6 Z M7.6,8.4 H16.4 V10.2 H7.6 Z M7.6,11.6 H16.4 V13.4 H7.6 Z M7.6,14.8 H13 V16.6 H7.6 Z"),
		["keep"] = Solid("M2.6,21.8 V6.2 H5 V4 H7.4 V6.2 H9.8 V4 H12.2 V6.2 H14.6 V4 H17 V6.2 H19.4 V4 H21.4 V21.8 H14.2 V15.4 C14.2,13.6 13.2,12.4 12,12.4 C10.8,12.4 9.8,13.6 9.8,15.4 V21.8 Z"),
		["chainbroken"] = Holed("M7.2,1.6 A6.2,6.2 0 1 0 7.21,1.6 Z M7.2,5.4 A2.4,2.4 0 1 1 7.19,5.4 Z M16.8,10.6 A6.2,6.2 0 1 0 16.81,10.6 Z M16.8,14.4 A2.4,2.4 0 1 1 16.79,14.4 Z"),
		["moon"] = Solid("M15.6,2.4 A10,10 0 1 0 15.6,21.6 A8.1,8.1 0 1 1 15.6,2.4 Z"),
		["shield_cracked"] = Holed("M12,1.6 L20.8,4.6 V11.2 C20.8,16.6 17.2,20.9 12,22.4 C6.8,20.9 3.2,16.6 3.2,11.2 V4.6 Z M13,5.4 L10.2,10.6 L13.2,11.6 L10.4,17.8 L11.5,11.9 L8.6,10.9 Z"),
		["check"] = Holed("M12,1.8 A10.2,10.2 0 1 0 12.01,1.8 Z M10.5,17 L5.6,12.1 L7.5,10.2 L10.5,13.2 L16.5,7.2 L18.4,9.1 Z"),
		["ring"] = Holed("M12,3.4 A9.4,9.4 0 1 0 12.01,3.4 Z M12,7.6 A5.2,5.2 0 1 1 11.99,7.6 Z M12,0.4 L15.2,3.6 L12,6.8 L8.8,3.6 Z"),
		["gate"] = Solid("M3,21 V10 C3,5.6 7,2 12,2 C17,2 21,5.6 21,10 V21 H16.2 V10 C16.2,7.7 14.3,5.8 12,5.8 C9.7,5.8 7.8,7.7 7.8,10 V21 Z M1.4,21 H22.6 V23.2 H1.4 Z"),
		["sunrise"] = Solid("M11,1 H13 V4.2 H11 Z M3.2,4.6 L4.6,3.2 L6.9,5.5 L5.5,6.9 Z M19.4,3.2 L20.8,4.6 L18.5,6.9 L17.1,5.5 Z M12,5.6 A5.8,5.8 0 0 1 17.8,11.4 H6.2 A5.8,5.8 0 0 1 12,5.6 Z M1.4,13 H22.6 V15.2 H1.4 Z M4.6,17.6 H19.4 V19.8 H4.6 Z"),
		["egg"] = Holed("M12,1.5 C7.4,1.5 4.2,8.6 4.2,14 C4.2,18.9 7.6,22.5 12,22.5 C16.4,22.5 19.8,18.9 19.8,14 C19.8,8.6 16.6,1.5 12,1.5 Z M4.9,11.6 L7.5,13.4 L9.8,11.4 L12,13.4 L14.2,11.4 L16.5,13.4 L19.1,11.6 L19.4,13.6 L16.5,15.6 L14.2,13.6 L12,15.6 L9.8,13.6 L7.5,15.6 L4.6,13.6 Z"),
		// Generic fallback shape for an unknown icon key (what Get returns).
		["disc"] = Solid("M12,2 A10,10 0 1 0 12.01,2 Z"),
	};

	/// <summary>
	/// Nonzero filling treats overlapping subpaths drawn in the same direction as one filled union,
	/// which suits shapes such as "sword", whose blade, guard, grip and pommel are separate
	/// rectangles that only touch or overlap and never need a hole. Full circles in both helpers'
	/// paths are written as an arc that ends 0.01 beside its start point, because an SVG arc whose
	/// end equals its start draws nothing.
	/// </summary>
	private static IconShape Solid(string path) { return new IconShape { Path = path, EvenOdd = false }; }

	/// <summary>
	/// Under even-odd filling, any area covered by an even number of subpaths is left empty, so a
	/// smaller subpath inside a larger one punches a hole. For "band", the outer circle of radius
	/// 9.6 and the inner circle of radius 4.8, both centred near (12,12), leave a ring 4.8 units
	/// wide. Inner marks such as the tick in "check" or the lines in "scroll" show as cut-outs, not
	/// as filled strokes.
	/// </summary>
	private static IconShape Holed(string path) { return new IconShape { Path = path, EvenOdd = true }; }

	/// <summary>The shape for an icon key, falling back to the generic disc for an unknown or empty key.</summary>
	public static IconShape Get(string iconKey)
	{
		// The null-or-empty test must run before TryGetValue, since a Dictionary throws
		// ArgumentNullException for a null key. Lookup uses the dictionary's default comparer,
		// which is ordinal and case-sensitive, so "Crown" misses and yields the "disc" shape, not
		// "crown". IconShape is a struct, so the caller gets its own copy and changing its fields
		// leaves the table entry as it is.
		return !string.IsNullOrEmpty(iconKey) && Shapes.TryGetValue(iconKey, out var shape) ? shape : Shapes[FallbackKey];
	}

	/// <summary>The shape as WPF geometry markup: a leading "F0"/"F1" prefix encodes the fill rule.</summary>
	public static string ToWpfGeometry(string iconKey)
	{
		// Resolving once keeps the prefix and the path from the same shape, including the fallback
		// case.
		var shape = Get(iconKey);
		// In WPF path markup a leading F0 selects the EvenOdd fill rule and F1 selects Nonzero,
		// and the prefix has to come before the first command, separated by a space. For example,
		// "band" gives "F0 M12,2.4 A9.6,9.6 …", while an unknown key gives "F1 M12,2 A10,10 0 1 0
		// 12.01,2 Z", the solid disc.
		return (shape.EvenOdd ? "F0 " : "F1 ") + shape.Path;
	}

	/// <summary>The SVG fill-rule for the shape ("evenodd" for cut-out shapes, otherwise "nonzero").</summary>
	public static string SvgFillRule(string iconKey)
	{
		// Returns only the value for an SVG fill-rule attribute, not the path; a caller building
		// SVG takes the path from Get with the same key, and because both calls resolve the same
		// fallback, an unknown key still pairs the disc path with "nonzero".
		return Get(iconKey).EvenOdd ? "evenodd" : "nonzero";
	}
}
