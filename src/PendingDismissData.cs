/*
 * Pairs a list position with its row view; CompareTo subtracts in reverse, so a sort puts higher
 * positions first, e.g. 7 before 3.
 */
using System;
using Android.Views;

namespace TrainMobileID
{
    class PendingDismissData : IComparable<PendingDismissData>
    {
        public int position;
        public View view;
        public PendingDismissData(int position, View view)
        {
            this.position = position;
            this.view = view;
        }

        public int CompareTo(PendingDismissData other)
        {
            // Sort by descending position
            return other.position - position;
        }
    }
}
