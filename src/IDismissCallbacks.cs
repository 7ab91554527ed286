/*
 * Callbacks asking whether a list row may be dismissed and reporting dismissed positions.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Animation;
using Java.Lang;

namespace TrainMobileID
{
	public interface IDismissCallbacks
	{

		bool canDismiss(int position);


		void onDismiss(ListView listView, int[] reverseSortedPositions);
	}
}
