/*
 * Builds a small medal control from a track, a place and a count. The constructor picks a shared
 * frozen geometry by track, plus a frozen gradient fill and glow by place. It then shows the mark
 * alone or with an "xN" count text. Static caches fill on first use and are reused by every badge,
 * which freezing allows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// A rank medal: a metallic mark plus an optional "xN" count, one per place-and-count.
/// Each track has its own outline — the tournament badge a medal on two ribbons, the
/// quickmatch-season badge a shield, the clan-wars-season badge a pennant.
/// 
/// The brush and glow are frozen and cached per place.
/// </summary>
public class MedalBadge : UserControl
{
	private const string TournamentGeometry = "M6.6,1.5 L11.2,9.4 L8.4,11.1 L3.8,3.2 Z " +
		"M17.4,1.5 L12.8,9.4 L15.6,11.1 L20.2,3.2 Z " +
		"M12,9.2 A6.9,6.9 0 1 1 11.99,9.2 Z";

	private const string SeasonGeometry = "M12,1.6 L20.8,4.6 L20.8,11.2 C20.8,16.6 17.2,20.9 12,22.4 C6.8,20.9 3.2,16.6 3.2,11.2 L3.2,4.6 Z";

	private const string ClanWarGeometry = "M3.6,1.6 H20.4 V4.2 H18.8 V21.8 L12,16.8 L5.2,21.8 V4.2 H3.6 Z";

	private static Geometry? _tournamentGeo, _seasonGeo, _clanWarGeo;

	/// <summary>
	/// Colors per place. The first three are the fill's gradient stops and Glow colors the drop
	/// shadow. Any place other than 1 or 2 gets the third set.
	/// </summary>
	private static (Color Top, Color Lit, Color Deep, Color Glow) Metal(int place) => place switch
	{
		1 => (Color.FromRgb(0xFF, 0xEF, 0xB8), Color.FromRgb(0xE8, 0xAE, 0x27), Color.FromRgb(0x9C, 0x66, 0x12), Color.FromRgb(0xFF, 0xC8, 0x3C)),
		2 => (Color.FromRgb(0xFA, 0xFC, 0xFF), Color.FromRgb(0xC4, 0xCC, 0xD8), Color.FromRgb(0x7C, 0x84, 0x92), Color.FromRgb(0xD8, 0xE2, 0xF0)),
		_ => (Color.FromRgb(0xF6, 0xC9, 0x9A), Color.FromRgb(0xC4, 0x77, 0x35), Color.FromRgb(0x7A, 0x42, 0x18), Color.FromRgb(0xD8, 0x87, 0x40)),
	};

	/// <summary>
	/// Indexed directly by the normalized place 1 to 3, so slot 0 stays unused.
	/// </summary>
	private readonly static Brush[] FillCache = new Brush[4];
	private readonly static System.Windows.Media.Effects.Effect[] GlowCache = new System.Windows.Media.Effects.Effect[4];

	private readonly static Brush RimBrush = CreateFrozen(new SolidColorBrush(Color.FromArgb(0x99, 0x10, 0x0C, 0x06)));
	private readonly static Brush CountBrush = CreateFrozen(new SolidColorBrush(Color.FromArgb(0xA6, 0xFF, 0xFF, 0xFF)));

	private static T CreateFrozen<T>(T freezable) where T : Freezable
	{
		// Freezing makes the object read-only, so one instance can be shared by all badges. An
		// object that cannot freeze is returned unchanged.
		if (freezable.CanFreeze)
			freezable.Freeze();
		return freezable;
	}

	/// <summary>
	/// Fill brush for a place (1 gold, 2 silver, anything else bronze), created once and frozen.
	/// </summary>
	private static Brush FillFor(int place)
	{
		// Any place other than 1 or 2 maps to 3; for example, 0, 4 and -1 all use the bronze slot.
		int p = place is 1 or 2 ? place : 3;
		if (FillCache[p] is Brush cached)
			return cached;

		var (top, lit, deep, _) = Metal(p);
		// Both end points sit at x 0.5, so the stops at 0, 0.45 and 1 run straight from top to
		// bottom.
		FillCache[p] = CreateFrozen(new LinearGradientBrush(new GradientStopCollection
		{
			new GradientStop(top, 0),
			new GradientStop(lit, 0.45),
			new GradientStop(deep, 1),
		}, new Point(0.5, 0), new Point(0.5, 1)));

		return FillCache[p];
	}

	private static System.Windows.Media.Effects.Effect GlowFor(int place)
	{
		int p = place is 1 or 2 ? place : 3;
		if (GlowCache[p] is System.Windows.Media.Effects.Effect cached)
			return cached;

		var (_, _, _, glow) = Metal(p);
		// Zero depth centers the shadow under the mark, so it acts as an even halo.
		GlowCache[p] = CreateFrozen(new DropShadowEffect
		{
			ShadowDepth = 0,
			BlurRadius = 4,
			Opacity = 0.75,
			Color = glow,
		});

		return GlowCache[p];
	}

	/// <summary>
	/// Each track has its own geometry, parsed once and frozen.
	/// </summary>
	private static Geometry GeometryFor(MedalTrack track) => track switch
	{
		MedalTrack.Tournament => _tournamentGeo ?? (_tournamentGeo = CreateFrozen(Geometry.Parse(TournamentGeometry))),
		MedalTrack.ClanWar => _clanWarGeo ?? (_clanWarGeo = CreateFrozen(Geometry.Parse(ClanWarGeometry))),
		_ => _seasonGeo ?? (_seasonGeo = CreateFrozen(Geometry.Parse(SeasonGeometry))),
	};

	public MedalBadge(MedalTrack track, int place, int count = 1)
	{
		Height = 20;

		// Mirrors the place normalization in FillFor, so a place of 4 reads "3rd" and is drawn
		// bronze.
		string finishing = place switch { 1 => "1st", 2 => "2nd", _ => "3rd" };
		string label = track == MedalTrack.Tournament ? "Tournament" : track == MedalTrack.ClanWar ? "Clan wars season" : "Quickmatch season";

		ToolTip = count > 1
			? $"{label} {finishing} place, {count} times"
			: $"{label} {finishing} place";

		// An 18-unit mark plus a 1-unit margin on each side fills the 20-unit badge height.
		var mark = new System.Windows.Shapes.Path
		{
			Stretch = Stretch.Uniform,
			Margin = new Thickness(1),
			Width = 18,
			Height = 18,
			Data = GeometryFor(track),
			Fill = FillFor(place),
			Stroke = RimBrush,
			StrokeThickness = 0.6,
			StrokeLineJoin = PenLineJoin.Round,
			Effect = GlowFor(place),
			VerticalAlignment = VerticalAlignment.Center
		};

		// A count of 1, 0 or less shows no count text, and the tooltip omits "times" unless count
		// exceeds 1.
		if (count <= 1)
		{
			Width = 20;
			Content = mark;
			return;
		}

		// Width stays unset here, so the badge widens to fit the mark and count. For example,
		// count 3 on tournament place 1 shows "x3" with tooltip "Tournament 1st place, 3 times".
		var panel = new StackPanel
		{
			Orientation = Orientation.Horizontal,
			VerticalAlignment = VerticalAlignment.Center,
		};

		panel.Children.Add(mark);
		panel.Children.Add(new TextBlock
		{
			Text = "x" + count,
			FontSize = 10,
			FontWeight = FontWeights.SemiBold,
			Foreground = CountBrush,
			VerticalAlignment = VerticalAlignment.Center,
			Margin = new Thickness(1, 0, 1, 0),
		});

		Content = panel;
	}
}
