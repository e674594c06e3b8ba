/*
 * Base for popup content. Submit and Dismiss each close the popup at most once, guarded by Closed,
 * and then ask PopupVisualizer to hide it. The closed callback is read before hiding, because
 * HidePopup clears it, and it runs after the popup is removed.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
	public abstract class PopupBody : UserControl
	{
		public Action<string[]>? SubmitData;
		private Action? ClosedCallback;
		
		public bool Closed = false;

		internal void SetClosedCallback(Action? callback)
		{
			ClosedCallback = callback;
		}
		public void Submit(params string[] data)
		{
			if (!Closed)
			{
				SubmitData?.Invoke(data);
				Closed = true;
				var cb = ClosedCallback!;
				PopupVisualizer.HidePopup(this);
				cb?.Invoke();
			}
		}
		public void Dismiss()
		{
			if (!Closed)
			{
				Closed = true;
				var cb = ClosedCallback!;
				PopupVisualizer.HidePopup(this);
				cb?.Invoke();
			}
		}

		public virtual bool DismissOnNavigation => false;
		public virtual bool DismissOnBackgroundClick => false;

		public virtual void OnShown()
		{
			
		}

		public virtual void OnUnloaded()
		{
			
		}
	}
}
