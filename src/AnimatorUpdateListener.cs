/*
 * Drives a view's height from a running ValueAnimator: each frame's animated integer becomes the
 * layout height, and the params are reassigned so the view lays out again.
 */
using System;
using Android.Animation;
using Android.Runtime;
using Android.Views;

namespace TrainMobileID
{
    class AnimatorUpdateListener : Java.Lang.Object, ValueAnimator.IAnimatorUpdateListener
    {
        View dismissView;
        ViewGroup.LayoutParams lp;

        public AnimatorUpdateListener(View dismissView, ViewGroup.LayoutParams lp)
        {
            this.dismissView = dismissView;
            this.lp = lp;
        }

        public void OnAnimationUpdate(ValueAnimator valueAnimator)
        {
            lp.Height = (int)valueAnimator.AnimatedValue;
            dismissView.LayoutParameters = lp;
        }
    }
}
