/*
 * Renders each stored transaction as one list row: a ListView asks the adapter for Count and calls
 * GetView for each position, and GetView rebuilds that row's columns from the current settings
 * every time. The setter methods hold display state shared by all rows: how many per-result-type
 * columns to draw, their labels, and whether the name and capture-date columns appear. Set them
 * before the list draws, because GetView indexes the labels and each transaction's per-type arrays
 * up to that count. Columns are split by gray partition views, and rows alternate between white
 * and a lighter gray by position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace TrainMobileID
{
    /// <summary>
    /// Adapter over a private copy of the transaction list; every row has the same column layout,
    /// decided by the setter fields below.
    /// </summary>
    class TransactionAdapter : BaseAdapter
    {
        private Context m_oContext;
        /// <summary>
        /// Owned copy of the caller's list, so adding to or removing from the caller's list does
        /// not change what the adapter reports until updateData is called.
        /// </summary>
        private List<Transaction> m_oTransactions;
        /// <summary>
        /// Number of result-type columns; GetView reads m_sResultTypes and each transaction's
        /// per-type arrays at indexes 0 to this value minus 1, so none of them may be shorter.
        /// </summary>
        private int m_iNumResultTypes = 0;
        /// <summary>
        /// Column labels by result type; only the values "RISC" and "FBI" change anything, by
        /// turning on coloured status backgrounds for that column.
        /// </summary>
        private string[] m_sResultTypes;
        private bool m_bHideNameColumn;
        private bool m_bShowDateColumn;

        public TransactionAdapter(Context context, List<Transaction> oTransactions)
        {
            m_oContext = context;
            m_oTransactions = new List<Transaction>(oTransactions);
        }

        /// <summary>
        /// Replaces the copy and nothing more; this method does not itself make the list redraw.
        /// </summary>
        public void updateData(List<Transaction> oTransactions)
        {
            m_oTransactions = new List<Transaction>(oTransactions);
        }

        /// <summary>
        /// Does not resize anything; it only changes how many columns the next GetView calls draw.
        /// </summary>
        public void setNumResultTypes(int iNumResultTypes)
        {
            m_iNumResultTypes = iNumResultTypes;
        }

        public void setResultTypes(string[] sResultTypes)
        {
            m_sResultTypes = sResultTypes;
        }

        public void setHideNameColumn(bool bHideNameColumn)
        {
            m_bHideNameColumn = bHideNameColumn;
        }

        public void setShowDateColumn(bool bShowDateColumn)
        {
            m_bShowDateColumn = bShowDateColumn;
        }

        public override int Count
        {
            // LINQ Count over a List returns the list's own count.
            get { return m_oTransactions.Count(); }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // ElementAt on a List indexes directly, so a position past the end throws
            // ArgumentOutOfRangeException.
            return m_oTransactions.ElementAt(position);
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so the same transaction gets a different id after
            // updateData reorders the list.
            return position;
        }

        /// <summary>
        /// Builds one row as partition, then each result-type column with a partition between
        /// columns, then optionally partition and name, optionally partition and date, then a
        /// closing partition. Odd positions get the lightergray background and even positions get
        /// white. With 3 result types and only the name shown, the row holds 9 children: P R0 P R1
        /// P R2 P Name P.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var transaction = m_oTransactions.ElementAt(position);
            LayoutInflater inflater;
            LinearLayout oRow;
            TextView oTVName;
            TextView oTVDTCaptured;
            View oViewPartition;
            View oViewRow;
            bool bIsRISC = false;

            //read in our data.
            if (convertView == null)
            {
                // attachToRoot is false, so parent only supplies layout parameters and the
                // ListView adds the returned row itself.
                inflater = (LayoutInflater)m_oContext.GetSystemService(Context.LayoutInflaterService);
                // Second one is for our layout, first is the def file for our row.
                oViewRow = inflater.Inflate(Resource.Layout.list_item_mobileid, parent, false);
            }
            else
            {
                oViewRow = convertView;
            }

            // All columns go into this inner LinearLayout; the inflated row otherwise stays as it
            // is.
            oRow = (LinearLayout)oViewRow.FindViewById(Resource.Id.layoutRow);
            // A recycled convertView still holds the previous row's columns, so without this clear
            // every redraw would add another set of columns.
            oRow.RemoveAllViews();
            oRow.Invalidate();

            // compute our layout row: [Iris?][RISC?][FBI?][partition] [Name?][DTCaptured?] [partition]
            // where each [] is a column, partition is a constant 4dp for a partition, 
            // the number of identifier resultTypes to have individual columns, [Iris?], [RISC?], [FBI?]
            // unknown,and some or none of [Name?][DTCaptured?] are set to visible based on iNumResultTypes...
            TextView oTVResultType;
            View oViewPartion;
            LinearLayout.LayoutParams oLP;
            int iNumColsToShow = m_iNumResultTypes;
            int iDefCellWidth = 0;
            int partition_size = 4;

            if (m_bShowDateColumn)
                iNumColsToShow += 1;

            if (!m_bHideNameColumn)
                iNumColsToShow += 1;

            // Determine width based on number of columns
            iDefCellWidth = 0;
            // Leading partition; the partition size is passed to LayoutParams as a raw pixel
            // width.
            oViewPartition = new View(m_oContext);
            oLP = new LinearLayout.LayoutParams(partition_size, LinearLayout.LayoutParams.MatchParent);
            oViewPartition.LayoutParameters = oLP;
            oViewPartition.SetBackgroundColor(Color.LightGray);
            oRow.AddView(oViewPartition);
            for (int i = 0; i < m_iNumResultTypes; i++)
            {
                // Resulttype column for m_sResultTypes[i]...
                oTVResultType = new TextView(m_oContext);
                // A width of 0 with weight 1 makes every content column take an equal share of the
                // width left after the fixed partitions.
                oLP = new LinearLayout.LayoutParams(iDefCellWidth, LinearLayout.LayoutParams.MatchParent);
                oLP.Weight = 1;
                oTVResultType.LayoutParameters = oLP;
                oTVResultType.Gravity = GravityFlags.CenterVertical;

                // Only columns labelled exactly "RISC" or, by the next line, "FBI" get a coloured
                // background; other labels show text only. A null label throws here.
                bIsRISC = (m_sResultTypes[i].Equals("RISC"));
                bIsRISC = bIsRISC ? bIsRISC : m_sResultTypes[i].Equals("FBI");

                // The checks run in priority order: unsent wins over everything, then a failed
                // result type shows Error even after the response finished, and only after that
                // are hits counted.
                if (transaction.getSent() == false)
                {
                    oTVResultType.SetText(transaction.getStringForStatus(Transaction.TransactionStatus.WaitingToSend), TextView.BufferType.Normal);
                }
                else if (transaction.getResultTypeSuccess()[i] == false)
                {
                    oTVResultType.SetText(transaction.getStringForStatus(Transaction.TransactionStatus.Error), TextView.BufferType.Normal);
                }
                else if (transaction.getResponseComplete() == true || transaction.getPending()[i] == false)
                {
                    // A column is final when the whole response is complete or this type alone is
                    // no longer pending; otherwise it falls through to WaitingForResponse.
                    if (transaction.getNumHits()[i] == 0)
                    {
                        oTVResultType.SetText(transaction.getStringForStatus(Transaction.TransactionStatus.NoHit), TextView.BufferType.Normal);
                        if (bIsRISC)
                            oTVResultType.SetBackgroundColor(parent.Resources.GetColor(Resource.Color.riscgreen));
                    }
                    else if (transaction.getNewHit() == true)
                    {
                        // Equal counts mean every hit is only a possible hit (for example 2 of 2
                        // gives PossibleHit in yellow). Any mismatch, such as 3 hits with 1
                        // possible, shows Hit in red.
                        if (transaction.getNumPossibleHits()[i] == transaction.getNumHits()[i])
                        {
                            // The " ! " prefix flags an unseen new hit; the branch below repeats
                            // the same choice without the prefix.
                            oTVResultType.SetText(" ! " + transaction.getStringForStatus(Transaction.TransactionStatus.PossibleHit), TextView.BufferType.Normal);
                            if (bIsRISC)
                                oTVResultType.SetBackgroundColor(parent.Resources.GetColor(Resource.Color.riscyellow));
                        }
                        else
                        {
                            oTVResultType.SetText(" ! " + transaction.getStringForStatus(Transaction.TransactionStatus.Hit), TextView.BufferType.Normal);
                            if (bIsRISC)
                                oTVResultType.SetBackgroundColor(parent.Resources.GetColor(Resource.Color.riscred));
                        }
                    }
                    else
                    {
                        if (transaction.getNumPossibleHits()[i] == transaction.getNumHits()[i])
                        {
                            oTVResultType.SetText(transaction.getStringForStatus(Transaction.TransactionStatus.PossibleHit), TextView.BufferType.Normal);
                            if (bIsRISC)
                                oTVResultType.SetBackgroundColor(parent.Resources.GetColor(Resource.Color.riscyellow));
                        }
                        else
                        {
                            oTVResultType.SetText(transaction.getStringForStatus(Transaction.TransactionStatus.Hit), TextView.BufferType.Normal);
                            if (bIsRISC)
                                oTVResultType.SetBackgroundColor(parent.Resources.GetColor(Resource.Color.riscred));
                        }
                    }
                }
                else
                {
                    oTVResultType.SetText(transaction.getStringForStatus(Transaction.TransactionStatus.WaitingForResponse), TextView.BufferType.Normal);
                }

                oRow.AddView(oTVResultType);

                // partition...
                if (i < m_iNumResultTypes - 1)
                {
                    // A partition is added only between result columns; the name and date blocks
                    // each add their own leading partition, so no double separators appear.
                    oViewPartion = new View(m_oContext);
                    oLP = new LinearLayout.LayoutParams(partition_size, LinearLayout.LayoutParams.MatchParent);
                    oViewPartion.LayoutParameters = oLP;
                    oViewPartion.SetBackgroundColor(Color.LightGray);
                    oRow.AddView(oViewPartion);
                }
            }

            // partition...
            if (!m_bHideNameColumn)
            {
                oViewPartion = new View(m_oContext);
                oLP = new LinearLayout.LayoutParams(partition_size, LinearLayout.LayoutParams.MatchParent);
                oViewPartion.LayoutParameters = oLP;
                oViewPartion.SetBackgroundColor(Color.LightGray);
                oRow.AddView(oViewPartion);

                // Name column
                oTVName = new TextView(m_oContext);
                // Name and date cells wrap their content height, while result cells and partitions
                // fill the row height.
                oLP = new LinearLayout.LayoutParams(iDefCellWidth, LinearLayout.LayoutParams.WrapContent);
                oLP.Weight = 1;
                oTVName.LayoutParameters = oLP;

                // Without a transaction the cell still takes its weighted width, so columns stay
                // aligned.
                if (transaction == null)
                    oTVName.SetText("", TextView.BufferType.Normal);
                else
                    oTVName.SetText(transaction.getName(), TextView.BufferType.Normal);

                oRow.AddView(oTVName);
            }

            if (m_bShowDateColumn)
            {
                //partition...
                oViewPartion = new View(m_oContext);
                oLP = new LinearLayout.LayoutParams(partition_size, LinearLayout.LayoutParams.MatchParent);
                oViewPartion.LayoutParameters = oLP;
                oViewPartion.SetBackgroundColor(Color.LightGray);
                oRow.AddView(oViewPartion);

                // DTCaptured
                oTVDTCaptured = new TextView(m_oContext);
                oLP = new LinearLayout.LayoutParams(iDefCellWidth, LinearLayout.LayoutParams.WrapContent);
                oLP.Weight = 1;
                oTVDTCaptured.LayoutParameters = oLP;

                // "M/d HH:mm" gives text like "3/5 14:07"; the "/" is replaced by the current
                // culture's date separator.
                if (transaction == null)
                    oTVDTCaptured.SetText("", TextView.BufferType.Normal);
                else
                    oTVDTCaptured.SetText(transaction.getDTCaptured().ToString("M/d HH:mm"), TextView.BufferType.Normal);

                oRow.AddView(oTVDTCaptured);
            }

            //partition...
            oViewPartion = new View(m_oContext);
            // Closing partition on the right edge of the row.
            oLP = new LinearLayout.LayoutParams(partition_size, LinearLayout.LayoutParams.MatchParent);
            oViewPartion.LayoutParameters = oLP;
            oViewPartion.SetBackgroundColor(Color.LightGray);
            oRow.AddView(oViewPartion);

            // Set background color of row once we achieve dependent color table.
            if ((position % 2) == 1)
                oViewRow.SetBackgroundColor(parent.Resources.GetColor(Resource.Color.lightergray));
            else
                oViewRow.SetBackgroundColor(Color.White);

            return oViewRow;
        }
    }
}
