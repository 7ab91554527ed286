/*
 * Waits for a row animation to end, then passes that row and its list position back to the owning
 * SwipeDismissListViewTouchListener through PerformDismiss, so the dismiss step runs only after
 * the animation ends.
 */
using Android.Animation;
using Android.Views;

namespace TrainMobileID
{
    class DownAnimatorListenerAdapter : AnimatorListenerAdapter
    {
        View _downView;
        int _downPosition;
        SwipeDismissListViewTouchListener _parent;

        public DownAnimatorListenerAdapter(SwipeDismissListViewTouchListener parent, View downView, int downPosition)
        {
            _downView = downView;
            _parent = parent;
            _downPosition = downPosition;
        }

        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            _parent.PerformDismiss(_downView, _downPosition);
        }
    }
}
