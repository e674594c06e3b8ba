using System.Globalization;
using System.Text;

namespace QuabeVio.Shared.Data.Seasons;

/// <summary>Seasonal props: small festive items drawn as layered vector shapes
/// (<see cref="SeasonalPropLayer"/>), picked by holiday theme and the reader's language.</summary>
public static class SeasonalProps
{
	/// <summary>
	/// The dark outline shared by many shapes and used for wicks and eyes.
	/// </summary>
	private const string Ink = "#2A1A10";

	/// <summary>The prop for a theme, tailored to the language it is being read in (e.g. Dutch
	/// readers get kerststol, Germans an Adventskranz). Only the first two letters of the
	/// language are used.</summary>
	public static SeasonalProp? For(string themeId, string language, System.DateTime today)
	{
		// A null language becomes empty, which matches no case below, so the result is null
		// instead of an exception. Case and surrounding spaces are ignored.
		string lang = (language ?? "").Trim().ToLowerInvariant();
		// Region suffixes are cut off, so "nl-NL" and "nl_BE" both become "nl". Anything shorter
		// than two letters is kept as it is and matches nothing.
		if (lang.Length > 2) lang = lang[..2];
		// A null theme is treated as an unknown theme, so the method returns null.
		string? id = PropId(themeId ?? "", lang, today);
		// A null id means this theme and language have no prop. Build is skipped then.
		return id == null ? null : Build(id);
	}

	/// <summary>The prop for a theme together with the Advent Sunday that today falls in.</summary>
	public static SeasonalPropPick Pick(string themeId, string language, System.DateTime today)
		=> new()
		{
			Prop = For(themeId, language, today),
			Advent = AdventSundays(today),
		};

	/// <summary>
	/// Every id returned here must have a case in Build, or the prop is silently lost as null.
	/// Unknown themes and languages give null.
	/// </summary>
	private static string? PropId(string themeId, string lang, System.DateTime today)
		=> themeId switch
		{
			"yule" => lang switch
			{
				"nl" => today.Month == 12 && today.Day <= 5 ? "chocoladeletter" : "kerststol",
				"de" => "adventskranz",
				"it" => "panettone",
				"fr" => "buche",
				"es" => "turron",
				"pl" => "pierogi",
				"cs" => "vanocka",
				"pt" => "bolorei",
				_ => null,
			},
			"newyear" => lang switch
			{
				"nl" => "oliebollen",
				"de" => "gluecksschwein",
				"es" or "pt" => "uvas",
				"ru" or "uz" => "mandarinas",
				"tr" => "nar",
				_ => null,
			},
			"halloween" => lang switch
			{
				"es" => "calavera",
				"pl" or "cs" => "znicze",
				"fr" => "chrysantheme",
				_ => null,
			},
			"easter" => lang switch
			{
				"pl" => "baranek",
				"cs" => "pomlazka",
				"de" => "osterstrauch",
				"it" => "uovo",
				"fr" => "cloche",
				_ => null,
			},
			"midsummer" => lang switch
			{
				"pl" or "ru" or "cs" => "wianek",
				"es" or "pt" => "hoguera",
				_ => null,
			},
			_ => null,
		};

	/// <summary>Which Sunday of Advent (1 to 4) today's date has reached, or 0 before the first
	/// Sunday of Advent. January still counts against the previous Christmas.</summary>
	public static int AdventSundays(System.DateTime today)
	{
		// Time of day is dropped so a late hour on a Sunday still compares equal to that Sunday
		// and the week count is not thrown off by fractions.
		today = today.Date;
		// In January the current season is the one whose Christmas fell in the previous year, so
		// the count stays at 4 through January. From February on, the current year's first Sunday
		// lies ahead and the result is 0 until it arrives.
		int year = today.Month == 1 ? today.Year - 1 : today.Year;
		var xmas      = new System.DateTime(year, 12, 25);
		// DayOfWeek numbers Sunday as 0. Mapping it to 7 makes a Sunday Christmas step back a full
		// week, because Christmas Day itself is not the fourth Sunday. If Christmas is a
		// Wednesday, wd is 3, lastSun is 22 December and firstSun is 1 December. If Christmas is a
		// Sunday, wd is 7, lastSun is 18 December and firstSun is 27 November.
		int wd        = (int)xmas.DayOfWeek == 0 ? 7 : (int)xmas.DayOfWeek;
		var lastSun   = xmas.AddDays(-wd);              // the last Sunday before Christmas
		var firstSun  = lastSun.AddDays(-21);           // the first of Advent, four Sundays in
		if (today < firstSun) return 0;                 // Advent has not started yet
		// Whole weeks since the first Sunday, counted from 1. On the first Sunday n is 1, six days
		// later it is still 1, and on the next Sunday it is 2.
		int n = 1 + (int)((today - firstSun).TotalDays / 7);
		// The days from the fourth Sunday through Christmas and the rest of the season would give
		// 5 or more, so the result is capped at 4 and never goes past the candle count.
		return System.Math.Min(4, n);
	}

	/// <summary>
	/// Returns null for any id without a case below, so callers can pass ids from outside without a
	/// check. A new prop needs an entry here, in Ids and, if it is to be picked, in PropId.
	/// </summary>
	public static SeasonalProp? Build(string id)
	{
		// The layers are appended to this object in call order. Later calls are drawn over earlier
		// ones, and the drawing methods below rely on that order.
		var p = new SeasonalProp { Id = id };
		switch (id)
		{
			case "panettone": Panettone(p); break;
			case "buche": Buche(p); break;
			case "kerststol": Kerststol(p); break;
			case "chocoladeletter": Chocoladeletter(p); break;
			case "adventskranz": Adventskranz(p); break;
			case "turron": Turron(p); break;
			case "pierogi": Pierogi(p); break;
			case "vanocka": Vanocka(p); break;
			case "bolorei": BoloRei(p); break;
			case "oliebollen": Oliebollen(p); break;
			case "gluecksschwein": Gluecksschwein(p); break;
			case "uvas": Uvas(p); break;
			case "mandarinas": Mandarinas(p); break;
			case "nar": Nar(p); break;
			case "calavera": Calavera(p); break;
			case "znicze": Znicze(p); break;
			case "chrysantheme": Chrysantheme(p); break;
			case "baranek": Baranek(p); break;
			case "pomlazka": Pomlazka(p); break;
			case "osterstrauch": Osterstrauch(p); break;
			case "uovo": Uovo(p); break;
			case "cloche": Cloche(p); break;
			case "wianek": Wianek(p); break;
			case "hoguera": Hoguera(p); break;
			default: return null;
		}
		// A known id always gives a prop with its Width set by its drawing method.
		return p;
	}

	// -- path helpers --------------------------------------------------------------------------

	static string N(double v) => System.Math.Round(v, 2).ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// A path arc whose start and end points coincide draws nothing under SVG path rules. The
	/// ellipse is therefore two half arcs, left point to right point and back. For x=0, rx=10 the
	/// arcs run from -10 to 10 and back to -10.
	/// </summary>
	static string Ellipse(double x, double y, double rx, double ry)
		=> $"M{N(x - rx)},{N(y)} A{N(rx)},{N(ry)} 0 1 0 {N(x + rx)},{N(y)} A{N(rx)},{N(ry)} 0 1 0 {N(x - rx)},{N(y)} Z ";

	/// <summary>
	/// A circle is an ellipse with equal radii, so it inherits the two-arc form and can be
	/// concatenated into one multi-shape path.
	/// </summary>
	static string Circle(double x, double y, double r) => Ellipse(x, y, r, r);

	/// <summary>A petal: two curves meeting at the tip, pointing a degrees, l long, half-width w.</summary>
	static string Petal(double x, double y, double a, double l, double w)
	{
		// Angles come in degrees, with 0 pointing along +x. Because y grows downward here,
		// positive angles turn clockwise on screen.
		double t = a * System.Math.PI / 180.0;
		double cos = System.Math.Cos(t), sin = System.Math.Sin(t);
		double tx = x + cos * l, ty = y + sin * l;
		// (px, py) is the unit normal to the petal's axis scaled by w. Adding it on one side and
		// subtracting it on the other makes the two curves bulge symmetrically.
		double px = -sin * w, py = cos * w;
		// Both control points sit at the axis midpoint, so the widest part is halfway along. A
		// quadratic curve only reaches half its control offset, so the drawn half-width is about
		// w/2. For a=0, l=20, w=6 at the origin, the tip is (20,0) and the controls are (10,6) and
		// (10,-6).
		double mx = x + cos * l * 0.5, my = y + sin * l * 0.5;
		return $"M{N(x)},{N(y)} Q{N(mx + px)},{N(my + py)} {N(tx)},{N(ty)} Q{N(mx - px)},{N(my - py)} {N(x)},{N(y)} Z ";
	}

	/// <summary>
	/// Every layer goes through here or Line or Effect and is appended to p.Layers. The returned
	/// layer may still be edited, as the chocolate letter's shadow is. top and bottom are the
	/// gradient's y extent in the same coordinates as the path.
	/// </summary>
	static SeasonalPropLayer Shape(SeasonalProp p, string path, string fill, string fill2 = "",
		double top = 0, double bottom = 0, string stroke = "", double sw = 0, double opacity = 1, bool evenOdd = false)
	{
		var layer = new SeasonalPropLayer
		{
			Path = path, Fill = fill, Fill2 = fill2, GradTop = top, GradBottom = bottom,
			Stroke = stroke, StrokeWidth = sw, Opacity = opacity, EvenOdd = evenOdd,
		};
		p.Layers.Add(layer);
		return layer;
	}

	/// <summary>
	/// A stroke-only layer with no fill. Open subpaths such as hatching and ribbons go here.
	/// </summary>
	static void Line(SeasonalProp p, string path, string stroke, double sw, double opacity = 1)
		=> p.Layers.Add(new SeasonalPropLayer { Path = path, Stroke = stroke, StrokeWidth = sw, Opacity = opacity });

	/// <summary>
	/// A non-path layer placed by position and size and identified by kind. The returned layer lets
	/// a caller set extra fields such as Advent.
	/// </summary>
	static SeasonalPropLayer Effect(SeasonalProp p, string kind, double x, double y, double size, string color = "")
	{
		var layer = new SeasonalPropLayer { Kind = kind, X = x, Y = y, Size = size, Color = color };
		p.Layers.Add(layer);
		return layer;
	}

	// the foil plate most of the foods sit on
	static void Plate(SeasonalProp p, double rx)
	{
		// The gradient runs exactly over the ellipse's height. For rx=86, ry is 9.46, so it spans
		// y -12.46 to 6.46.
		Shape(p, Ellipse(0, -3, rx, rx * 0.11), "#E6E8F0", "#B8BCC8", -3 - rx * 0.11, -3 + rx * 0.11, "#7C8090", 1.2);
		// Drawn after the plate and about 1.5 higher, so it reads as a sheen on the top surface.
		Shape(p, Ellipse(0, -4.5, rx * 0.78, rx * 0.07), "#F6F7FB", "", 0, 0, "", 0, 0.9); // highlight on the foil
	}

	// -- Italy: panettone (Christmas) ---------------------------------------------------------

	static void Panettone(SeasonalProp p)
	{
		p.Width = 76;
		// the paper case, seen behind the dome: brown, ribbed, a little flared at the base
		Shape(p, "M-34,0 L-32,-50 L32,-50 L34,0 Z", "#D9B57A", "#9C7442", -50, 0, Ink, 1.6);
		Line(p, "M-24,-2 L-23,-48 M-12,-1 L-11.5,-49 M0,-1 L0,-49 M12,-1 L11.5,-49 M24,-2 L23,-48", "#8A6636", 1.2, 0.8);
		// the dome, lit from above
		Shape(p, "M-37,-47 C-39,-78 -21,-97 0,-97 C21,-97 39,-78 37,-47 Q0,-41 -37,-47 Z",
			"#F0BF62", "#B87528", -97, -45, Ink, 1.6);
		// the scored cross and the shallow crater it bakes into the crust
		Shape(p, "M-31,-73 C-22,-93 22,-93 31,-73 C18,-81 -18,-81 -31,-73 Z", "#8E5420", "", 0, 0, "", 0, 0.55);
		Line(p, "M-11,-89 L10,-79 M10,-89 L-11,-79", "#6A3A12", 2.2, 0.85);
		// raisins and candied fruit
		Shape(p,
			Circle(-22,-60,2.4) + Circle(-6,-66,2.2) + Circle(14,-62,2.4) + Circle(25,-55,2) + Circle(-28,-52,2) + Circle(4,-54,2.2),
			"#5A2414");
		Shape(p, Circle(-14,-55,2.2) + Circle(20,-70,2) + Circle(-20,-72,1.8) + Circle(30,-64,1.6), "#F08A2A");
		// the red band with a bow
		Shape(p, "M-33.3,-32 L33.3,-32 L33.7,-23 L-33.7,-23 Z", "#C8283A", "", 0, 0, "#7A1420", 1);
		Shape(p, "M0,-28 C-10,-38 -18,-34 -14,-27 C-18,-21 -10,-18 0,-28 Z M0,-28 C10,-38 18,-34 14,-27 C18,-21 10,-18 0,-28 Z",
			"#E0384A", "", 0, 0, "#7A1420", 1);
		Shape(p, Circle(0,-28,3), "#A81E2E");
	}

	// -- France: bûche de Noël (Christmas) ---------------------------------------------------

	static void Buche(SeasonalProp p)
	{
		p.Width = 170;
		Plate(p, 86);
		// the log, seen at a slight angle
		Shape(p, "M-70,-12 C-75,-30 -66,-52 -50,-54 L56,-54 C72,-54 76,-12 60,-9 L-50,-9 C-60,-9 -68,-8 -70,-12 Z",
			"#74411F", "#3E1F0D", -54, -9, Ink, 1.6);
		Line(p, "M-46,-45 C-20,-49 10,-41 40,-47 M-44,-31 C-10,-35 20,-27 50,-33 M-40,-19 C-10,-21 30,-15 52,-21",
			"#2E160A", 2.2, 0.8);
		// the cut end with its cream spiral
		Shape(p, Ellipse(58,-31.5,13,21.5), "#83502C", "", 0, 0, Ink, 1.4);
		Line(p, "M58,-31 C62,-33 64,-27 60,-24 C54,-20 48,-28 52,-35 C58,-44 70,-37 68,-26 C66,-16 54,-12 48,-20",
			"#F1D9B5", 2, 1);
		// the icing-sugar snow along the top
		Shape(p, "M-52,-53 C-30,-61 -10,-50 10,-57 C30,-62 45,-52 57,-54 C44,-49 22,-48 2,-50 C-20,-47 -40,-49 -52,-53 Z",
			"#FFFFFF", "", 0, 0, "", 0, 0.9);
		// holly: two leaves with three red berries
		Shape(p, Petal(-14,-58,200,20,6) + Petal(-14,-58,245,18,5.5), "#2E7D3A", "", 0, 0, "#164A20", 1);
		Shape(p, Circle(-12,-59,3.4) + Circle(-17,-61,3) + Circle(-9,-63,2.8), "#D41E2E", "", 0, 0, "#7A0E16", 0.8);
		// a meringue mushroom
		Shape(p, "M-44,-54 C-45,-66 -27,-66 -28,-54 Z", "#F6E8D4", "", 0, 0, "#B89878", 1); // mushroom
		Shape(p, "M-39,-54 L-38,-47 L-34,-47 L-33,-54 Z", "#EADBC2", "", 0, 0, "#B89878", 1); // its stem
		Shape(p, Circle(-40,-60,1.6) + Circle(-33,-61,1.4), "#C8283A"); // red cap spots
	}

	// -- Dutchmen: kerststol (stollen, Christmas) --------------------------------------------

	static void Kerststol(SeasonalProp p)
	{
		p.Width = 150;
		Plate(p, 78);
		// the loaf, dusted with icing sugar
		string body = "M-58,-6 C-66,-12 -64,-36 -40,-42 C-10,-50 20,-50 44,-42 C64,-36 66,-12 58,-6 Z";
		Shape(p, body, "#D9A35A", "#A86E2E", -50, -6, Ink, 1.6);
		string top = "M-62,-16 C-64,-32 -42,-42 -10,-46 C20,-48 52,-42 62,-18 C40,-27 -40,-27 -62,-16 Z";
		Shape(p, top, "#FFFFFF", "", 0, 0, "", 0, 0.95);
		// dried fruit showing through the dusting
		Shape(p, Circle(-30,-22,1.6) + Circle(-6,-18,1.6) + Circle(22,-24,1.6) + Circle(40,-16,1.4), "#5A2414", "", 0, 0, "", 0, 0.8);
		// the cut slice at one end, with its almond paste core
		Shape(p, "M-74,-6 L-73,-40 C-72,-46 -58,-46 -57,-40 L-56,-6 Z", "#F2D7A0", "", 0, 0, Ink, 1.4);
		Shape(p, "M-74,-40 C-72,-46 -58,-46 -57,-40 L-57.5,-37 C-60,-41 -71,-41 -73.6,-37 Z", "#FFFFFF", "", 0, 0, "", 0, 1);
		Shape(p, Ellipse(-65,-22,4.5,8), "#F4E08A", "", 0, 0, "#C8AA48", 0.8); // almond paste
		Shape(p, Circle(-70,-31,1.4) + Circle(-60,-12,1.4) + Circle(-61,-33,1.2), "#5A2414", "", 0, 0, "", 0, 1); // raisins in the slice
	}

	// -- Dutchmen: chocoladeletter (Sinterklaas) ---------------------------------------------

	static void Chocoladeletter(SeasonalProp p)
	{
		p.Width = 110;
		// the letter with its two counters: a dark offset copy as its shadow, then the letter itself
		Shape(p, "M-24,0 L-24,-82 L8,-82 C28,-82 34,-70 32,-59 C31,-51 26,-46 20,-44 C30,-41 36,-33 36,-22 C36,-8 24,0 8,0 Z M-10,-68 L-10,-49 L6,-49 C14,-49 18,-53 18,-58.5 C18,-64 14,-68 6,-68 Z M-10,-36 L-10,-14 L8,-14 C16,-14 21,-18 21,-25 C21,-32 16,-36 8,-36 Z",
			"#3A1E0E", "", 0, 0, "", 0, 1, evenOdd: true).Path = Shift("M-24,0 L-24,-82 L8,-82 C28,-82 34,-70 32,-59 C31,-51 26,-46 20,-44 C30,-41 36,-33 36,-22 C36,-8 24,0 8,0 Z M-10,-68 L-10,-49 L6,-49 C14,-49 18,-53 18,-58.5 C18,-64 14,-68 6,-68 Z M-10,-36 L-10,-14 L8,-14 C16,-14 21,-18 21,-25 C21,-32 16,-36 8,-36 Z", 5, -3);
		// The same three subpaths as the shadow. Any edit to the letter must be made in all three
		// string copies, or the shadow stops matching.
		Shape(p, "M-24,0 L-24,-82 L8,-82 C28,-82 34,-70 32,-59 C31,-51 26,-46 20,-44 C30,-41 36,-33 36,-22 C36,-8 24,0 8,0 Z M-10,-68 L-10,-49 L6,-49 C14,-49 18,-53 18,-58.5 C18,-64 14,-68 6,-68 Z M-10,-36 L-10,-14 L8,-14 C16,-14 21,-18 21,-25 C21,-32 16,-36 8,-36 Z",
			"#7A4324", "#4C2611", -82, 0, "#2A1208", 1.4, 1, evenOdd: true);
		Line(p, "M-21,-79 L7,-79 C22,-79 29,-71 29,-62", "#B8784A", 1.6, 0.7); // the highlight along the top edge
		// chocolate buttons scattered at its foot
		Shape(p, Ellipse(-38,-4,6,4.6) + Ellipse(-50,-3.5,5.5,4.2) + Ellipse(46,-4,6,4.6)
			+ Ellipse(56,-3,5,4) + Ellipse(-44,-10,5.5,4.2) + Ellipse(51,-10,5.2,4),
			"#B36A2E", "#7A4218", -14, 0, "#4A2610", 1);
	}

	/// <summary>
	/// Tokens are split on single spaces. A leading command letter is kept, and only tokens holding
	/// exactly one "x,y" pair of numbers are moved. Lone numbers, empty tokens and tokens that do
	/// not parse are left unchanged. Output is rounded through N. For example, "C28,-82" moved by
	/// (5,-3) becomes "C33,-85".
	/// </summary>
	static string Shift(string path, double dx, double dy)
	{
		// moves every "x,y" coordinate pair of the path by (dx, dy)
		var toks = path.Split(' ');
		for (int i = 0; i < toks.Length; i++)
		{
			string t = toks[i];
			if (t.Length == 0) continue;
			// Only the first character is treated as a command, so a pair must be written directly
			// after its letter or on its own.
			string cmd = char.IsLetter(t[0]) ? t[..1] : "";
			string xy = cmd.Length > 0 ? t[1..] : t;
			if (xy.Length == 0) continue;
			var p = xy.Split(',');
			if (p.Length == 2
				&& double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double a)
				&& double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double b))
				toks[i] = cmd + N(a + dx) + "," + N(b + dy);
		}
		// Rejoining with single spaces keeps the token layout, so shifting twice moves the path by
		// the sum.
		return string.Join(" ", toks);
	}

	// -- Germany, Austria, Switzerland: Adventskranz (Advent) --------------------------------

	static void Adventskranz(SeasonalProp p)
	{
		p.Width = 160;
		// the wreath: an evergreen ring seen at an angle
		string ring = Ellipse(0, -16, 74, 20) + Ellipse(0, -19, 44, 9);
		// The same ring drawn 7 lower and underneath gives the wreath its visible side wall.
		// evenOdd makes the inner ellipse a hole.
		Shape(p, Ellipse(0, -9, 74, 20) + Ellipse(0, -12, 44, 9), "#163A20", "", 0, 0, "", 0, 1, evenOdd: true); // wall
		Shape(p, ring, "#3A7A44", "#1E4A28", -36, 4, "#10301A", 1.2, 1, evenOdd: true);
		// the evergreen's texture: needle tufts around the ring
		var sb = new StringBuilder();
		// 44 tufts spaced evenly around the ring.
		for (int i = 0; i < 44; i++)
		{
			double t = i / 44.0 * System.Math.PI * 2;
			// (i*7)%5 cycles through 0 to 4 in a scattered order, so bob ranges from 0.62 to 0.92
			// and the tufts stay inside the ring at irregular depths.
			double bob = 0.62 + 0.3 * ((i * 7) % 5) / 4.0;
			double ox = System.Math.Cos(t) * 74 * bob, oy = -17 + System.Math.Sin(t) * 20 * bob;
			// Each tuft leans 1.2 radians past the tangent. It is flattened vertically, 7 by 3, to
			// match the ring's tilt.
			sb.Append($"M{N(ox)},{N(oy)} L{N(ox + System.Math.Cos(t + 1.2) * 7)},{N(oy + System.Math.Sin(t + 1.2) * 3)} ");
		}
		Line(p, sb.ToString(), "#7CC48A", 1.4, 0.75);
		// red berries and brown cones tucked into it
		Shape(p, Circle(-60,-6,3) + Circle(-30,0,3) + Circle(36,1,3) + Circle(62,-8,3) + Circle(8,-34,2.6) + Circle(-50,-30,2.6), "#D41E2E", "", 0, 0, "#7A0E16", 0.8);
		Shape(p, Ellipse(-16,1,5,3.6) + Ellipse(50,-2,5,3.6) + Ellipse(-66,-22,4.6,3.4), "#8A5A30", "", 0, 0, "#4A2E14", 0.8); // cones
		// four candles, one for each Sunday of Advent
		Candle(p, -18, -30, 1); Candle(p, 24, -31, 2); Candle(p, 50, -12, 3); Candle(p, -48, -11, 4);
		// the ribbon bow at the front
		Shape(p, "M-6,4 C-12,12 -20,12 -22,6 L-14,2 Z M6,4 C12,12 20,12 22,6 L14,2 Z", "#C8283A", "", 0, 0, "#7A1420", 1);
	}

	/// <summary>
	/// baseY is the bottom of the 40-tall column. The wick and flame sit above baseY - 40.
	/// </summary>
	static void Candle(SeasonalProp p, double x, double baseY, int advent)
	{
		// the red column with a highlight; its flame belongs to Advent Sunday N
		Shape(p, $"M{N(x - 6.5)},{N(baseY)} L{N(x - 6.5)},{N(baseY - 40)} L{N(x + 6.5)},{N(baseY - 40)} L{N(x + 6.5)},{N(baseY)} Z",
			"#D8303A", "#9A1A24", baseY - 40, baseY, "#5A0E14", 1.2);
		Shape(p, Ellipse(x, baseY - 40, 6.5, 2.2), "#E85A62", "", 0, 0, "", 0, 1); // molten rim
		Line(p, $"M{N(x - 3)},{N(baseY - 38)} L{N(x - 3)},{N(baseY - 6)}", "#F08A90", 1.4, 0.6);
		Line(p, $"M{N(x)},{N(baseY - 40)} L{N(x)},{N(baseY - 45)}", Ink, 1.2);
		// The flame is tagged with its Sunday number, so Advent can be matched against
		// AdventSundays for each candle.
		Effect(p, "flame", x, baseY - 44, 13).Advent = advent;
	}

	// -- Spain: turrón (Christmas) -----------------------------------------------------------

	static void Turron(SeasonalProp p)
	{
		p.Width = 130;
		// wafer paper under a slab of turrón with almonds in it
		Shape(p, "M-62,-2 L-48,-12 L62,-12 L48,-2 Z", "#F4F0E6", "", 0, 0, "#B8B0A0", 1);
		Shape(p, "M-50,-8 L-50,-40 L38,-40 L38,-8 Z", "#EBD4A0", "#C9A76A", -40, -8, Ink, 1.4);
		Shape(p, "M-50,-40 L-38,-50 L50,-50 L38,-40 Z", "#F6E6C0", "", 0, 0, Ink, 1.4); // the top face
		Shape(p, "M38,-8 L38,-40 L50,-50 L50,-18 Z", "#C8A464", "", 0, 0, Ink, 1.4); // the near end-cut
		// the almonds on the face
		Shape(p,
			Ellipse(-38,-24,5,3.2) + Ellipse(-22,-32,5,3.2) + Ellipse(-8,-20,5,3.2) + Ellipse(8,-30,5,3.2) + Ellipse(24,-18,5,3.2) + Ellipse(-30,-14,4.6,3) + Ellipse(26,-33,4.4,3),
			"#B07A3A", "", 0, 0, "#7A4E20", 0.8);
		// a second, smaller piece beside it
		Shape(p, "M44,-2 L44,-24 L66,-24 L66,-2 Z", "#EBD4A0", "#C9A76A", -24, -2, Ink, 1.4);
		Shape(p, "M44,-24 L50,-29 L72,-29 L66,-24 Z", "#F6E6C0", "", 0, 0, Ink, 1.2);
		Shape(p, Ellipse(52,-13,4.4,2.8) + Ellipse(60,-18,3.6,2.4), "#B07A3A", "", 0, 0, "#7A4E20", 0.8);
	}

	// -- Poland: pierogi (Christmas Eve) -----------------------------------------------------

	static void Pierogi(SeasonalProp p)
	{
		p.Width = 140;
		Plate(p, 70);
		// The two rear dumplings are drawn first, so the plumper front one covers their inner
		// ends.
		Dumpling(p, -30, -9, 1); Dumpling(p, 28, -9, 1);
		// the front one, plumper
		Dumpling(p, 0, -18, 1.08);
		// crisp specks of browned butter and onion
		Shape(p, Circle(-34,-22,1.8) + Circle(-22,-25,1.6) + Circle(4,-36,1.8) + Circle(-6,-33,1.4) + Circle(30,-24,1.8) + Circle(22,-21,1.4), "#B8742A");
		Effect(p, "steam", 0, -40, 40);
	}

	/// <summary>
	/// (x, y) is the middle of the flat base, and s scales the width of 26 and height of 22. The
	/// Bezier control points sit at 1.2 times the height, so the top of the arc reaches about 0.9
	/// of rh.
	/// </summary>
	static void Dumpling(SeasonalProp p, double x, double y, double s)
	{
		// the half-moon, set down on the plate
		double rw = 26 * s, rh = 22 * s;
		Shape(p, $"M{N(x - rw)},{N(y)} C{N(x - rw)},{N(y - rh * 1.2)} {N(x + rw)},{N(y - rh * 1.2)} {N(x + rw)},{N(y)} Q{N(x)},{N(y + 4 * s)} {N(x - rw)},{N(y)} Z",
			"#F2D394", "#C48A3C", y - rh, y, "#6A4818", 1.4);
		// the pinch marks of the seal along the arc
		var sb = new StringBuilder();
		// i runs from 0 to 10 inclusive, giving 11 marks from the left end (angle pi) to the right
		// end (angle 0). Each mark points 3.2 inward from just inside the edge.
		for (int i = 0; i <= 10; i++)
		{
			double t = i / 10.0;
			double a = System.Math.PI * (1 - t);
			double cx = x + System.Math.Cos(a) * rw * 0.97, cy = y - System.Math.Sin(a) * rh * 0.9;
			sb.Append($"M{N(cx)},{N(cy)} L{N(cx - System.Math.Cos(a) * 3.2)},{N(cy + System.Math.Sin(a) * 3.2)} ");
		}
		Line(p, sb.ToString(), "#8A6024", 1.4);
		Line(p, $"M{N(x - rw * 0.5)},{N(y - rh * 0.45)} Q{N(x)},{N(y - rh * 0.7)} {N(x + rw * 0.5)},{N(y - rh * 0.45)}", "#FFFFFF", 2, 0.55);
	}

	// -- Czech Republic: vánočka (Christmas) -------------------------------------------------

	static void Vanocka(SeasonalProp p)
	{
		p.Width = 150;
		Plate(p, 78);
		// the braided loaf, seen at an angle
		Shape(p, "M-68,-6 C-74,-10 -72,-26 -56,-31 C-30,-40 30,-40 56,-31 C72,-26 74,-10 68,-6 Z",
			"#E8A84E", "#A85E1C", -40, -6, "#6A3810", 1.4); // bottommost braid band
		var braid = new StringBuilder();
		// Ten diagonal strands 12.6 apart span the lower band from about x -62 to 64. The upper
		// band is drawn after them so it covers their tops.
		for (int i = 0; i < 10; i++)
		{
			double x = -58 + i * 12.6;
			braid.Append($"M{N(x - 4)},{N(-8)} C{N(x + 4)},{N(-14)} {N(x - 2)},{N(-26)} {N(x + 8)},{N(-33)} ");
		}
		Line(p, braid.ToString(), "#8A4A14", 2.2, 0.85);
		Shape(p, "M-48,-30 C-50,-44 -28,-52 0,-52 C28,-52 50,-44 48,-30 C30,-36 -30,-36 -48,-30 Z",
			"#F0B65A", "#B46A22", -52, -30, "#6A3810", 1.4);
		// the top braid
		var down = new StringBuilder();
		// Seven shorter strands for the narrower top band, starting 20 further right so they stay
		// centred.
		for (int i = 0; i < 7; i++)
		{
			double x = -38 + i * 12.6;
			down.Append($"M{N(x - 3)},{N(-33)} C{N(x + 3)},{N(-38)} {N(x - 1)},{N(-45)} {N(x + 6)},{N(-50)} ");
		}
		Line(p, down.ToString(), "#8A4A14", 2, 0.85);
		Line(p, "M-50,-24 C-26,-30 26,-30 50,-24 M-30,-46 C-10,-50 10,-50 30,-46", "#FFF2D8", 2, 0.45); // the glaze's shine
		// flaked almonds
		Shape(p, Ellipse(-30,-45,3.2,1.6) + Ellipse(-14,-49,3.2,1.6) + Ellipse(4,-50,3.2,1.6) + Ellipse(20,-48,3.2,1.6) + Ellipse(34,-43,3.2,1.6)
			+ Ellipse(-44,-31,3,1.5) + Ellipse(46,-31,3,1.5), "#F6E8C8", "", 0, 0, "#C8A878", 0.6);
		// raisins
		Shape(p, Circle(-24,-20,1.5) + Circle(10,-18,1.5) + Circle(36,-22,1.4) + Circle(-46,-16,1.4), "#5A2414", "", 0, 0, "", 0, 1);
	}

	// -- Portugal: bolo-rei (Christmas) ------------------------------------------------------

	static void BoloRei(SeasonalProp p)
	{
		p.Width = 150;
		Plate(p, 78);
		// the ring cake seen at an angle, with its hole in the middle
		string ring = Ellipse(0, -14, 66, 24) + Ellipse(0, -20, 24, 8);
		// The darker copy is drawn 6 lower and underneath, forming the cake's side. evenOdd turns
		// the inner ellipse into the hole.
		Shape(p, Ellipse(0, -8, 66, 24) + Ellipse(0, -14, 24, 8), "#9A5A1E", "", 0, 0, "", 0, 1, evenOdd: true);
		Shape(p, ring, "#E8A44C", "#B4661E", -38, 10, "#6A3810", 1.4, evenOdd: true);
		// the crystallised fruit on top
		Shape(p, Ellipse(-44,-14,7,4) + Ellipse(40,-8,7,4) + Ellipse(4,2,7,4) + Ellipse(-10,-34,6,3.4), "#D81E2E", "", 0, 0, "#7A0E16", 0.8);
		Shape(p, Ellipse(-22,-2,7,3.6) + Ellipse(30,-30,6,3.4) + Ellipse(54,-18,5,3), "#3E9A3A", "", 0, 0, "#1E5A1E", 0.8);
		Shape(p, Ellipse(18,-2,6,3.4) + Ellipse(-48,-28,6,3.4) + Ellipse(-56,-6,5,3), "#F0A020", "", 0, 0, "#9A6010", 0.8);
		Shape(p, Ellipse(-30,-36,4,2.4) + Ellipse(52,-30,4,2.4) + Ellipse(-62,-18,3.6,2.2) + Ellipse(36,2,4,2.4), "#F6E070", "", 0, 0, "#B09830", 0.6);
		// sugar crumbs
		Shape(p, Circle(-36,-8,1.3) + Circle(-4,-30,1.3) + Circle(24,-16,1.3) + Circle(48,-4,1.3) + Circle(-14,4,1.3) + Circle(10,-36,1.3) + Circle(-52,-18,1.3), "#FFFFFF", "", 0, 0, "", 0, 1);
	}

	// -- Netherlands: oliebol (New Year's Eve) -----------------------------------------------

	static void Oliebollen(SeasonalProp p)
	{
		// five dough balls in a paper bowl
		p.Width = 110;
		// The balls are drawn before the bowl, so its front covers their lower halves. The top
		// ball is added last so it sits over the four below it.
		Ball(p, -24, -42, 15);
		Ball(p, 22, -43, 15);
		Ball(p, -38, -36, 11);
		Ball(p, 38, -37, 11);
		Ball(p, -1, -62, 16);
		// the bowl: white with blue print
		Shape(p, "M-50,-34 C-48,-8 -28,0 0,0 C28,0 48,-8 50,-34 Z", "#F6F8FC", "#C8D0E0", -34, 0, "#40508A", 1.6);
		Shape(p, "M-49,-28 C-46,-22 46,-22 49,-28 L48.6,-24 C44,-17 -44,-17 -48.6,-24 Z", "#2A4FA8"); // the blue stripe
		Shape(p, Circle(-24,-11,2.6) + Circle(0,-8,2.6) + Circle(24,-11,2.6), "#2A4FA8"); // the print
		Line(p, "M-24,-15 L-24,-7 M0,-12 L0,-4 M24,-15 L24,-7", "#2A4FA8", 1.4);
		Shape(p, Ellipse(0,-34,50,4), "#E8ECF4", "", 0, 0, "#40508A", 1.2); // the rim the balls sit on
		Effect(p, "steam", 0, -80, 34);
	}

	static void Ball(SeasonalProp p, double x, double y, double r)
	{
		// The gradient covers exactly the ball's diameter, from y - r to y + r.
		Shape(p, Circle(x, y, r), "#C07A34", "#6E3A14", y - r, y + r, "#4A2610", 1.2);
		// the powdered sugar on top
		Shape(p, $"M{N(x - r * 0.9)},{N(y - r * 0.3)} C{N(x - r * 0.8)},{N(y - r * 1.15)} {N(x + r * 0.8)},{N(y - r * 1.15)} {N(x + r * 0.9)},{N(y - r * 0.3)} C{N(x + r * 0.4)},{N(y - r * 0.55)} {N(x - r * 0.4)},{N(y - r * 0.55)} {N(x - r * 0.9)},{N(y - r * 0.3)} Z",
			"#FFFFFF", "", 0, 0, "", 0, 0.92);
		// and one raisin
		Shape(p, Ellipse(x + r * 0.42, y + r * 0.3, r * 0.1, r * 0.08), "#3A1A0A");
	}

	// -- Germany: Glücksschwein (New Year's Eve) ---------------------------------------------

	static void Gluecksschwein(SeasonalProp p)
	{
		// a marzipan pig, right-facing: body, legs, head, snout, tail, four-leaf clover
		p.Width = 110;
		// the far legs first, behind the body
		Shape(p, "M-30,-4 L-28,-18 L-20,-18 L-21,-4 Z M14,-4 L14,-18 L22,-18 L22,-4 Z", "#DE7890", "", 0,0,"#9A3A54",1.2);
		// the curly tail, drawn first so the body's edge covers it
		Line(p, "M-44,-34 C-54,-36 -54,-46 -47,-46 C-41,-46 -43,-38 -49,-40", "#9A3A54", 2);
		// body
		Shape(p, "M-44,-34 C-44,-54 -14,-62 10,-58 C30,-55 40,-44 38,-30 C36,-16 26,-10 8,-10 L-22,-10 C-36,-10 -44,-20 -44,-34 Z",
			"#F8AFC0", "#DE7890", -60, -10, "#9A3A54", 1.4);
		// the near legs
		Shape(p, "M-36,-6 L-35,-18 L-27,-18 L-28,-6 Z M24,-6 L26,-18 L33,-18 L31,-6 Z",
			"#F8AFC0", "", 0, 0, "#9A3A54", 1.2);
		// the head: round, ears poking up
		Shape(p, Circle(36,-40,17), "#F8AFC0", "#DE7890", -57, -23, "#9A3A54", 1.4);
		Shape(p, "M24,-54 L22,-70 L36,-58 Z M36,-56 L42,-71 L46,-55 Z", "#DE7890", "", 0, 0, "#9A3A54", 1.2);
		// the face: snout disc, nostrils, eye, blush
		Shape(p, Ellipse(52,-37,7.5,7), "#F290A6", "", 0, 0, "#9A3A54", 1.2);
		Shape(p, Ellipse(50,-37,1.4,2.2) + Ellipse(54.5,-37,1.4,2.2), "#9A3A54");
		Shape(p, Circle(40,-46,2), Ink); // the eye
		Shape(p, Circle(44,-32,4), "#FF8AA0", "", 0, 0, "", 0, 0.6); // blush
		Line(p, "M44,-28 Q50,-25 56,-29", "#9A3A54", 1.4); // smile
		// the four-leaf clover it carries
		Line(p, "M62,-36 Q66,-48 64,-58", "#2E7D3A", 2);
		Shape(p, Circle(60,-62,5) + Circle(68,-62,5) + Circle(60,-70,5) + Circle(68,-70,5), "#3EA04A", "", 0, 0, "#1E5A26", 1);
		// the highlight along the body's top
		Line(p, "M-20,-50 C-6,-56 10,-56 22,-50", "#FFFFFF", 2.4, 0.5);
	}

	// -- Spain: uvas (New Year's Eve) --------------------------------------------------------

	static void Uvas(SeasonalProp p)
	{
		// twelve grapes on the plate with their vine leaf
		p.Width = 100;
		Plate(p, 44);
		Line(p, "M2,-66 C4,-74 10,-80 18,-82", "#6A4A22", 2.6);
		Shape(p, Petal(10,-78,-20,26,9), "#5A9E3A", "", 0, 0, "#2E5E1E", 1);
		// rows of four, three, three and two
		double[][] rows = { new[]{ -18.0, -6, 6, 18 }, new[]{ -12.0, 0, 12 }, new[]{ -12.0, 0, 12 }, new[]{ -6.0, 6 } };
		double[] ys = { -58, -46, -34, -22 };
		var sb = new StringBuilder();
		// Four rows of 4, 3, 3 and 2 make twelve grapes. Together they form one path, so they
		// share one gradient from -66 to -14.
		for (int r = 0; r < rows.Length; r++)
			foreach (double x in rows[r])
				sb.Append(Circle(x, ys[r], 7));
		// the grapes first, then the specular dot on each
		Shape(p, sb.ToString(), "#B8E070", "#6E9E2A", -66, -14, "#3E6A1A", 1.2);
		// The highlights are a second pass over the same positions. This keeps every dot above
		// every grape, which a dot added per grape would not.
		var dots = new StringBuilder();
		for (int r = 0; r < rows.Length; r++)
			foreach (double x in rows[r])
				dots.Append(Circle(x - 2.4, ys[r] - 2.4, 1.6));
		Shape(p, dots.ToString(), "#FFFFFF", "", 0, 0, "", 0, 0.7);
	}

	// -- Russia, Uzbekistan: mandarins (New Year's Eve) --------------------------------------

	static void Mandarinas(SeasonalProp p)
	{
		// tangerines in a glass bowl
		p.Width = 110;
		// Drawn before the glass bowl, which is semi-transparent at 0.85, so the fruit shows
		// through it.
		Tangerine(p, -24, -30, 15);
		Tangerine(p, 22, -31, 15);
		Tangerine(p, -1, -44, 15);
		// the glass bowl
		Shape(p, "M-50,-30 C-46,-6 -26,0 0,0 C26,0 46,-6 50,-30 Z", "#BFE4F2", "#7FB4CC", -30, 0, "#3E7A96", 1.4, 0.85);
		Line(p, "M-40,-22 C-30,-10 -14,-8 -6,-8", "#FFFFFF", 2, 0.6); // the light through it
		Shape(p, Ellipse(0,-30,50,4), "#D6EEF8", "", 0, 0, "#3E7A96", 1.2, 0.9); // the opening
		// a peeled one beside the bowl, its segments showing
		Shape(p, Circle(44,-10,9), "#FFB84A", "#E07A10", -19, -1, "#9A4A08", 1);
		Line(p, "M44,-19 L44,-1 M36,-12 Q44,-8 52,-12 M38,-5 Q44,-10 50,-5", "#FFE0A0", 1.2, 0.9);
		Shape(p, "M52,-4 C60,-2 66,-6 64,-12 C60,-8 56,-8 52,-4 Z", "#F08A1A", "", 0, 0, "#9A4A08", 1); // the peel strip
	}

	static void Tangerine(SeasonalProp p, double x, double y, double r)
	{
		Shape(p, Ellipse(x, y, r, r * 0.9), "#FFA63A", "#E06A0A", y - r, y + r, "#9A4A08", 1.2);
		// the highlight, the stem and its leaf
		Shape(p, Circle(x - r * 0.35, y - r * 0.35, r * 0.25), "#FFD08A", "", 0, 0, "", 0, 0.6);
		Shape(p, Circle(x, y - r * 0.85, 1.6), "#5A3A10");
		// The leaf starts at the stem and points 40 degrees up to the right. It is scaled with r
		// so smaller fruit keeps its proportions.
		Shape(p, Petal(x, y - r * 0.85, -40, r * 0.9, r * 0.32), "#3E8A3A", "", 0, 0, "#1E5A1E", 0.8);
	}

	// -- Turkey: nar (New Year's Eve) --------------------------------------------------------

	static void Nar(SeasonalProp p)
	{
		// a whole pomegranate and a split half showing its arils
		p.Width = 110;
		Shape(p, "M-22,-58 L-25,-70 L-18,-63 L-14,-73 L-10,-63 L-3,-70 L-6,-58 Z", "#A01826", "", 0, 0, "#5A0A12", 1.2); // crown
		Shape(p, Ellipse(-14,-33,28,27), "#D82A38", "#7A0E18", -60, -6, "#5A0A12", 1.4);
		Shape(p, Ellipse(-24,-44,7,5), "#FF8A90", "", 0, 0, "", 0, 0.5); // the light on the rind
		// the split half
		Shape(p, "M8,-4 C8,-28 56,-28 56,-4 Q32,4 8,-4 Z", "#B81E2C", "", 0, 0, "#5A0A12", 1.4);
		Shape(p, Ellipse(32,-12,22,10), "#F6E2D0", "", 0, 0, "#C8A890", 1);   // the cream pith inside it
		var arils = new StringBuilder();
		for (int i = 0; i < 18; i++)
		{
			// The angle steps 2.4 radians, so the arils scatter around the centre instead of
			// lining up. r cycles 3, 5.6, ... 16 over each group of six. It is stretched 1.8
			// across and 0.75 down to fit the flattened pith ellipse.
			double a = i * 2.4, r = 3 + (i % 6) * 2.6;
			arils.Append(Ellipse(32 + System.Math.Cos(a) * r * 1.8, -12 + System.Math.Sin(a) * r * 0.75, 2.6, 2));
		}
		Shape(p, arils.ToString(), "#E8203A", "", 0, 0, "#8A0A1A", 0.6);
	}

	// -- Spain: calavera (Day of the Dead) ---------------------------------------------------

	static void Calavera(SeasonalProp p)
	{
		// a sugar skull framed by marigolds
		p.Width = 120;
		// The marigolds go in first so the skull covers their inner petals.
		Marigold(p, -44, -14, 13); Marigold(p, 46, -12, 13); Marigold(p, -54, -32, 10);
		Marigold(p, 56, -30, 10);
		// the skull: a dome with painted eye sockets, nose and teeth
		Shape(p, "M-30,-46 C-30,-82 30,-82 30,-46 C30,-30 22,-26 18,-22 L18,-6 L-18,-6 L-18,-22 C-22,-26 -30,-30 -30,-46 Z",
			"#FAF6F0", "#D8D2C8", -80, -6, "#3A3040", 1.6);
		Shape(p, Circle(-12,-46,9) + Circle(12,-46,9), "#2AA8C8", "", 0, 0, "#185A7A", 1.2); // the icing eyes
		Shape(p, Circle(-12,-46,4.6) + Circle(12,-46,4.6), "#1A1420"); // the pupils
		// petals painted around the eyes
		var blossom = new StringBuilder();
		// Eight petals 45 degrees apart around each eye socket. They are added after the eyes and
		// drawn at 0.55 opacity over them.
		for (int i = 0; i < 8; i++) { blossom.Append(Petal(-12, -46, i * 45, 12, 3)); blossom.Append(Petal(12, -46, i * 45, 12, 3)); }
		Shape(p, blossom.ToString(), "#E84A8A", "", 0, 0, "", 0, 0.55);
		Shape(p, "M0,-38 C-4,-34 -4,-31 0,-30 C4,-31 4,-34 0,-38 Z", "#E8283A"); // nose
		Line(p, "M-14,-14 L14,-14 M-10,-18 L-10,-10 M-4,-18 L-4,-10 M2,-18 L2,-10 M8,-18 L8,-10", "#3A3040", 1.4); // the grin
		// the decoration across the forehead
		Line(p, "M-22,-64 Q0,-74 22,-64", "#F0A020", 2.4);
		Shape(p, Circle(-18,-62,2.2) + Circle(0,-68,2.2) + Circle(18,-62,2.2), "#E8283A");
		// two green leaves
		Shape(p, Petal(-24,-30,200,10,3) + Petal(24,-30,-20,10,3), "#3EA04A");
	}

	static void Marigold(SeasonalProp p, double x, double y, double r)
	{
		var sb = new StringBuilder();
		// The second ring is rotated 15 degrees, half the 30-degree spacing, so its petals fall in
		// the gaps. It is also 0.65 as long, forming the inner layer.
		for (int ring = 0; ring < 2; ring++)
			for (int i = 0; i < 12; i++)
				sb.Append(Petal(x, y, i * 30 + ring * 15, r * (1 - ring * 0.35), r * 0.32));
		Shape(p, sb.ToString(), "#FF9A1A", "", 0, 0, "#B85A08", 0.8);
		Shape(p, Circle(x, y, r * 0.3), "#E86A0A");
	}

	// -- Poland, Czech Republic: znicze (All Saints) -----------------------------------------

	static void Znicze(SeasonalProp p)
	{
		// three grave lanterns
		p.Width = 110;
		Lantern(p, -34, 0, 1.0, "#D02838", "#8A1020");
		Lantern(p, 0, -2, 1.25, "#E8A030", "#A86410");
		Lantern(p, 34, 0, 0.95, "#C82838", "#7A0E1C");
	}

	static void Lantern(SeasonalProp p, double x, double baseY, double s, string glass, string glass2)
	{
		// a coloured glass cup with a metal lid, glowing
		double w = 11 * s, h = 34 * s;
		// The glow is added before the glass, so it sits behind the cup. Its size of 1.3 times h
		// is tied to the lantern's scale.
		Effect(p, "glow", x, baseY - h * 0.5, h * 1.3, glass);
		Shape(p, $"M{N(x - w)},{N(baseY)} L{N(x - w * 1.15)},{N(baseY - h)} L{N(x + w * 1.15)},{N(baseY - h)} L{N(x + w)},{N(baseY)} Z",
			glass, glass2, baseY - h, baseY, "#4A0A10", 1.2, 0.88);
		Line(p, $"M{N(x - w * 0.6)},{N(baseY - h * 0.9)} L{N(x - w * 0.5)},{N(baseY - h * 0.1)}", "#FFFFFF", 1.6, 0.35); // light on the glass
		// The flame comes after the glass layer, so it is drawn over it, at about a third of the
		// cup's height.
		Effect(p, "flame", x, baseY - h * 0.35, h * 0.42);
		// the lid and its vent holes
		Shape(p, $"M{N(x - w * 1.2)},{N(baseY - h)} L{N(x - w)},{N(baseY - h - 9 * s)} L{N(x + w)},{N(baseY - h - 9 * s)} L{N(x + w * 1.2)},{N(baseY - h)} Z",
			"#D8B860", "#9A7A30", baseY - h - 9 * s, baseY - h, "#5A4418", 1.0);
		// Three vent holes centred halfway up the lid's 9*s height.
		Shape(p, Circle(x - w * 0.5, baseY - h - 4.5 * s, 1.4 * s) + Circle(x, baseY - h - 4.5 * s, 1.4 * s) + Circle(x + w * 0.5, baseY - h - 4.5 * s, 1.4 * s), "#3A2A10");
	}

	// -- France: chrysanthème (Toussaint) ----------------------------------------------------

	static void Chrysantheme(SeasonalProp p)
	{
		// three blooms in a pot
		p.Width = 100;
		// The stems are drawn first so the blooms cover their tops. The pot is drawn last so its
		// rim covers their bottoms.
		Line(p, "M-14,-40 L-6,-58 M14,-40 L8,-60 M0,-40 L0,-66", "#3E7A2A", 2.4);
		Shape(p, Petal(-6,-50,200,14,5) + Petal(6,-48,-20,14,5) + Petal(0,-56,160,12,4), "#4E9A3A", "", 0, 0, "#2E5E1E", 0.8);
		Bloom(p, -22, -62, 17, "#F6C430", "#B8820A");
		Bloom(p, 22, -64, 17, "#C85A2A", "#7A2E10");
		Bloom(p, 0, -80, 18, "#F4ECD8", "#B8A888");
		// the pot
		Shape(p, "M-32,-40 L-26,0 L26,0 L32,-40 Z", "#C8643A", "#8A3A1A", -40, 0, "#4A1E0A", 1.4);
		Shape(p, "M-35,-46 L35,-46 L33,-38 L-33,-38 Z", "#D87448", "", 0, 0, "#4A1E0A", 1.2); // rim
	}

	static void Bloom(SeasonalProp p, double x, double y, double r, string c, string c2)
	{
		// two rows of narrow petals
		var outer = new StringBuilder();
		var inner = new StringBuilder();
		// 18 outer petals 20 degrees apart. The 12 inner petals are spaced 30 degrees and offset
		// 10 degrees, so they do not line up with the outer ones.
		for (int i = 0; i < 18; i++) outer.Append(Petal(x, y, i * 20, r, r * 0.17));
		for (int i = 0; i < 12; i++) inner.Append(Petal(x, y, i * 30 + 10, r * 0.62, r * 0.16));
		Shape(p, outer.ToString(), c, c2, y - r, y + r, c2, 0.8);
		Shape(p, inner.ToString(), c, "", 0, 0, c2, 0.6);
		Shape(p, Circle(x, y, r * 0.18), c2);
	}

	// -- Poland: baranek (Easter) ------------------------------------------------------------

	static void Baranek(SeasonalProp p)
	{
		p.Width = 110;
		// the banner behind it: a staff with a white pennant bearing a red cross
		Line(p, "M22,-30 L22,-96", "#C8A040", 2.6); // staff
		Shape(p, "M22,-94 L54,-90 L48,-82 L54,-74 L22,-78 Z", "#FFFFFF", "", 0, 0, "#B0B0B8", 1); // pennant
		Shape(p, "M34,-90 L38,-89.5 L37,-78.5 L33,-79 Z M27,-85 L46,-83 L45.5,-80 L27,-82 Z", "#D41E2E"); // cross
		Shape(p, Circle(22,-97,2.6), "#E0B850"); // the staff's cap
		// the fleece: ten round bumps
		var wool = new StringBuilder();
		double[,] knobs = { { -30, -22 }, { -18, -28 }, { -4, -30 }, { 10, -27 }, { 20, -20 }, { -26, -12 }, { -12, -14 }, { 2, -14 }, { 14, -12 }, { -36, -14 } };
		// All ten bumps go into one path, so they share one gradient and one outline. The head is
		// added after them so it overlaps the fleece.
		for (int i = 0; i < knobs.GetLength(0); i++) wool.Append(Circle(knobs[i, 0], knobs[i, 1], 10));
		Shape(p, wool.ToString(), "#FFFFFF", "#DCDCE6", -40, -2, "#9A9AA8", 1.2);
		// hooves, ear and head
		Shape(p, "M-34,-4 L-34,0 L-26,0 L-26,-4 Z M10,-4 L10,0 L18,0 L18,-4 Z", "#E8E0D8", "", 0, 0, "#9A9AA8", 1);
		Shape(p, Ellipse(-30,-44,8,4), "#F0D0D0", "", 0, 0, "#9A9AA8", 1); // ear, pink inside
		Shape(p, Ellipse(-44,-38,14,11.5), "#FFFFFF", "#E2E2EA", -50, -26, "#9A9AA8", 1.2); // head
		Shape(p, Circle(-50,-50,5.5) + Circle(-41,-52,5.5) + Circle(-34,-48,5), "#FFFFFF", "", 0, 0, "#9A9AA8", 1); // wool tuft
		Shape(p, Ellipse(-48,-40,1.8,2.4), Ink); // eye
		Shape(p, Ellipse(-56,-33,2,1.5), "#C87A7A", "", 0, 0, "", 0, 1); // nose
		Line(p, "M-56,-30 Q-54,-28 -51,-30", "#9A7A7A", 1); // mouth
		// the red ribbon round its neck and its little bell
		Line(p, "M-46,-26 Q-38,-22 -30,-28", "#D41E2E", 2.4);
		Shape(p, Circle(-38,-24,3), "#E0B850", "", 0, 0, "#9A7A20", 0.8);
	}

	// -- Czech Republic: pomlázka (Easter) ---------------------------------------------------

	static void Pomlazka(SeasonalProp p)
	{
		// the braided willow whip with its ribbons
		p.Width = 90;
		Line(p, "M-30,0 L22,-92", "#7A5A2A", 9); // the whip
		// the braid's twists along it
		var whips = new StringBuilder();
		// Thirteen twists evenly spaced from 8% to 86% of the way along the whip line, from its
		// start at (-30,0) to (22,-92).
		for (int i = 0; i < 13; i++) { double t = 0.08 + i * 0.065, x = -30 + 52 * t, y = -92 * t; whips.Append($"M{N(x - 4)},{N(y + 2)} L{N(x + 5)},{N(y - 4)} "); }
		Line(p, whips.ToString(), "#C8A060", 2, 0.9);
		// the handle
		Line(p, "M-33,-1 L-25,-14", "#4A3418", 10);
		Line(p, "M-27,-13 L-20,-19", "#E8203A", 4); // ribbon
		// the ribbons at the top
		Line(p, "M22,-92 C34,-86 34,-70 46,-66", "#E8203A", 3);
		Line(p, "M22,-92 C36,-90 42,-80 54,-80", "#F6C430", 3);
		Line(p, "M22,-92 C28,-80 26,-64 36,-56", "#2A8AD8", 3);
		Line(p, "M22,-92 C40,-96 46,-90 58,-92", "#3EA04A", 3);
		Line(p, "M22,-92 C30,-84 40,-78 42,-62", "#F2F2F8", 2.4); // the white one
		// Added last so the knot covers where all five ribbons meet.
		Shape(p, Circle(22,-92,3.4), "#E8203A"); // binding knot
	}

	// -- Germany: Osterstrauch (Easter) ------------------------------------------------------

	static void Osterstrauch(SeasonalProp p)
	{
		// budding twigs in a jug with coloured eggs hanging from them
		p.Width = 100;
		Line(p, "M-6,-40 C-10,-60 -26,-72 -40,-90 M0,-40 C2,-66 -2,-80 4,-100 M6,-40 C12,-58 30,-70 42,-86 M-18,-66 C-26,-70 -34,-68 -42,-72 M18,-64 C26,-64 34,-60 44,-62 M2,-74 C10,-80 14,-86 22,-90", "#6A4A2A", 2.4);
		Shape(p, Petal(-30,-80,230,9,3) + Petal(32,-76,-60,9,3) + Petal(2,-90,-100,9,3) + Petal(-40,-72,180,8,3) + Petal(44,-62,0,8,3), "#8AC85A", "", 0, 0, "#4A7A2A", 0.6); // first leaves
		// the eggs
		Egg(p, -38, -78, "#E8203A", "#F6C430");
		Egg(p, 4, -86, "#2A8AD8", "#FFFFFF");
		Egg(p, 40, -74, "#F6C430", "#E8203A");
		Egg(p, -20, -60, "#3EA04A", "#FFFFFF");
		Egg(p, 22, -56, "#C84AD8", "#F6C430");
		Egg(p, 44, -52, "#FF8A3A", "#2A8AD8");
		// the jug: white with blue bands
		Shape(p, "M-24,0 C-30,-14 -22,-30 -14,-38 L14,-38 C22,-30 30,-14 24,0 Z", "#F4F6FA", "#C0C8D8", -38, 0, "#40508A", 1.4);
		Line(p, "M-22,-14 C-8,-18 8,-18 22,-14 M-20,-24 C-8,-26 8,-26 20,-24", "#2A4FA8", 2); // the bands
		Shape(p, Ellipse(0,-38,14,3), "#E8ECF4", "", 0, 0, "#40508A", 1); // its rim
	}

	static void Egg(SeasonalProp p, double x, double y, string c, string band)
	{
		Line(p, $"M{N(x)},{N(y - 9)} L{N(x)},{N(y - 14)}", "#6A4A2A", 1); // its thread
		Shape(p, $"M{N(x)},{N(y - 8)} C{N(x + 7)},{N(y - 8)} {N(x + 7)},{N(y + 7)} {N(x)},{N(y + 7)} C{N(x - 7)},{N(y + 7)} {N(x - 7)},{N(y - 8)} {N(x)},{N(y - 8)} Z",
			c, "", 0, 0, Ink, 0.8);
		// one painted band
		Line(p, $"M{N(x - 5.6)},{N(y)} Q{N(x)},{N(y + 2)} {N(x + 5.6)},{N(y)}", band, 1.8);
	}

	// -- Italy: uovo (Pasqua) ----------------------------------------------------------------

	static void Uovo(SeasonalProp p)
	{
		// a wrapped chocolate egg with a bow on top
		p.Width = 80;
		Shape(p, "M0,-84 C26,-84 36,-46 36,-26 C36,-8 20,0 0,0 C-20,0 -36,-8 -36,-26 C-36,-46 -26,-84 0,-84 Z",
			"#9A4AD8", "#4A1A7A", -84, 0, "#2A0A4A", 1.6);
		// rows of little golden dots on the wrapper
		var sb = new StringBuilder();
		// Rows are 13 apart. Odd rows are offset by half a step. Row 0 near the narrow top uses a
		// step of 10 and a bound of 18 instead of 30. For row 1, the step is 14, x runs -21, -7,
		// 7, 21, 35, and 35 is dropped.
		for (int row = 0; row < 5; row++)
		{
			for (int col = -2; col <= 2; col++)
			{
				double y = -66 + row * 13;
				double step = row == 0 ? 10 : 14;
				double x = col * step + (row % 2) * step * 0.5;
				if (System.Math.Abs(x) < 30 - (row == 0 ? 12 : 0))
					sb.Append(Circle(x, y, 1.8));
			}
		}
		Shape(p, sb.ToString(), "#F6D060", "", 0, 0, "", 0, 0.9);
		// the glint raking across it
		Line(p, "M-22,-62 C-28,-46 -28,-30 -22,-16 M-14,-74 C-18,-66 -20,-58 -20,-52", "#E8C8FF", 2.6, 0.5);
		// the wrapper gathered at the top, and the bow with its ribbon ends
		Shape(p, "M-9,-82 L-17,-98 L-7,-91 L0,-102 L7,-91 L17,-98 L9,-82 Z", "#B06AE8", "", 0, 0, "#2A0A4A", 1.2);
		Shape(p, "M0,-84 C-12,-96 -26,-90 -18,-80 C-24,-72 -10,-72 0,-84 Z M0,-84 C12,-96 26,-90 18,-80 C24,-72 10,-72 0,-84 Z",
			"#F0C030", "#B88A10", -96, -72, "#6A4A08", 1.2);
		Line(p, "M-3,-82 C-8,-70 -10,-62 -16,-56 M3,-82 C8,-70 10,-62 16,-56", "#F0C030", 3);
		Shape(p, Circle(0,-84,3.6), "#D8A820", "", 0, 0, "#6A4A08", 1); // the knot
	}

	// -- France: cloche (Pâques) -------------------------------------------------------------

	static void Cloche(SeasonalProp p)
	{
		p.Width = 100;
		// Sky marks the prop as airborne rather than set on the ground.
		p.Sky = true; // the winged bell flies in the sky
		// the wings first
		Shape(p, "M-22,-34 C-40,-50 -58,-46 -66,-36 C-58,-36 -54,-32 -60,-28 C-52,-28 -48,-24 -52,-20 C-42,-22 -32,-24 -22,-26 Z",
			"#FFFFFF", "#D8DCE8", -50, -20, "#8A90A8", 1.2);
		Shape(p, "M22,-34 C40,-50 58,-46 66,-36 C58,-36 54,-32 60,-28 C52,-28 48,-24 52,-20 C42,-22 32,-24 22,-26 Z",
			"#FFFFFF", "#D8DCE8", -50, -20, "#8A90A8", 1.2);
		// the bell body, its rim and clapper
		Shape(p, "M-28,-8 C-28,-14 -24,-18 -22,-22 C-20,-40 -16,-56 0,-58 C16,-56 20,-40 22,-22 C24,-18 28,-14 28,-8 Z",
			"#F6D060", "#B88A20", -58, -8, "#6A4A10", 1.6);
		Shape(p, Ellipse(0,-8,28,4), "#D8A830", "", 0, 0, "#6A4A10", 1.2); // the rim
		Shape(p, Circle(0,-4,4.4), "#9A6A18", "", 0, 0, "#6A4A10", 1); // clapper
		// the highlight down its side
		Line(p, "M-12,-48 C-14,-36 -15,-24 -16,-14", "#FFF2B8", 2.4, 0.6);
		// the red bow on top and its ribbon ends
		Shape(p, "M0,-58 C-10,-70 -20,-64 -14,-56 C-20,-50 -10,-48 0,-58 Z M0,-58 C10,-70 20,-64 14,-56 C20,-50 10,-48 0,-58 Z",
			"#E8203A", "", 0, 0, "#7A0E16", 1);
		Line(p, "M-2,-58 C-6,-52 -8,-46 -12,-42 M2,-58 C6,-52 8,-46 12,-42", "#E8203A", 2.4);
		Shape(p, Circle(0,-58,3), "#B81828"); // the knot
		// two eggs hanging below on strings
		Line(p, "M-10,-6 L-14,6 M10,-6 L14,6", "#B88A20", 1);
		Shape(p, Ellipse(-14,12,5,7), "#2A8AD8", "", 0, 0, "#1A4A7A", 0.8);
		Shape(p, Ellipse(14,12,5,7), "#E8203A", "", 0, 0, "#7A0E16", 0.8);
	}

	// -- Poland, Russia, Czech Republic: wianek (midsummer) ----------------------------------

	static void Wianek(SeasonalProp p)
	{
		// a flower wreath with a candle, floating on the water
		p.Width = 150;
		// The water is drawn first, so everything else floats on it.
		Shape(p, Ellipse(0, -6, 74, 9), "#2A5A8A", "#1A3A5A", -15, 3, "", 0, 0.85);
		Line(p, "M-60,-4 Q-50,-7 -40,-4 M30,-2 Q42,-6 54,-2 M-18,0 Q-6,-3 6,0", "#8AC0E8", 1.6, 0.6);

		// the green ring, seen at an angle
		string ring = "M-46,-14 A46,13 0 1 0 46,-14 A46,13 0 1 0 -46,-14 Z M-28,-16 A28,6 0 1 0 28,-16 A28,6 0 1 0 -28,-16 Z";
		// Written as literal arcs, the same two-arc form as Ellipse. evenOdd makes the inner
		// ellipse the hole.
		Shape(p, ring, "#4E9A3A", "#2E6A2A", -27, -1, "#1E4A1A", 1.2, 1, evenOdd: true);
		// its leaves, all the way round
		var sb = new StringBuilder();
		for (int i = 0; i < 16; i++)
		{
			// The leaves sit on a 37 by 9.5 ellipse centred 15 up. Each is turned 70 degrees from
			// its position angle, so they lie roughly along the ring.
			double a = i / 16.0 * 360, t = a * System.Math.PI / 180;
			sb.Append(Petal(System.Math.Cos(t) * 37, -15 + System.Math.Sin(t) * 9.5, a + 70, 9, 3));
		}
		Shape(p, sb.ToString(), "#6AB84A", "", 0, 0, "#2E6A2A", 0.6);

		// the flowers round the ring, in six colours with gold centres
		string[] colours = { "#E8203A", "#FFFFFF", "#F6C430", "#2A8AD8", "#C84AD8", "#FF8A3A" };
		for (int i = 0; i < 12; i++)
		{
			// The flowers are offset 0.3 radians from the leaf ring so they do not sit exactly on
			// leaves. i % 6 runs the six colours round twice.
			double t = i / 12.0 * System.Math.PI * 2 + 0.3;
			double x = System.Math.Cos(t) * 37, y = -15 + System.Math.Sin(t) * 9.5;
			var petals = new StringBuilder();
			for (int pet = 0; pet < 5; pet++) petals.Append(Petal(x, y, pet * 72, 6.5, 2.8));
			Shape(p, petals.ToString(), colours[i % colours.Length], "", 0, 0, "#5A3A2A", 0.5);
			Shape(p, Circle(x, y, 1.6), "#F6D030"); // the gold centre
		}

		// the candle in the middle: cream wax, wick, flame
		Shape(p, "M-5,-16 L-5,-44 L5,-44 L5,-16 Z", "#F8F0DC", "#D8C8A0", -44, -16, "#8A7850", 1);
		Line(p, "M0,-44 L0,-49", Ink, 1.2);
		Effect(p, "flame", 0, -48, 14);
		// The wide warm glow is added last, unlike the lanterns' glow, so it lies over the whole
		// wreath.
		Effect(p, "glow", 0, -10, 70, "#FFC060");
	}

	// -- Spain: hoguera (San Juan) -----------------------------------------------------------

	static void Hoguera(SeasonalProp p)
	{
		// a bonfire: the glow behind the whole pyre
		p.Width = 130;
		// The glow is added first so it stays behind every log, stick and flame.
		Effect(p, "glow", 0, -30, 110, "#FF8A2A");
		Shape(p, Ellipse(-26,-8,7,7) + Ellipse(24,-8,7,7), "#6A4A2A", "", 0, 0, "", 0, 1); // the embers
		// Each log is drawn twice along the same lines, first wide and dark, then narrow and
		// translucent, for a lighter core.
		Line(p, "M-56,-4 L48,-26 M-48,-26 L56,-4", "#5A3A1A", 11);
		Line(p, "M-56,-4 L48,-26 M-48,-26 L56,-4", "#8A6038", 5, 0.6); // bark
		// the sticks sloping in
		Line(p, "M-30,-2 L10,-44 M30,-2 L-10,-44 M0,-2 L0,-48", "#4A2E14", 8);
		// the flames, taller than the pyre, and the sparks above
		Effect(p, "flame", -16, -12, 48);
		Effect(p, "flame", 16, -12, 44);
		// The tallest flame is added last so it leads in front of the two side ones.
		Effect(p, "flame", 0, -14, 70);
		Effect(p, "sparks", 0, -60, 70);
		// and the stones it's piled around
		Shape(p, Ellipse(-60,-4,9,6) + Ellipse(-44,0,8,5) + Ellipse(46,0,8,5) + Ellipse(60,-4,9,6) + Ellipse(-70,0,7,4.6) + Ellipse(70,0,7,4.6), "#7A7A80", "#4A4A50", -10, 5, "#2A2A30", 1);
	}

	/// <summary>
	/// Lists exactly the ids that Build accepts. Every entry must have a case there, or iterating
	/// this list yields nulls.
	/// </summary>
	public static readonly string[] Ids =
	{
		"chocoladeletter", "kerststol", "adventskranz", "panettone", "buche", "turron",
		"pierogi", "vanocka", "bolorei",
		"oliebollen", "gluecksschwein", "uvas", "mandarinas", "nar",
		"calavera", "znicze", "chrysantheme",
		"baranek", "pomlazka", "osterstrauch", "uovo", "cloche", "wianek",
		"hoguera",
	};
}
