/*
 * Stores the app's settings in one private Android shared-preferences file, with a typed getter
 * and setter for each setting. The constructor opens that file and creates a single editor that
 * every setter reuses. Each setter writes one key and commits it at once. Each getter reads
 * straight from the preferences object and supplies a fixed fallback when the key has never been
 * written, so callers never need to test whether a key exists. Several instances built on the same
 * file name read and write the same stored values.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

namespace TrainMobileID
{
    class AppPreferences
    {
        /// <summary>
        /// These strings are the names the values are saved under on the device, so renaming one
        /// makes any value already saved under the old name unreachable on installed copies.
        /// </summary>
        private static string KEY_APPNAME = "AppName";
        private static string KEY_DEVICEID = "DeviceId";
        private static string KEY_DEVICETYPE = "DeviceType";
        private static string KEY_MACHINE = "Machine";
        private static string KEY_MACHINETYPE = "MachineType";
        private static string KEY_URL = "URL";
        private static string KEY_REGISTRATIONCHECKED = "RegistrationChecked";
        private static string KEY_TEXTBLOBSIZE = "TextBlobSize";
        private static string KEY_CAPTUREASSOCIATIONPHOTO = "CaptureAssociationPhoto";
        private static string KEY_LOGONFINGER = "UserVerifyFinger";
        private static string KEY_FINGERS = "Fingers";
        private static string KEY_RETENTION = "Retention";
        private static string KEY_FPCAPTUREBEEP = "FPCaptureBeep";
        private static string KEY_FPCAPTUREVIBRATE = "FPCaptureVibrate";
        private static string KEY_FPCAPTUREAUTONEXT = "FPCaptureAutoNext";
        private static string KEY_LASTUSERNAME = "LastUsername";
        private static string KEY_RESPONSEBEEP = "ResponseBeep";
        private static string KEY_RESPONSEVIBRATE = "ResponseVibrate";
        private static string KEY_SCANNERSDK = "ScannerSDK";
	    private static string KEY_CAPTUREASSOCIATION = "CaptureAssociationData";
        private static string KEY_MAINTENANCEPASSWORD = "MaintenancePassword";
        /// <summary>
        /// Name of the preferences file; changing it makes the class start from an empty store and
        /// fall back to every getter's default.
        /// </summary>
        private static string APP_PREFS = "TrainMobileID.AppPreferences";

        private ISharedPreferences m_oSharedPreferences;
        /// <summary>
        /// One editor is held for the object's lifetime and shared by every setter; Commit does not
        /// end it, so it can be reused for later writes.
        /// </summary>
        private ISharedPreferencesEditor m_oEditor;

        public AppPreferences(Context context)
        {
            // Private mode keeps the file readable only by this app.
            m_oSharedPreferences = context.GetSharedPreferences(APP_PREFS, FileCreationMode.Private);
            m_oEditor = m_oSharedPreferences.Edit();
        }

        public string getAppName()
        {
            // Returns an empty string until putAppName has stored a value; the other string
            // getters behave the same way unless they name a different fallback.
            return m_oSharedPreferences.GetString(KEY_APPNAME, "");
        }

        public void putAppName(string value)
        {
            m_oEditor.PutString(KEY_APPNAME, value);
            // Commit writes to disk on the calling thread before returning, so a value put here is
            // readable at once, even from a new instance.
            m_oEditor.Commit();
        }

        public string getDeviceId()
        {
            return m_oSharedPreferences.GetString(KEY_DEVICEID, "");
        }

        public void putDeviceId(string value)
        {
            m_oEditor.PutString(KEY_DEVICEID, value);
            m_oEditor.Commit();
        }

        public string getDeviceType()
        {
            return m_oSharedPreferences.GetString(KEY_DEVICETYPE, "");
        }

        public void putDeviceType(string value)
        {
            m_oEditor.PutString(KEY_DEVICETYPE, value);
            m_oEditor.Commit();
        }

        public string getMachine()
        {
            return m_oSharedPreferences.GetString(KEY_MACHINE, "");
        }

        public void putMachine(string value)
        {
            m_oEditor.PutString(KEY_MACHINE, value);
            m_oEditor.Commit();
        }

        public string getMachineType()
        {
            return m_oSharedPreferences.GetString(KEY_MACHINETYPE, "");
        }

        public void putMachineType(string value)
        {
            m_oEditor.PutString(KEY_MACHINETYPE, value);
            m_oEditor.Commit();
        }

        public string getURL()
        {
            return m_oSharedPreferences.GetString(KEY_URL, "");
        }

        public void putURL(string value)
        {
            m_oEditor.PutString(KEY_URL, value);
            m_oEditor.Commit();
        }

        public string getMaintenancePassword()
        {
            return m_oSharedPreferences.GetString(KEY_MAINTENANCEPASSWORD, "");
        }

        public Boolean getRegistrationChecked()
        {
            // Reads false until a registration check has been recorded.
            return m_oSharedPreferences.GetBoolean(KEY_REGISTRATIONCHECKED, false);
        }

        public void putRegistrationChecked(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_REGISTRATIONCHECKED, value);
            m_oEditor.Commit();
        }

        public Boolean getCaptureAssociationPhoto()
        {
            return m_oSharedPreferences.GetBoolean(KEY_CAPTUREASSOCIATIONPHOTO, false);
        }

        public void putCaptureAssociationPhoto(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_CAPTUREASSOCIATIONPHOTO, value);
            m_oEditor.Commit();
        }

        /// <summary>
        /// Stored as a float, so it must always be written with PutFloat; reading a key with a
        /// getter of a different type makes Android throw instead of converting the value.
        /// </summary>
        public float getTextBlobSize()
        {
            // Returns 14 when no size has been saved.
            return m_oSharedPreferences.GetFloat(KEY_TEXTBLOBSIZE, 14);
        }

        public void putTextBlobSize(float value)
        {
            m_oEditor.PutFloat(KEY_TEXTBLOBSIZE, value);
            m_oEditor.Commit();
        }

        public string getLogonFinger()
        {
            return m_oSharedPreferences.GetString(KEY_LOGONFINGER, "");
        }

        public void putLogonFinger(string value)
        {
            m_oEditor.PutString(KEY_LOGONFINGER, value);
            m_oEditor.Commit();
        }

        public string getFingers()
        {
            return m_oSharedPreferences.GetString(KEY_FINGERS, "");
        }

        public void putFingers(string value)
        {
            m_oEditor.PutString(KEY_FINGERS, value);
            m_oEditor.Commit();
        }

        public string getRetention()
        {
            // The fallback is the whole display text "10 Transactions", not a bare number, so code
            // reading this setting gets that exact string on a fresh install.
            return m_oSharedPreferences.GetString(KEY_RETENTION, "10 Transactions");
        }

        public void putRetention(string value)
        {
            m_oEditor.PutString(KEY_RETENTION, value);
            m_oEditor.Commit();
        }

        /// <summary>
        /// The fingerprint-capture defaults differ: the beep starts off, while vibrate and
        /// auto-next start on.
        /// </summary>
        public Boolean getFPCaptureBeep()
        {
            return m_oSharedPreferences.GetBoolean(KEY_FPCAPTUREBEEP, false);
        }

        public void putFPCaptureBeep(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_FPCAPTUREBEEP, value);
            m_oEditor.Commit();
        }

        public Boolean getFPCaptureVibrate()
        {
            return m_oSharedPreferences.GetBoolean(KEY_FPCAPTUREVIBRATE, true);
        }

        public void putFPCaptureVibrate(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_FPCAPTUREVIBRATE, value);
            m_oEditor.Commit();
        }

        public Boolean getFPCaptureAutoNext()
        {
            return m_oSharedPreferences.GetBoolean(KEY_FPCAPTUREAUTONEXT, true);
        }

        public void putFPCaptureAutoNext(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_FPCAPTUREAUTONEXT, value);
            m_oEditor.Commit();
        }

        public string getLastUsername()
        {
            return m_oSharedPreferences.GetString(KEY_LASTUSERNAME, "");
        }

        public void putLastUsername(string value)
        {
            m_oEditor.PutString(KEY_LASTUSERNAME, value);
            m_oEditor.Commit();
        }

        public Boolean getResponseBeep()
        {
            // Response feedback starts with both beep and vibrate on until the user changes them.
            return m_oSharedPreferences.GetBoolean(KEY_RESPONSEBEEP, true);
        }

        public void putResponseBeep(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_RESPONSEBEEP, value);
            m_oEditor.Commit();
        }

        public Boolean getResponseVibrate()
        {
            return m_oSharedPreferences.GetBoolean(KEY_RESPONSEVIBRATE, true);
        }


        public void putResponseVibrate(Boolean value)
        {
            m_oEditor.PutBoolean(KEY_RESPONSEVIBRATE, value);
            m_oEditor.Commit();
        }

        public string getScannerSDK()
        {
            // Returns the text "UNKNOWN" rather than an empty string when no scanner SDK has been
            // recorded, so callers can tell an unset value apart.
            return m_oSharedPreferences.GetString(KEY_SCANNERSDK, "UNKNOWN");
        }

        public void putScannerSDK(string value)
        {
            m_oEditor.PutString(KEY_SCANNERSDK, value);
            m_oEditor.Commit();
        }

		/// <summary>
		/// Uses a separate key from the capture-association-photo setting, so the two flags are
		/// stored and default independently; both read false until set.
		/// </summary>
		public Boolean getCaptureAssociation() {
			 return m_oSharedPreferences.GetBoolean(KEY_CAPTUREASSOCIATION, false);
		}

		public void putCaptureAssociation(bool value) {
			m_oEditor.PutBoolean(KEY_CAPTUREASSOCIATION, value);
			m_oEditor.Commit();
		}

	}
}
