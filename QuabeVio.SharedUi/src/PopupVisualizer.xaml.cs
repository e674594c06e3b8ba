/*
 * Hosts every popup in one overlay, and static calls act on the most recently constructed
 * instance; they do nothing when no instance exists. ShowPopup wraps each body in a Grid with a
 * shadowed border and a frame, moves the body's layout settings onto that wrapper, and animates it
 * in. HidePopup is reached when a PopupBody closes: it moves the wrapper to the fadeout layer and
 * drops it once the fade ends. The dimmed background, the overlay's hit testing and the blur on
 * the sibling element named content are switched on or off by whether any wrapper remains in
 * popups.
 */
using System.Windows.Controls;
using System.Windows.Input;
using QuabeVio.Shared.Utils;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements
{
	public partial class PopupVisualizer : UserControl
	{
		private static PopupVisualizer? Instance;

		public static bool HasOpenPopup => Instance != null && Instance.popups.Children.Count > 0;
		public static double ViewportHeight => Instance?.ActualHeight ?? 0;
		public PopupVisualizer() : base()
		{
			InitializeComponent();
			Instance = this;
			popups.MouseLeftButtonUp += OnEmptyAreaClicked;
		}

		private void OnEmptyAreaClicked(object sender, MouseButtonEventArgs e)
		{
			// Only clicks that land on the popups panel itself count, so clicks that bubble up
			// from inside popup content are ignored.
			if (e.OriginalSource != popups)
				return;
			// Only the last matching body in child order, which is the most recently added one, is
			// dismissed, so a stack of popups closes one per click.
			var target = popups.Children.OfType<Grid>().SelectMany(g => g.Children.OfType<PopupBody>()).LastOrDefault(b => b.DismissOnBackgroundClick);
			target?.Dismiss();
		}

		private static void RefreshEmptyAreaCatcher()
		{
			if (Instance == null)
				return;
			var any = Instance.popups.Children.OfType<Grid>().SelectMany(g => g.Children.OfType<PopupBody>()).Any(b => b.DismissOnBackgroundClick);
			// A null background makes the panel invisible to hit testing and lets clicks pass
			// through, while Transparent makes it catch them.
			Instance.popups.Background = any ? Brushes.Transparent : null;
		}

		public static void ShowPopupOnce(PopupBody popup, Action<string[]>? OnPopupSubmited = null, Action? OnPopupClosed = null)
		{
			if (Instance == null)
				return;
			var type = popup.GetType();
			// The type check compares exact runtime types, so a subclass of an open popup's type
			// is not blocked, and a closed body of the same type does not block either.
			if (Instance.popups.Children.OfType<Grid>().SelectMany(g => g.Children.OfType<PopupBody>()).Any(b => b.GetType() == type && !b.Closed))
				return;
			ShowPopup(popup, OnPopupSubmited, OnPopupClosed);
		}

		public static void ShowPopup(PopupBody popup, Action<string[]>? OnPopupSubmited = null, Action? OnPopupClosed = null)
		{
			if (Instance == null)
				return;

			var popupWrapper = new Grid()
			{
				Margin = popup.Margin,
				VerticalAlignment = popup.VerticalAlignment,
				HorizontalAlignment = popup.HorizontalAlignment
			};
			popupWrapper.Children.Add(new Border()
			{
				Background = Brushes.Black,
				Effect = new DropShadowEffect()
				{
					BlurRadius = 50,
					Opacity = 0.5,
					Color = Colors.Black,
					ShadowDepth = 8,
					Direction = 270,
				}
			});
			popupWrapper.Children.Add(new NavyColorFrame());
			popupWrapper.Children.Add(popup);
			
			// The body's own margin and alignment were copied to the wrapper above, so here they
			// are reset to make the body fill the wrapper.
			popup.Margin = new Thickness(0);
			popup.VerticalAlignment = VerticalAlignment.Stretch;
			popup.HorizontalAlignment = HorizontalAlignment.Stretch;
			popup.SubmitData = OnPopupSubmited;
			popup.SetClosedCallback(OnPopupClosed);

			Instance.popups.Children.Add(popupWrapper);

			var scaleAnim = new DoubleAnimation(0.4, 1, TimeSpan.FromSeconds(0.2))
			{
				EasingFunction = new QuadraticEase()
			};
			popupWrapper.RenderTransformOrigin = new Point(0.5, 0.5);
			popupWrapper.RenderTransform = new ScaleTransform(1, 1);
			popupWrapper.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnim);
			popupWrapper.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnim);
			var fadeAnim = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.2)) { EasingFunction = new QuadraticEase() };
			popupWrapper.BeginAnimation(UIElement.OpacityProperty, fadeAnim);
			RefreshEmptyAreaCatcher();
			popup.OnShown();

			if (Instance.popups.Children.Count > 0)
			{
				var bgFadeAnim = new DoubleAnimation(1, TimeSpan.FromSeconds(0.2)) { EasingFunction = new QuadraticEase() };
				Instance.background.BeginAnimation(UIElement.OpacityProperty, bgFadeAnim);
				Instance.root.IsHitTestVisible = true;
				((Panel)Instance.Parent).Children.OfType<FrameworkElement>().First(x => x.Name == "content").Effect = new BlurEffect() { Radius = 8 };
			}
		}

		public static void DismissAll()
		{
			if (Instance == null)
				return;
			// ToList takes a snapshot because each Dismiss removes a wrapper from the collection
			// being walked.
			foreach (var p in Instance.popups.Children.OfType<Grid>().SelectMany(g => g.Children.OfType<PopupBody>()).ToList())
				p.Dismiss();
		}

		public static void DismissForNavigation()
		{
			if (Instance == null)
				return;
			foreach (var p in Instance.popups.Children.OfType<Grid>().SelectMany(g => g.Children.OfType<PopupBody>()).ToList())
				if (p.DismissOnNavigation)
					p.Dismiss();
		}

		internal static void HidePopup(PopupBody popup)
		{
			if (Instance == null)
				return;

			// The callbacks are cleared even when the body has no wrapper, so a late call can no
			// longer reach the caller's handlers.
			var p = popup.Parent as Grid;
			popup.SubmitData = null;
			popup.SetClosedCallback(null);
			if (p == null)
				return;
			if (p.Parent is Panel pp)
				pp.Children.Remove(p);
			// If the wrapper still has a parent that is not a Panel, it cannot be moved to fadeout
			// and is left where it is.
			if (p.Parent != null)
				return;

			Instance.fadeout.Children.Add(p);
			var scaleAnim = new DoubleAnimation(0.4, TimeSpan.FromSeconds(0.2)) { EasingFunction = new QuadraticEase() };
			p.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnim);
			p.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnim);
			var fadeAnim = new DoubleAnimation(0, TimeSpan.FromSeconds(0.2)) { EasingFunction = new QuadraticEase() };
			fadeAnim.Completed += (_, _) =>
			{
				Instance.fadeout.Children.Remove(p);
				// Clearing the wrapper detaches the body, so the same instance can be wrapped
				// again by a later ShowPopup.
				p.Children.Clear();
			};
			p.BeginAnimation(UIElement.OpacityProperty, fadeAnim);
			RefreshEmptyAreaCatcher();
			popup.OnUnloaded();

			// Once the last wrapper has left popups, the dimming, the click capture and the
			// content blur are all undone.
			if (Instance.popups.Children.Count == 0)
			{
				var bgFadeAnim = new DoubleAnimation(0, TimeSpan.FromSeconds(0.2)) { EasingFunction = new QuadraticEase() };
				Instance.background.BeginAnimation(UIElement.OpacityProperty, bgFadeAnim);
				Instance.root.IsHitTestVisible = false;
				((Panel)Instance.Parent).Children.OfType<FrameworkElement>().First(x => x.Name == "content").Effect = null;
			}
		}

	}
}
