#pragma warning disable 1591

namespace TrainMobileID
{
	/// <summary>
	/// Marker attribute for referring the resource from code
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			global::ZXing.Mobile.Resource.Id.contentFrame = global::TrainMobileID.Resource.Id.contentFrame;
			global::ZXing.Mobile.Resource.Layout.zxingscanneractivitylayout = global::TrainMobileID.Resource.Layout.zxingscanneractivitylayout;
			global::ZXing.Mobile.Resource.Layout.zxingscannerfragmentlayout = global::TrainMobileID.Resource.Layout.zxingscannerfragmentlayout;
		}

		public class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public class Color
		{
			// aapt resource value: 0x7f040005
			public const int dataheadercolor = 2130968581;

			// aapt resource value: 0x7f040006
			public const int imageheadercolor = 2130968582;

			// aapt resource value: 0x7f040008
			public const int lightergray = 2130968584;

			// aapt resource value: 0x7f040007
			public const int lineseparatorcolor = 2130968583;

			// aapt resource value: 0x7f040000
			public const int mobileidlistview = 2130968576;

			// aapt resource value: 0x7f040001
			public const int mobileidlistviewcolheader = 2130968577;

			// aapt resource value: 0x7f040003
			public const int mobileidlistviewdetail = 2130968579;

			// aapt resource value: 0x7f040002
			public const int mobileidlistviewtitle = 2130968578;

			// aapt resource value: 0x7f040004
			public const int mobileidstatus = 2130968580;

			// aapt resource value: 0x7f04000a
			public const int riscgreen = 2130968586;

			// aapt resource value: 0x7f04000d
			public const int risclightgreen = 2130968589;

			// aapt resource value: 0x7f04000c
			public const int risclightred = 2130968588;

			// aapt resource value: 0x7f04000e
			public const int risclightyellow = 2130968590;

			// aapt resource value: 0x7f040009
			public const int riscred = 2130968585;

			// aapt resource value: 0x7f04000b
			public const int riscyellow = 2130968587;

			// aapt resource value: 0x7f04000f
			public const int trainingappblue = 2130968591;

			// aapt resource value: 0x7f040010
			public const int FBI_Lightblue = 2130968592;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public class Drawable
		{
			// aapt resource value: 0x7f020000
			public const int border = 2130837504;

			// aapt resource value: 0x7f020001
			public const int defaultphoto = 2130837505;

			// aapt resource value: 0x7f020002
			public const int ic_launcher = 2130837506;

			// aapt resource value: 0x7f020003
			public const int Icon = 2130837507;

			// aapt resource value: 0x7f020004
			public const int next = 2130837508;

			// aapt resource value: 0x7f020005
			public const int previous = 2130837509;

			// aapt resource value: 0x7f020006
			public const int vmwfpneeded = 2130837510;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public class Id
		{
			// aapt resource value: 0x7f080044
			public const int action_captureassociation = 2131230788;

			// aapt resource value: 0x7f080040
			public const int action_changepassword = 2131230784;

			// aapt resource value: 0x7f080041
			public const int action_checkurl = 2131230785;

			// aapt resource value: 0x7f08003e
			public const int action_deviceinfo = 2131230782;

			// aapt resource value: 0x7f08004f
			public const int action_font_larger = 2131230799;

			// aapt resource value: 0x7f08004e
			public const int action_font_smaller = 2131230798;

			// aapt resource value: 0x7f08004b
			public const int action_fpcaptureautonext = 2131230795;

			// aapt resource value: 0x7f08004c
			public const int action_fpcapturebeep = 2131230796;

			// aapt resource value: 0x7f08004d
			public const int action_fpcapturevibrate = 2131230797;

			// aapt resource value: 0x7f08003c
			public const int action_recordinfo = 2131230780;

			// aapt resource value: 0x7f08003b
			public const int action_refresh = 2131230779;

			// aapt resource value: 0x7f080045
			public const int action_responsebeep = 2131230789;

			// aapt resource value: 0x7f080046
			public const int action_responsevibrate = 2131230790;

			// aapt resource value: 0x7f080048
			public const int action_resubmit = 2131230792;

			// aapt resource value: 0x7f080049
			public const int action_review = 2131230793;

			// aapt resource value: 0x7f080042
			public const int action_rfp = 2131230786;

			// aapt resource value: 0x7f08003f
			public const int action_testscanner = 2131230783;

			// aapt resource value: 0x7f080047
			public const int action_timinginfo = 2131230791;

			// aapt resource value: 0x7f080043
			public const int action_transactionretention = 2131230787;

			// aapt resource value: 0x7f08004a
			public const int action_viewerrmsgs = 2131230794;

			// aapt resource value: 0x7f08003d
			public const int action_viewprints = 2131230781;

			// aapt resource value: 0x7f080004
			public const int btnCancel = 2131230724;

			// aapt resource value: 0x7f08002c
			public const int btnCapture = 2131230764;

			// aapt resource value: 0x7f080037
			public const int btnCaptureOne = 2131230775;

			// aapt resource value: 0x7f080028
			public const int btnEnrollFinger = 2131230760;

			// aapt resource value: 0x7f080005
			public const int btnOK = 2131230725;

			// aapt resource value: 0x7f080023
			public const int btnSignIn = 2131230755;

			// aapt resource value: 0x7f080003
			public const int chkCapturePhoto = 2131230723;

			// aapt resource value: 0x7f08003a
			public const int contentFrame = 2131230778;

			// aapt resource value: 0x7f080010
			public const int imgAssociationPhoto = 2131230736;

			// aapt resource value: 0x7f080031
			public const int imgFP1 = 2131230769;

			// aapt resource value: 0x7f080033
			public const int imgFP2 = 2131230771;

			// aapt resource value: 0x7f080026
			public const int imgFinger = 2131230758;

			// aapt resource value: 0x7f080017
			public const int imgHitPhoto = 2131230743;

			// aapt resource value: 0x7f08000e
			public const int imgImage = 2131230734;

			// aapt resource value: 0x7f08001d
			public const int imgNext = 2131230749;

			// aapt resource value: 0x7f08001a
			public const int imgPrev = 2131230746;

			// aapt resource value: 0x7f08002e
			public const int imgPreview = 2131230766;

			// aapt resource value: 0x7f08000d
			public const int infoLayout = 2131230733;

			// aapt resource value: 0x7f080036
			public const int layoutColHeader = 2131230774;

			// aapt resource value: 0x7f080034
			public const int layoutRow = 2131230772;

			// aapt resource value: 0x7f080012
			public const int lblAssociationInformation = 2131230738;

			// aapt resource value: 0x7f08000f
			public const int lblAssociationPhoto = 2131230735;

			// aapt resource value: 0x7f080016
			public const int lblMugshotPhoto = 2131230742;

			// aapt resource value: 0x7f080019
			public const int llDataControl = 2131230745;

			// aapt resource value: 0x7f080020
			public const int login_form = 2131230752;

			// aapt resource value: 0x7f08001e
			public const int login_status = 2131230750;

			// aapt resource value: 0x7f08001f
			public const int login_status_message = 2131230751;

			// aapt resource value: 0x7f080038
			public const int pbProgress = 2131230776;

			// aapt resource value: 0x7f08001b
			public const int pbProgressBar = 2131230747;

			// aapt resource value: 0x7f080024
			public const int picLayout = 2131230756;

			// aapt resource value: 0x7f080025
			public const int picLayoutSub = 2131230757;

			// aapt resource value: 0x7f08002d
			public const int spinFinger = 2131230765;

			// aapt resource value: 0x7f080029
			public const int spinRetention = 2131230761;

			// aapt resource value: 0x7f08002a
			public const int spinReviewStatus = 2131230762;

			// aapt resource value: 0x7f080018
			public const int svScrollView = 2131230744;

			// aapt resource value: 0x7f080014
			public const int txtAssociationNameDescription = 2131230740;

			// aapt resource value: 0x7f080013
			public const int txtAssociationNameGiven = 2131230739;

			// aapt resource value: 0x7f08002b
			public const int txtComment = 2131230763;

			// aapt resource value: 0x7f080015
			public const int txtDatePrinted = 2131230741;

			// aapt resource value: 0x7f080002
			public const int txtDescription = 2131230722;

			// aapt resource value: 0x7f08000b
			public const int txtDeviceInfoAppVersion = 2131230731;

			// aapt resource value: 0x7f08000c
			public const int txtDeviceInfoURL = 2131230732;

			// aapt resource value: 0x7f080027
			public const int txtFinger = 2131230759;

			// aapt resource value: 0x7f080030
			public const int txtFinger1 = 2131230768;

			// aapt resource value: 0x7f080032
			public const int txtFinger2 = 2131230770;

			// aapt resource value: 0x7f08001c
			public const int txtHitCount = 2131230748;

			// aapt resource value: 0x7f080000
			public const int txtInstructions = 2131230720;

			// aapt resource value: 0x7f080001
			public const int txtMoniker = 2131230721;

			// aapt resource value: 0x7f080011
			public const int txtName = 2131230737;

			// aapt resource value: 0x7f080022
			public const int txtPassword = 2131230754;

			// aapt resource value: 0x7f080006
			public const int txtPhoneMachineName = 2131230726;

			// aapt resource value: 0x7f080008
			public const int txtPhoneSIM = 2131230728;

			// aapt resource value: 0x7f080007
			public const int txtPhoneSerialNumber = 2131230727;

			// aapt resource value: 0x7f08000a
			public const int txtScannerSDK = 2131230730;

			// aapt resource value: 0x7f080009
			public const int txtScannerSerialNumber = 2131230729;

			// aapt resource value: 0x7f080039
			public const int txtStatusMessage = 2131230777;

			// aapt resource value: 0x7f08002f
			public const int txtTextBlob = 2131230767;

			// aapt resource value: 0x7f080035
			public const int txtTrainingApp = 2131230773;

			// aapt resource value: 0x7f080021
			public const int txtUsername = 2131230753;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public class Layout
		{
			// aapt resource value: 0x7f030000
			public const int activity_association = 2130903040;

			// aapt resource value: 0x7f030001
			public const int activity_device_info = 2130903041;

			// aapt resource value: 0x7f030002
			public const int activity_display_image = 2130903042;

			// aapt resource value: 0x7f030003
			public const int activity_display_record = 2130903043;

			// aapt resource value: 0x7f030004
			public const int activity_login = 2130903044;

			// aapt resource value: 0x7f030005
			public const int activity_retention = 2130903045;

			// aapt resource value: 0x7f030006
			public const int activity_review = 2130903046;

			// aapt resource value: 0x7f030007
			public const int activity_scanner_capture_ib = 2130903047;

			// aapt resource value: 0x7f030008
			public const int activity_text_blob = 2130903048;

			// aapt resource value: 0x7f030009
			public const int activity_view_prints = 2130903049;

			// aapt resource value: 0x7f03000a
			public const int dropdown_item = 2130903050;

			// aapt resource value: 0x7f03000b
			public const int list_item_mobileid = 2130903051;

			// aapt resource value: 0x7f03000c
			public const int Main = 2130903052;

			// aapt resource value: 0x7f03000d
			public const int zxingscanneractivitylayout = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int zxingscannerfragmentlayout = 2130903054;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public class Menu
		{
			// aapt resource value: 0x7f070000
			public const int menu_display_record = 2131165184;

			// aapt resource value: 0x7f070001
			public const int menu_login = 2131165185;

			// aapt resource value: 0x7f070002
			public const int menu_main = 2131165186;

			// aapt resource value: 0x7f070003
			public const int menu_maincontext = 2131165187;
			
			// aapt resource value: 0x7f070004
			public const int menu_scanner_capture_ib = 2131165188;
			
			// aapt resource value: 0x7f070005
			public const int menu_text_blob = 2131165189;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Menu()
			{
			}
		}

		public class String
		{
			// aapt resource value: 0x7f050026
			public const int TAG_TEXTBLOB = 2131034150;

			// aapt resource value: 0x7f050025
			public const int TAG_TITLE = 2131034149;

			// aapt resource value: 0x7f050000
			public const int app_name = 2131034112;

			// aapt resource value: 0x7f05003e
			public const int association_capturephoto = 2131034174;

			// aapt resource value: 0x7f05003d
			public const int association_description = 2131034173;

			// aapt resource value: 0x7f05003b
			public const int association_instructions = 2131034171;

			// aapt resource value: 0x7f05003c
			public const int association_moniker = 2131034172;

			// aapt resource value: 0x7f050002
			public const int cancel = 2131034114;

			// aapt resource value: 0x7f050040
			public const int capturephotoapprove_imageview = 2131034176;

			// aapt resource value: 0x7f05003f
			public const int capturephotopreview_imagedesc = 2131034175;

			// aapt resource value: 0x7f05002e
			public const int deviceinfo_appversion = 2131034158;

			// aapt resource value: 0x7f050029
			public const int deviceinfo_phonemachinename = 2131034153;

			// aapt resource value: 0x7f05002a
			public const int deviceinfo_phoneserialnumber = 2131034154;

			// aapt resource value: 0x7f05002b
			public const int deviceinfo_phonesim = 2131034155;

			// aapt resource value: 0x7f05002d
			public const int deviceinfo_scannersdk = 2131034157;

			// aapt resource value: 0x7f05002c
			public const int deviceinfo_scannerserialnumber = 2131034156;

			// aapt resource value: 0x7f05002f
			public const int deviceinfo_url = 2131034159;

			// aapt resource value: 0x7f05005b
			public const int displayimage_imagedesc = 2131034203;

			// aapt resource value: 0x7f050059
			public const int displayprints_print1 = 2131034201;

			// aapt resource value: 0x7f05005a
			public const int displayprints_print2 = 2131034202;

			// aapt resource value: 0x7f050058
			public const int displayprints_printlabel = 2131034200;

			// aapt resource value: 0x7f050056
			public const int displayrecord_associationdescription = 2131034198;

			// aapt resource value: 0x7f050054
			public const int displayrecord_associationinformation = 2131034196;

			// aapt resource value: 0x7f050055
			public const int displayrecord_associationnamegiven = 2131034197;

			// aapt resource value: 0x7f050053
			public const int displayrecord_associationphoto = 2131034195;

			// aapt resource value: 0x7f05004f
			public const int displayrecord_dateprinted = 2131034191;

			// aapt resource value: 0x7f05004d
			public const int displayrecord_hitcount = 2131034189;

			// aapt resource value: 0x7f050057
			public const int displayrecord_hitphoto = 2131034199;

			// aapt resource value: 0x7f05004e
			public const int displayrecord_name = 2131034190;

			// aapt resource value: 0x7f05004b
			public const int displayrecord_next = 2131034187;

			// aapt resource value: 0x7f05004c
			public const int displayrecord_prev = 2131034188;

			// aapt resource value: 0x7f050051
			public const int displayrecord_recordinfo = 2131034193;

			// aapt resource value: 0x7f050050
			public const int displayrecord_refresh = 2131034192;

			// aapt resource value: 0x7f050052
			public const int displayrecord_viewprints = 2131034194;

			// aapt resource value: 0x7f05000b
			public const int finger_leftindex = 2131034123;

			// aapt resource value: 0x7f05000e
			public const int finger_leftlittle = 2131034126;

			// aapt resource value: 0x7f05000c
			public const int finger_leftmiddle = 2131034124;

			// aapt resource value: 0x7f05000d
			public const int finger_leftring = 2131034125;

			// aapt resource value: 0x7f05000a
			public const int finger_leftthumb = 2131034122;

			// aapt resource value: 0x7f050006
			public const int finger_rightindex = 2131034118;

			// aapt resource value: 0x7f050009
			public const int finger_rightlittle = 2131034121;

			// aapt resource value: 0x7f050007
			public const int finger_rightmiddle = 2131034119;

			// aapt resource value: 0x7f050008
			public const int finger_rightring = 2131034120;

			// aapt resource value: 0x7f050005
			public const int finger_rightthumb = 2131034117;

			// aapt resource value: 0x7f050028
			public const int listitem_detail = 2131034152;

			// aapt resource value: 0x7f050027
			public const int listitem_title = 2131034151;

			// aapt resource value: 0x7f050036
			public const int login_capture = 2131034166;

			// aapt resource value: 0x7f05003a
			public const int login_enrollfinger = 2131034170;

			// aapt resource value: 0x7f050039
			public const int login_instr = 2131034169;

			// aapt resource value: 0x7f050038
			public const int login_itemdesc = 2131034168;

			// aapt resource value: 0x7f050034
			public const int login_password = 2131034164;

			// aapt resource value: 0x7f050037
			public const int login_progress = 2131034167;

			// aapt resource value: 0x7f050035
			public const int login_signin = 2131034165;

			// aapt resource value: 0x7f050033
			public const int login_username = 2131034163;

			// aapt resource value: 0x7f050020
			public const int main_captureassociation = 2131034144;

			// aapt resource value: 0x7f050011
			public const int main_captureone = 2131034129;

			// aapt resource value: 0x7f05001d
			public const int main_changepassword = 2131034141;

			// aapt resource value: 0x7f05001c
			public const int main_checkurl = 2131034140;

			// aapt resource value: 0x7f050014
			public const int main_coldate = 2131034132;

			// aapt resource value: 0x7f050013
			public const int main_colname = 2131034131;

			// aapt resource value: 0x7f050012
			public const int main_colstatus = 2131034130;

			// aapt resource value: 0x7f05001e
			public const int main_deviceinfo = 2131034142;

			// aapt resource value: 0x7f050024
			public const int main_errmsgs = 2131034148;

			// aapt resource value: 0x7f050023
			public const int main_fingers = 2131034147;

			// aapt resource value: 0x7f050019
			public const int main_reason = 2131034137;

			// aapt resource value: 0x7f050021
			public const int main_responsebeep = 2131034145;

			// aapt resource value: 0x7f050022
			public const int main_responsevibrate = 2131034146;

			// aapt resource value: 0x7f050015
			public const int main_resubmit = 2131034133;

			// aapt resource value: 0x7f050016
			public const int main_review = 2131034134;

			// aapt resource value: 0x7f050018
			public const int main_rfp = 2131034136;

			// aapt resource value: 0x7f05001f
			public const int main_testscanner = 2131034143;

			// aapt resource value: 0x7f05001a
			public const int main_timinginfo = 2131034138;

			// aapt resource value: 0x7f05000f
			public const int main_trainingapp = 2131034127;

			// aapt resource value: 0x7f050017
			public const int main_transactionretention = 2131034135;

			// aapt resource value: 0x7f050010
			public const int main_transactions = 2131034128;

			// aapt resource value: 0x7f05001b
			public const int main_viewprints = 2131034139;

			// aapt resource value: 0x7f050004
			public const int no = 2131034116;

			// aapt resource value: 0x7f050001
			public const int ok = 2131034113;

			// aapt resource value: 0x7f050030
			public const int retention_instructions = 2131034160;

			// aapt resource value: 0x7f050032
			public const int review_comment = 2131034162;

			// aapt resource value: 0x7f050031
			public const int review_instructions = 2131034161;

			// aapt resource value: 0x7f050041
			public const int scannercaptureib_capture = 2131034177;

			// aapt resource value: 0x7f050047
			public const int scannercaptureib_choose_hand = 2131034183;

			// aapt resource value: 0x7f050045
			public const int scannercaptureib_fpcaptureautonext = 2131034181;

			// aapt resource value: 0x7f050043
			public const int scannercaptureib_fpcapturebeep = 2131034179;

			// aapt resource value: 0x7f050044
			public const int scannercaptureib_fpcapturevibrate = 2131034180;

			// aapt resource value: 0x7f050049
			public const int scannercaptureib_lefthand = 2131034185;

			// aapt resource value: 0x7f05004a
			public const int scannercaptureib_preview_image = 2131034186;

			// aapt resource value: 0x7f050042
			public const int scannercaptureib_previewimage = 2131034178;

			// aapt resource value: 0x7f050046
			public const int scannercaptureib_recapture = 2131034182;

			// aapt resource value: 0x7f050048
			public const int scannercaptureib_righthand = 2131034184;

			// aapt resource value: 0x7f05005d
			public const int textblob_font_larger = 2131034205;

			// aapt resource value: 0x7f05005c
			public const int textblob_font_smaller = 2131034204;

			// aapt resource value: 0x7f050003
			public const int yes = 2131034115;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}

		public class Style
		{
			// aapt resource value: 0x7f060000
			public const int AppTheme = 2131099648;

			// aapt resource value: 0x7f060001
			public const int DividerHorizontal = 2131099649;

			// aapt resource value: 0x7f060002
			public const int DividerVertical = 2131099650;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}
		
	}
}
#pragma warning restore 1591
