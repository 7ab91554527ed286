/*
 * When its animation ends, it hands the height recorded at construction back to the owning
 * SwipeDismissListViewTouchListener through DismissAnimationEnded.
 */
using Android.Animation;

namespace TrainMobileID
{
    class DismissAnimatorListenerAdapter : AnimatorListenerAdapter
    {
        SwipeDismissListViewTouchListener _parent;
        int _originalHeight;

        public DismissAnimatorListenerAdapter(SwipeDismissListViewTouchListener parent, int originalHeight)
        {
            _parent = parent;
            _originalHeight = originalHeight;
        }

        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            _parent.DismissAnimationEnded(_originalHeight);
        }
    }
}
