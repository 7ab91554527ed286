/*
 * Lets a list row be swiped away: the row under the finger follows a horizontal drag and fades;
 * past half its width or on a fast fling it slides out, collapses, and the callbacks' onDismiss
 * gets the positions once every pending collapse has ended. A tap or long press that never
 * becomes a swipe is left to the ListView.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace TrainMobileID
{
    /// <summary>
    /// OnTouch keeps per-gesture state between down, move and up in the fields below.
    /// m_oPendingDismisses and the reference count gather rows across overlapping dismisses.
    /// </summary>
    public class SwipeDismissListViewTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        private int m_iSlop;
        private int m_iMinFlingVelocity;
        private int m_iMaxFlingVelocity;
        private long m_lAnimationTime;

        private ListView m_oListView;
        private IDismissCallbacks m_oCallbacks;
        /// <summary>
        /// Starts at 1 so that OnTouch reads the list's real width on the first touch. Any value
        /// below 2 makes it read the width again on the next touch.
        /// </summary>
        private int m_iViewWidth = 1;

        private List<PendingDismissData> m_oPendingDismisses = new List<PendingDismissData>();
        /// <summary>
        /// Goes up when a row starts sliding out and down in DismissAnimationEnded. onDismiss is
        /// called only when it reaches zero, so rows dismissed in quick succession are reported
        /// together.
        /// </summary>
        private int m_iDismissAnimationRefCount = 0;

        private float m_fDownX;
        private float m_fDownY;
        private bool m_bSwiping;
        private int m_iSwipingSlop;
        private VelocityTracker m_oVelocityTracker;
        private int m_iDownPosition = -1;
        private View m_oDownView;

        public SwipeDismissListViewTouchListener(ListView oListView, IDismissCallbacks oCallbacks)
        {
            ViewConfiguration oConfig = ViewConfiguration.Get(oListView.Context);
            m_iSlop = oConfig.ScaledTouchSlop;
            // The platform minimum is multiplied by 16, so only fast flicks count. A platform
            // minimum of 50 px/s would become 800 px/s.
            m_iMinFlingVelocity = oConfig.ScaledMinimumFlingVelocity * 16;
            m_iMaxFlingVelocity = oConfig.ScaledMaximumFlingVelocity;
            // This one duration is used for the slide-out, the snap-back and the height collapse.
            m_lAnimationTime = oListView.Resources.GetInteger(Android.Resource.Integer.ConfigShortAnimTime);
            m_oListView = oListView;
            m_oCallbacks = oCallbacks;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (m_iViewWidth < 2)
            {
                m_iViewWidth = m_oListView.Width;
            }

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    return onTouchDown(e);
                case MotionEventActions.Move:
                    return onTouchMove(e);
                case MotionEventActions.Up:
                    return onTouchUp(e);
                case MotionEventActions.Cancel:
                    // The row is animated back only if it had started moving. Either way, the
                    // tracker and all touch state are reset.
                    if (m_oVelocityTracker != null && m_oDownView != null && m_bSwiping)
                    {
                        m_oDownView.Animate().TranslationX(0).Alpha(1).SetDuration(m_lAnimationTime).SetListener(null);
                    }
                    resetTouch();
                    return false;
            }
            return false;
        }

        /// <summary>
        /// The hit test uses coordinates relative to the list against each visible child's bounds.
        /// It always returns false, so the list still gets the down event for taps, long presses
        /// and scrolling.
        /// </summary>
        private bool onTouchDown(MotionEvent e)
        {
            Rect oRect = new Rect();
            int iX = (int)e.GetX();
            int iY = (int)e.GetY();

            m_oDownView = null;
            for (int i = 0; i < m_oListView.ChildCount; i++)
            {
                View oChild = m_oListView.GetChildAt(i);
                oChild.GetHitRect(oRect);
                if (oRect.Contains(iX, iY))
                {
                    m_oDownView = oChild;
                    break;
                }
            }

            if (m_oDownView != null)
            {
                m_fDownX = e.GetX();
                m_fDownY = e.GetY();
                // A negative position, or a row that canDismiss refuses, leaves no velocity
                // tracker. The following move and up events are then ignored.
                m_iDownPosition = m_oListView.GetPositionForView(m_oDownView);
                if (m_iDownPosition >= 0 && m_oCallbacks.canDismiss(m_iDownPosition))
                {
                    m_oVelocityTracker = VelocityTracker.Obtain();
                    m_oVelocityTracker.AddMovement(e);
                }
                else
                {
                    m_oDownView = null;
                }
            }
            return false;
        }

        private bool onTouchMove(MotionEvent e)
        {
            if (m_oVelocityTracker == null)
            {
                return false;
            }

            m_oVelocityTracker.AddMovement(e);
            float fDeltaX = e.GetX() - m_fDownX;
            float fDeltaY = e.GetY() - m_fDownY;
            // A swipe starts once the horizontal move passes the slop and the vertical move is
            // under half of it. With a slop of 16, dx 20 and dy 8 start a swipe, while dx 20 and
            // dy 12 do not.
            if (!m_bSwiping && Math.Abs(fDeltaX) > m_iSlop && Math.Abs(fDeltaY) < Math.Abs(fDeltaX) / 2)
            {
                m_bSwiping = true;
                // Subtracting the slop makes the row start from 0 instead of jumping. With a slop
                // of 16 and dx 20, the row is translated by 4.
                m_iSwipingSlop = (fDeltaX > 0 ? m_iSlop : -m_iSlop);
                // This stops the list taking over the gesture as a vertical scroll once the swipe
                // has begun.
                m_oListView.RequestDisallowInterceptTouchEvent(true);

                // the list must not take this gesture as a tap or a long press
                MotionEvent oCancel = MotionEvent.Obtain(e.DownTime, e.EventTime, MotionEventActions.Cancel, e.GetX(), e.GetY(), 0);
                m_oListView.OnTouchEvent(oCancel);
                oCancel.Recycle();
            }

            if (m_bSwiping)
            {
                m_oDownView.TranslationX = fDeltaX - m_iSwipingSlop;
                // The row fades linearly and is fully transparent at half the width. With a width
                // of 800, dx 200 gives 0.5 and dx 400 gives 0.
                m_oDownView.Alpha = Math.Max(0f, Math.Min(1f, 1f - 2f * Math.Abs(fDeltaX) / m_iViewWidth));
                return true;
            }
            return false;
        }

        private bool onTouchUp(MotionEvent e)
        {
            if (m_oVelocityTracker == null)
            {
                return false;
            }

            bool bWasSwiping = m_bSwiping;
            float fDeltaX = e.GetX() - m_fDownX;
            m_oVelocityTracker.AddMovement(e);
            m_oVelocityTracker.ComputeCurrentVelocity(1000);
            float fVelocityX = m_oVelocityTracker.XVelocity;
            float fAbsVelocityX = Math.Abs(fVelocityX);
            float fAbsVelocityY = Math.Abs(m_oVelocityTracker.YVelocity);
            bool bDismiss = false;
            bool bDismissRight = false;

            // The distance check comes first, and the width is halved by integer division. With a
            // width of 800, dx −450 dismisses to the left whatever the velocity.
            if (m_bSwiping && Math.Abs(fDeltaX) > m_iViewWidth / 2)
            {
                bDismiss = true;
                bDismissRight = fDeltaX > 0;
            }
            else if (m_bSwiping && m_iMinFlingVelocity <= fAbsVelocityX && fAbsVelocityX <= m_iMaxFlingVelocity && fAbsVelocityY < fAbsVelocityX)
            {
                // a fling counts only when it goes the way the row was dragged
                bDismiss = (fVelocityX < 0) == (fDeltaX < 0);
                // When bDismiss is true, the fling direction matches the drag direction, so the
                // row leaves the way it was dragged.
                bDismissRight = fVelocityX > 0;
            }

            if (bDismiss && m_iDownPosition >= 0)
            {
                // The count is raised before the slide-out starts, so an earlier collapse that
                // ends meanwhile cannot report while this row is still on its way.
                m_iDismissAnimationRefCount++;
                m_oDownView.Animate().TranslationX(bDismissRight ? m_iViewWidth : -m_iViewWidth).Alpha(0).SetDuration(m_lAnimationTime)
                    .SetListener(new DownAnimatorListenerAdapter(this, m_oDownView, m_iDownPosition));
            }
            else if (m_bSwiping)
            {
                m_oDownView.Animate().TranslationX(0).Alpha(1).SetDuration(m_lAnimationTime).SetListener(null);
            }

            resetTouch();
            // The up event is consumed only after a swipe, so a plain tap's up event still reaches
            // the list.
            return bWasSwiping;
        }

        private void resetTouch()
        {
            if (m_oVelocityTracker != null)
            {
                m_oVelocityTracker.Recycle();
            }
            m_oVelocityTracker = null;
            m_fDownX = 0;
            m_fDownY = 0;
            m_oDownView = null;
            m_iDownPosition = -1;
            m_bSwiping = false;
        }

        /// <summary>
        /// Called when a row's slide-out has ended: collapses its height, then DismissAnimationEnded.
        /// </summary>
        public void PerformDismiss(View oDismissView, int iDismissPosition)
        {
            ViewGroup.LayoutParams oLp = oDismissView.LayoutParameters;
            int iOriginalHeight = oDismissView.Height;

            // The height shrinks to 1 rather than 0. The pending entry is added before Start so
            // that the row is in the batch when its collapse ends.
            ValueAnimator oAnimator = ValueAnimator.OfInt(iOriginalHeight, 1);
            oAnimator.SetDuration(m_lAnimationTime);
            oAnimator.AddListener(new DismissAnimatorListenerAdapter(this, iOriginalHeight));
            oAnimator.AddUpdateListener(new AnimatorUpdateListener(oDismissView, oLp));

            m_oPendingDismisses.Add(new PendingDismissData(iDismissPosition, oDismissView));
            oAnimator.Start();
        }

        /// <summary>
        /// Called when a row's collapse has ended; the last one dismisses every pending row.
        /// </summary>
        public void DismissAnimationEnded(int iOriginalHeight)
        {
            // The height passed in comes from the collapse that ends last, and it is used to
            // restore every pending row.
            m_iDismissAnimationRefCount--;
            if (m_iDismissAnimationRefCount > 0)
            {
                return;
            }

            // Sorting relies on PendingDismissData's own comparison.
            m_oPendingDismisses.Sort();
            int[] iDismissPositions = new int[m_oPendingDismisses.Count];
            for (int i = 0; i < m_oPendingDismisses.Count; i++)
            {
                iDismissPositions[i] = m_oPendingDismisses[i].position;
            }
            // The callback receives the positions before the views are restored, so it can change
            // the adapter first.
            m_oCallbacks.onDismiss(m_oListView, iDismissPositions);

            // the row views are reused by the list, so put them back as they were
            foreach (PendingDismissData oPending in m_oPendingDismisses)
            {
                oPending.view.Alpha = 1f;
                oPending.view.TranslationX = 0;
                ViewGroup.LayoutParams oLp = oPending.view.LayoutParameters;
                oLp.Height = iOriginalHeight;
                oPending.view.LayoutParameters = oLp;
            }

            // Clearing the list starts the next batch empty.
            m_oPendingDismisses.Clear();
        }
    }
}
