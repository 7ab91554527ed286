/*
 * Each screen runs in one of two modes. In both, OnCreate first calls openScanner, which fills
 * m_oDevice and m_sDeviceSerialNumber or leaves a message in m_sLastError. In serial-number mode
 * the activity finishes inside OnCreate. Otherwise each Capture press runs doCapture, which opens
 * the scanner again if needed, shows the image and writes it through writeBMP and
 * Common.writeFile. Only a full success sets m_bCaptured and m_iCapturedFinger, which btnOK_Click
 * reads to build the result. Every step reports 0 for success and non-zero for failure, with the
 * text in m_sLastError, and OnDestroy closes whatever device is still open.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Integratedbiometrics.Ibscanultimate;
using Com.Integratedbiometrics.NbisUtilities;

namespace TrainMobileID
{
    //************************************************************************
    // Fingerprint capture on the scanner: with GetSerialNumber it only reads the scanner's serial
    // number ("DeviceId"); otherwise it captures one of the allowed fingers, writes it as BMP and
    // WSQ, and returns "Captured" and "Finger" (strings) plus "NewDeviceId"/"DeviceId" when the
    // scanner is not the one stored.
    //************************************************************************

    [Activity(Label = "ScannerCaptureIBActivity", Theme = "@style/AppTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.FullUser)]
    public class ScannerCaptureIBActivity : Activity
    {
        /// <summary>
        /// Created in OnCreate before openScanner runs, because openScanner stores the SDK version
        /// in it. It also holds the stored device id and the beep, vibrate and auto-next toggles.
        /// </summary>
        private AppPreferences m_oAppPreferences;
        /// <summary>
        /// Null until openScanner succeeds. doCapture tries to open the scanner again while this is
        /// null, and OnDestroy closes and clears it.
        /// </summary>
        private IBScanDevice m_oDevice;
        private Spinner m_spinFinger;
        private ImageView m_imgPreview;

        private string m_sFPFileNameBMP = "";
        private string m_sFPFileNameWSQ = "";
        /// <summary>
        /// Stays empty when opening fails, and btnOK_Click then never reports a new device.
        /// </summary>
        private string m_sDeviceSerialNumber = "";
        /// <summary>
        /// Set by the step that fails. That step returns non-zero, and its caller shows this text
        /// in a toast, an alert or the instructions.
        /// </summary>
        private string m_sLastError = "";
        /// <summary>
        /// Finger number from the intent's Finger extra, or 0 when the extra is missing or not a
        /// number. getSelectedFinger falls back to it when the spinner has no selection.
        /// </summary>
        private int m_iFinger = 0;
        /// <summary>
        /// Both fields are set only after a capture has been shown and written as BMP and WSQ.
        /// </summary>
        private int m_iCapturedFinger = 0;
        private bool m_bCaptured = false;

        //************************************************************************

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.Title = Common.getAppName(this);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            m_oAppPreferences = new AppPreferences(this);
            // The scanner is opened before the mode check, so both modes use the same open and the
            // same error text.
            int iReturn = openScanner();

            // Serial-number mode sets no layout. It finishes at once, and OnDestroy then closes
            // the device opened above.
            if (Intent.GetBooleanExtra("GetSerialNumber", false))
            {
                Intent dataIntent = new Intent();
                if (iReturn != 0)
                {
                    Common.makeToast(this, m_sLastError, ToastLength.Long);
                    SetResult(Result.Canceled, dataIntent);
                }
                else
                {
                    dataIntent.PutExtra("DeviceId", m_sDeviceSerialNumber);
                    SetResult(Result.Ok, dataIntent);
                }
                Finish();
                return;
            }

            SetContentView(Resource.Layout.activity_scanner_capture_ib);

            m_sFPFileNameBMP = Intent.GetStringExtra("FPFileNameBMP");
            m_sFPFileNameWSQ = Intent.GetStringExtra("FPFileNameWSQ");
            // TryParse leaves 0 when the extra is null or not a number.
            int.TryParse(Intent.GetStringExtra("Finger"), out m_iFinger);

            m_spinFinger = FindViewById<Spinner>(Resource.Id.spinFinger);
            m_imgPreview = FindViewById<ImageView>(Resource.Id.imgPreview);

            // Spinner: allowed fingers by label, e.g. "RI,LI" gives Right Index, Left Index
            List<string> fingerStrings = new List<string>();
            // A missing extra becomes "", which splits into a single empty entry.
            string sAllowedFingers = Intent.GetStringExtra("AllowedFingers") ?? "";
            foreach (string sFinger in sAllowedFingers.Split(','))
            {
                int iFinger = Common.getFingerNumberByLabelTwoCharacter(sFinger.Trim());
                // Entries the lookup maps to 0 are skipped. A list with no known codes therefore
                // leaves the spinner empty.
                if (iFinger != 0)
                {
                    fingerStrings.Add(Common.getFingerLabel(iFinger));
                }
            }

            ArrayAdapter<string> oAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, fingerStrings);
            oAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            m_spinFinger.Adapter = oAdapter;

            // The preset finger is preselected only when it is one of the allowed fingers.
            // Otherwise the spinner stays on its first entry.
            if (fingerStrings.Contains(Common.getFingerLabel(m_iFinger)))
            {
                m_spinFinger.SetSelection(fingerStrings.IndexOf(Common.getFingerLabel(m_iFinger)));
            }

            // A failed open is not fatal here. The message is shown, and doCapture tries to open
            // the scanner again on the next Capture press.
            if (iReturn != 0)
            {
                Common.setText(this, Resource.Id.txtInstructions, m_sLastError);
            }
            else
            {
                Common.setText(this, Resource.Id.txtInstructions, "Place the finger on the scanner and press Capture.");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_oDevice != null)
            {
                m_oDevice.Close();
                m_oDevice = null;
            }
        }

        //************************************************************************
        //************************************************************************

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_scanner_capture_ib, menu);

            // The check marks mirror the stored preferences, so they match what btnCapture_Click
            // will read.
            menu.FindItem(Resource.Id.action_fpcaptureautonext).SetChecked(m_oAppPreferences.getFPCaptureAutoNext());
            menu.FindItem(Resource.Id.action_fpcapturebeep).SetChecked(m_oAppPreferences.getFPCaptureBeep());
            menu.FindItem(Resource.Id.action_fpcapturevibrate).SetChecked(m_oAppPreferences.getFPCaptureVibrate());

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home and Back both go through btnCancel_Click, so they return Canceled even
                // after a successful capture.
                case Android.Resource.Id.Home:
                    btnCancel_Click(null);
                    return true;
                case Resource.Id.action_fpcaptureautonext:
                    // The stored value is flipped and then read back, so the check mark always
                    // shows what was saved.
                    m_oAppPreferences.putFPCaptureAutoNext(!m_oAppPreferences.getFPCaptureAutoNext());
                    item.SetChecked(m_oAppPreferences.getFPCaptureAutoNext());
                    return true;
                case Resource.Id.action_fpcapturebeep:
                    m_oAppPreferences.putFPCaptureBeep(!m_oAppPreferences.getFPCaptureBeep());
                    item.SetChecked(m_oAppPreferences.getFPCaptureBeep());
                    return true;
                case Resource.Id.action_fpcapturevibrate:
                    m_oAppPreferences.putFPCaptureVibrate(!m_oAppPreferences.getFPCaptureVibrate());
                    item.SetChecked(m_oAppPreferences.getFPCaptureVibrate());
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            btnCancel_Click(null);
        }

        //************************************************************************
        //************************************************************************

        [Java.Interop.Export("btnCapture_Click")]
        public void btnCapture_Click(View view)
        {
            int iReturn = doCapture();
            // On failure there is no beep, vibration or auto-next, and any earlier capture stays
            // in place.
            if (iReturn != 0)
            {
                Common.makeAlert(this, Common.getAppName(this), m_sLastError);
                return;
            }

            if (m_oAppPreferences.getFPCaptureBeep())
            {
                Common.doBeepSound(this);
            }
            if (m_oAppPreferences.getFPCaptureVibrate())
            {
                Common.doVibrate(this, 500);
            }
            // Auto-next calls btnOK_Click straight after the feedback, which ends the activity
            // with Ok.
            if (m_oAppPreferences.getFPCaptureAutoNext())
            {
                btnOK_Click(null);
            }
        }

        [Java.Interop.Export("btnCancel_Click")]
        public void btnCancel_Click(View view)
        {
            Intent dataIntent = new Intent();
            SetResult(Result.Canceled, dataIntent);
            Finish();
        }

        [Java.Interop.Export("btnOK_Click")]
        public void btnOK_Click(View view)
        {
            Intent dataIntent = new Intent();
            // bool.ToString gives "True" or "False".
            dataIntent.PutExtra("Captured", m_bCaptured.ToString());
            // After a capture this is the finger selected at the moment of capture. Without a
            // capture it is the current spinner choice.
            dataIntent.PutExtra("Finger", (m_bCaptured ? m_iCapturedFinger : getSelectedFinger()).ToString());
            // For example, a stored id of "A1" and a scanner serial of "B2" add NewDeviceId=true
            // and DeviceId "B2". An empty serial, meaning the open failed, never does.
            if (!string.IsNullOrEmpty(m_sDeviceSerialNumber) && !m_sDeviceSerialNumber.Equals(m_oAppPreferences.getDeviceId()))
            {
                dataIntent.PutExtra("NewDeviceId", true);
                dataIntent.PutExtra("DeviceId", m_sDeviceSerialNumber);
            }
            SetResult(Result.Ok, dataIntent);
            Finish();
        }

        //************************************************************************
        //************************************************************************

        private int getSelectedFinger()
        {
            // The spinner label is turned back into a finger number. SelectedItem is null when no
            // allowed finger was recognised.
            if (m_spinFinger.SelectedItem != null)
            {
                return Common.getFingerNumberByLabel(m_spinFinger.SelectedItem.ToString());
            }
            return m_iFinger;
        }

        private int openScanner()
        {
            try
            {
                // The SDK object lives in Common and is created only once, from the application
                // context, so later activities reuse it and it does not keep this activity alive.
                if (Common.m_ibScan == null)
                {
                    Common.m_ibScan = IBScan.GetInstance(this.ApplicationContext);
                }
                // The SDK version is saved on every call, even when no scanner is attached.
                m_oAppPreferences.putScannerSDK(Common.m_ibScan.GetSdkVersion());

                if (Common.m_ibScan.GetDeviceCount() == 0)
                {
                    m_sLastError = "No scanner attached.";
                    return 1;
                }
                // Only the first attached scanner is used.
                m_oDevice = Common.m_ibScan.OpenDevice(0);
                m_sDeviceSerialNumber = m_oDevice.GetSerialNumber();
            }
            catch (Exception ex)
            {
                // Any exception from the SDK, including one from GetSerialNumber, becomes a return
                // value of 1 with this text.
                m_sLastError = "Error (openScanner): " + ex.Message;
                return 1;
            }
            return 0;
        }

        private int doCapture()
        {
            int iReturn = 0;

            // This covers the case where the open in OnCreate failed, for example when the scanner
            // was plugged in later.
            if (m_oDevice == null)
            {
                iReturn = openScanner();
                if (iReturn != 0)
                {
                    return iReturn;
                }
            }

            try
            {
                Bitmap oBitmap = m_oDevice.CaptureImage();
                Common.setBitmap(this, m_imgPreview, oBitmap);

                iReturn = writeBMP(m_sFPFileNameBMP, oBitmap);
                if (iReturn != 0)
                {
                    return iReturn;
                }
                // writeFile receives m_sLastError by ref, so it can set the message that
                // btnCapture_Click shows.
                iReturn = Common.writeFile(m_sFPFileNameWSQ, WsqUtilities.Compress(oBitmap, 2.0f), ref m_sLastError);
                if (iReturn != 0)
                {
                    return iReturn;
                }
            }
            catch (Exception ex)
            {
                m_sLastError = "Error (doCapture): " + ex.Message;
                return 1;
            }

            m_bCaptured = true;
            // The finger is read now, so changing the spinner after a capture does not change the
            // returned Finger.
            m_iCapturedFinger = getSelectedFinger();
            return 0;
        }

        /// <summary>
        /// Writes a grey bitmap as an 8-bit BMP with a grey palette (rows bottom-up, padded to 4 bytes).
        /// </summary>
        private int writeBMP(string sFileName, Bitmap oBitmap)
        {
            int iWidth = oBitmap.Width;
            int iHeight = oBitmap.Height;
            // Each row is rounded up to a multiple of 4 bytes. For example, width 257 gives 260
            // and width 260 stays 260.
            int iRowSize = (iWidth + 3) & ~3;
            // The pixel data starts after a 14-byte file header, a 40-byte info header and 256
            // palette entries of 4 bytes each, which is 1078 bytes.
            int iOffset = 14 + 40 + 256 * 4;
            // The new array is all zeros, so row padding, the fourth palette byte and any header
            // fields left unset stay 0. A 258×2 image gives 1078 + 260×2 = 1598 bytes.
            byte[] baBMP = new byte[iOffset + iRowSize * iHeight];

            baBMP[0] = (byte)'B';
            baBMP[1] = (byte)'M';
            BitConverter.GetBytes(baBMP.Length).CopyTo(baBMP, 2);
            BitConverter.GetBytes(iOffset).CopyTo(baBMP, 10);
            BitConverter.GetBytes(40).CopyTo(baBMP, 14);
            BitConverter.GetBytes(iWidth).CopyTo(baBMP, 18);
            BitConverter.GetBytes(iHeight).CopyTo(baBMP, 22);
            baBMP[26] = 1;  // planes
            baBMP[28] = 8;  // bits per pixel
            // This is the size of the pixel data including padding.
            BitConverter.GetBytes(iRowSize * iHeight).CopyTo(baBMP, 34);
            BitConverter.GetBytes(19685).CopyTo(baBMP, 38);  // 500 dpi
            BitConverter.GetBytes(19685).CopyTo(baBMP, 42);
            // The palette declares all 256 colours.
            BitConverter.GetBytes(256).CopyTo(baBMP, 46);
            for (int i = 0; i < 256; i++)
            {
                // Blue, green and red are each set to i, so pixel value i shows grey level i.
                baBMP[54 + i * 4] = baBMP[55 + i * 4] = baBMP[56 + i * 4] = (byte)i;
            }
            for (int y = 0; y < iHeight; y++)
            {
                // The top image row (y = 0) goes last in the file. With height 3, y = 0 lands in
                // file row 2.
                int iRow = iOffset + (iHeight - 1 - y) * iRowSize;
                for (int x = 0; x < iWidth; x++)
                {
                    // The low byte of the ARGB value is the blue channel, which equals the grey
                    // level when the image is grey.
                    baBMP[iRow + x] = (byte)(oBitmap.GetPixel(x, y) & 0xFF);
                }
            }

            return Common.writeFile(sFileName, baBMP, ref m_sLastError);
        }
    }
}
