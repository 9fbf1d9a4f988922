#pragma warning disable 1591

namespace LanraRio
{
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public class Animation {
			
			// aapt resource value: 0x7F040000
			public const int blink = 2130968576;
			
			// aapt resource value: 0x7F040001
			public const int valueblink = 2130968577;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public class Attribute {
			
			// aapt resource value: 0x7F010014
			public const int accelerationFactor = 2130771988;
			
			// aapt resource value: 0x7F010011
			public const int backgroundBitmap = 2130771985;
			
			// aapt resource value: 0x7F010001
			public const int cameraBearing = 2130771969;
			
			// aapt resource value: 0x7F010002
			public const int cameraTargetLat = 2130771970;
			
			// aapt resource value: 0x7F010003
			public const int cameraTargetLng = 2130771971;
			
			// aapt resource value: 0x7F010004
			public const int cameraTilt = 2130771972;
			
			// aapt resource value: 0x7F010005
			public const int cameraZoom = 2130771973;
			
			// aapt resource value: 0x7F010012
			public const int indicatorBitmap = 2130771986;
			
			// aapt resource value: 0x7F010000
			public const int mapType = 2130771968;
			
			// aapt resource value: 0x7F01000F
			public const int maxValue = 2130771983;
			
			// aapt resource value: 0x7F010013
			public const int maxVelocity = 2130771987;
			
			// aapt resource value: 0x7F01000E
			public const int minValue = 2130771982;
			
			// aapt resource value: 0x7F010006
			public const int uiCompass = 2130771974;
			
			// aapt resource value: 0x7F010007
			public const int uiRotateGestures = 2130771975;
			
			// aapt resource value: 0x7F010008
			public const int uiScrollGestures = 2130771976;
			
			// aapt resource value: 0x7F010009
			public const int uiTiltGestures = 2130771977;
			
			// aapt resource value: 0x7F01000A
			public const int uiZoomControls = 2130771978;
			
			// aapt resource value: 0x7F01000B
			public const int uiZoomGestures = 2130771979;
			
			// aapt resource value: 0x7F01000C
			public const int useViewLifecycle = 2130771980;
			
			// aapt resource value: 0x7F010010
			public const int valueScale = 2130771984;
			
			// aapt resource value: 0x7F01000D
			public const int zOrderOnTop = 2130771981;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7F050009
			public const int common_action_bar_splitter = 2131034121;
			
			// aapt resource value: 0x7F050000
			public const int common_signin_btn_dark_text_default = 2131034112;
			
			// aapt resource value: 0x7F050002
			public const int common_signin_btn_dark_text_disabled = 2131034114;
			
			// aapt resource value: 0x7F050003
			public const int common_signin_btn_dark_text_focused = 2131034115;
			
			// aapt resource value: 0x7F050001
			public const int common_signin_btn_dark_text_pressed = 2131034113;
			
			// aapt resource value: 0x7F050008
			public const int common_signin_btn_default_background = 2131034120;
			
			// aapt resource value: 0x7F050004
			public const int common_signin_btn_light_text_default = 2131034116;
			
			// aapt resource value: 0x7F050006
			public const int common_signin_btn_light_text_disabled = 2131034118;
			
			// aapt resource value: 0x7F050007
			public const int common_signin_btn_light_text_focused = 2131034119;
			
			// aapt resource value: 0x7F050005
			public const int common_signin_btn_light_text_pressed = 2131034117;
			
			// aapt resource value: 0x7F05000D
			public const int common_signin_btn_text_dark = 2131034125;
			
			// aapt resource value: 0x7F05000E
			public const int common_signin_btn_text_light = 2131034126;
			
			// aapt resource value: 0x7F05000C
			public const int orange = 2131034124;
			
			// aapt resource value: 0x7F05000B
			public const int red = 2131034123;
			
			// aapt resource value: 0x7F05000A
			public const int white = 2131034122;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7F020000
			public const int afr = 2130837504;
			
			// aapt resource value: 0x7F020001
			public const int afr_us = 2130837505;
			
			// aapt resource value: 0x7F020002
			public const int app_icon = 2130837506;
			
			// aapt resource value: 0x7F020003
			public const int bankLayout = 2130837507;
			
			// aapt resource value: 0x7F020004
			public const int lanberex_blue = 2130837508;
			
			// aapt resource value: 0x7F020005
			public const int lanberex_red = 2130837509;
			
			// aapt resource value: 0x7F020006
			public const int check_off = 2130837510;
			
			// aapt resource value: 0x7F020007
			public const int check_on = 2130837511;
			
			// aapt resource value: 0x7F020008
			public const int close = 2130837512;
			
			// aapt resource value: 0x7F020009
			public const int common_signin_btn_icon_dark = 2130837513;
			
			// aapt resource value: 0x7F02000A
			public const int common_signin_btn_icon_disabled_dark = 2130837514;
			
			// aapt resource value: 0x7F02000B
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837515;
			
			// aapt resource value: 0x7F02000C
			public const int common_signin_btn_icon_disabled_focus_light = 2130837516;
			
			// aapt resource value: 0x7F02000D
			public const int common_signin_btn_icon_disabled_light = 2130837517;
			
			// aapt resource value: 0x7F02000E
			public const int common_signin_btn_icon_focus_dark = 2130837518;
			
			// aapt resource value: 0x7F02000F
			public const int common_signin_btn_icon_focus_light = 2130837519;
			
			// aapt resource value: 0x7F020010
			public const int common_signin_btn_icon_light = 2130837520;
			
			// aapt resource value: 0x7F020011
			public const int common_signin_btn_icon_normal_dark = 2130837521;
			
			// aapt resource value: 0x7F020012
			public const int common_signin_btn_icon_normal_light = 2130837522;
			
			// aapt resource value: 0x7F020013
			public const int common_signin_btn_icon_pressed_dark = 2130837523;
			
			// aapt resource value: 0x7F020014
			public const int common_signin_btn_icon_pressed_light = 2130837524;
			
			// aapt resource value: 0x7F020015
			public const int common_signin_btn_text_dark = 2130837525;
			
			// aapt resource value: 0x7F020016
			public const int common_signin_btn_text_disabled_dark = 2130837526;
			
			// aapt resource value: 0x7F020017
			public const int common_signin_btn_text_disabled_focus_dark = 2130837527;
			
			// aapt resource value: 0x7F020018
			public const int common_signin_btn_text_disabled_focus_light = 2130837528;
			
			// aapt resource value: 0x7F020019
			public const int common_signin_btn_text_disabled_light = 2130837529;
			
			// aapt resource value: 0x7F02001A
			public const int common_signin_btn_text_focus_dark = 2130837530;
			
			// aapt resource value: 0x7F02001B
			public const int common_signin_btn_text_focus_light = 2130837531;
			
			// aapt resource value: 0x7F02001C
			public const int common_signin_btn_text_light = 2130837532;
			
			// aapt resource value: 0x7F02001D
			public const int common_signin_btn_text_normal_dark = 2130837533;
			
			// aapt resource value: 0x7F02001E
			public const int common_signin_btn_text_normal_light = 2130837534;
			
			// aapt resource value: 0x7F02001F
			public const int common_signin_btn_text_pressed_dark = 2130837535;
			
			// aapt resource value: 0x7F020020
			public const int common_signin_btn_text_pressed_light = 2130837536;
			
			// aapt resource value: 0x7F020021
			public const int hand = 2130837537;
			
			// aapt resource value: 0x7F020022
			public const int ic_tab_actions = 2130837538;
			
			// aapt resource value: 0x7F020023
			public const int ic_tab_actions_dark = 2130837539;
			
			// aapt resource value: 0x7F020024
			public const int ic_tab_actions_light = 2130837540;
			
			// aapt resource value: 0x7F020025
			public const int ic_tab_chat = 2130837541;
			
			// aapt resource value: 0x7F020026
			public const int ic_tab_chat_dark = 2130837542;
			
			// aapt resource value: 0x7F020027
			public const int ic_tab_chat_light = 2130837543;
			
			// aapt resource value: 0x7F020028
			public const int ic_tab_gauges = 2130837544;
			
			// aapt resource value: 0x7F020029
			public const int ic_tab_gauges_dark = 2130837545;
			
			// aapt resource value: 0x7F02002A
			public const int ic_tab_gauges_light = 2130837546;
			
			// aapt resource value: 0x7F02002B
			public const int ic_tab_logs = 2130837547;
			
			// aapt resource value: 0x7F02002C
			public const int ic_tab_logs_dark = 2130837548;
			
			// aapt resource value: 0x7F02002D
			public const int ic_tab_logs_light = 2130837549;
			
			// aapt resource value: 0x7F02002E
			public const int ic_tab_map = 2130837550;
			
			// aapt resource value: 0x7F02002F
			public const int ic_tab_map_dark = 2130837551;
			
			// aapt resource value: 0x7F020030
			public const int ic_tab_map_light = 2130837552;
			
			// aapt resource value: 0x7F020031
			public const int ic_tab_products = 2130837553;
			
			// aapt resource value: 0x7F020032
			public const int ic_tab_products_dark = 2130837554;
			
			// aapt resource value: 0x7F020033
			public const int ic_tab_products_light = 2130837555;
			
			// aapt resource value: 0x7F020034
			public const int Icon = 2130837556;
			
			// aapt resource value: 0x7F020035
			public const int log_but_off_norm = 2130837557;
			
			// aapt resource value: 0x7F020036
			public const int log_but_off_press = 2130837558;
			
			// aapt resource value: 0x7F020037
			public const int log_but_on_press = 2130837559;
			
			// aapt resource value: 0x7F020038
			public const int pressure = 2130837560;
			
			// aapt resource value: 0x7F020039
			public const int pressure_us = 2130837561;
			
			// aapt resource value: 0x7F02003A
			public const int rpm = 2130837562;
			
			// aapt resource value: 0x7F02003B
			public const int temp_engine = 2130837563;
			
			// aapt resource value: 0x7F02003C
			public const int temp_engine_us = 2130837564;
			
			// aapt resource value: 0x7F02003D
			public const int temp_exhaust = 2130837565;
			
			// aapt resource value: 0x7F02003E
			public const int temp_exhaust_us = 2130837566;
			
			// aapt resource value: 0x7F02003F
			public const int temp_intake = 2130837567;
			
			// aapt resource value: 0x7F020040
			public const int temp_intake_us = 2130837568;
			
			// aapt resource value: 0x7F020041
			public const int temp_progress = 2130837569;
			
			// aapt resource value: 0x7F020042
			public const int throttle = 2130837570;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7F060023
			public const int account = 2131099683;
			
			// aapt resource value: 0x7F06005E
			public const int actionsLayout = 2131099742;
			
			// aapt resource value: 0x7F06005F
			public const int actionsListView = 2131099743;
			
			// aapt resource value: 0x7F060076
			public const int alarmCancelButton = 2131099766;
			
			// aapt resource value: 0x7F060074
			public const int alarmMaxValue = 2131099764;
			
			// aapt resource value: 0x7F060072
			public const int alarmMinValue = 2131099762;
			
			// aapt resource value: 0x7F060070
			public const int alarmName = 2131099760;
			
			// aapt resource value: 0x7F060075
			public const int alarmSaveButton = 2131099765;
			
			// aapt resource value: 0x7F060071
			public const int alarmValue = 2131099761;
			
			// aapt resource value: 0x7F060073
			public const int alarmValueSeekBar = 2131099763;
			
			// aapt resource value: 0x7F06003D
			public const int bankLabel0 = 2131099709;
			
			// aapt resource value: 0x7F060040
			public const int bankLabel1 = 2131099712;
			
			// aapt resource value: 0x7F060043
			public const int bankLabel2 = 2131099715;
			
			// aapt resource value: 0x7F060046
			public const int bankLabel3 = 2131099718;
			
			// aapt resource value: 0x7F06004A
			public const int bankLabel4 = 2131099722;
			
			// aapt resource value: 0x7F06004D
			public const int bankLabel5 = 2131099725;
			
			// aapt resource value: 0x7F060050
			public const int bankLabel6 = 2131099728;
			
			// aapt resource value: 0x7F060053
			public const int bankLabel7 = 2131099731;
			
			// aapt resource value: 0x7F06003C
			public const int bankLayout0 = 2131099708;
			
			// aapt resource value: 0x7F06003F
			public const int bankLayout1 = 2131099711;
			
			// aapt resource value: 0x7F060042
			public const int bankLayout2 = 2131099714;
			
			// aapt resource value: 0x7F060045
			public const int bankLayout3 = 2131099717;
			
			// aapt resource value: 0x7F060049
			public const int bankLayout4 = 2131099721;
			
			// aapt resource value: 0x7F06004C
			public const int bankLayout5 = 2131099724;
			
			// aapt resource value: 0x7F06004F
			public const int bankLayout6 = 2131099727;
			
			// aapt resource value: 0x7F060052
			public const int bankLayout7 = 2131099730;
			
			// aapt resource value: 0x7F06003E
			public const int bankValue0 = 2131099710;
			
			// aapt resource value: 0x7F060041
			public const int bankValue1 = 2131099713;
			
			// aapt resource value: 0x7F060044
			public const int bankValue2 = 2131099716;
			
			// aapt resource value: 0x7F060047
			public const int bankValue3 = 2131099719;
			
			// aapt resource value: 0x7F06004B
			public const int bankValue4 = 2131099723;
			
			// aapt resource value: 0x7F06004E
			public const int bankValue5 = 2131099726;
			
			// aapt resource value: 0x7F060051
			public const int bankValue6 = 2131099729;
			
			// aapt resource value: 0x7F060054
			public const int bankValue7 = 2131099732;
			
			// aapt resource value: 0x7F06003A
			public const int chartView = 2131099706;
			
			// aapt resource value: 0x7F060059
			public const int chatLayout = 2131099737;
			
			// aapt resource value: 0x7F06005C
			public const int chat_message_edittext = 2131099740;
			
			// aapt resource value: 0x7F06005A
			public const int chat_messages_listview = 2131099738;
			
			// aapt resource value: 0x7F06005B
			public const int chat_recipients_spinner = 2131099739;
			
			// aapt resource value: 0x7F06005D
			public const int chat_send_button = 2131099741;
			
			// aapt resource value: 0x7F060026
			public const int close = 2131099686;
			
			// aapt resource value: 0x7F060025
			public const int closeText = 2131099685;
			
			// aapt resource value: 0x7F060029
			public const int ecuPowerAndLogging = 2131099689;
			
			// aapt resource value: 0x7F060060
			public const int ecuPowerAndVinAndEngineNumber = 2131099744;
			
			// aapt resource value: 0x7F060061
			public const int ecuPowerText = 2131099745;
			
			// aapt resource value: 0x7F060066
			public const int engineCheck = 2131099750;
			
			// aapt resource value: 0x7F060063
			public const int engineNumberText = 2131099747;
			
			// aapt resource value: 0x7F060034
			public const int gaugeAfr = 2131099700;
			
			// aapt resource value: 0x7F060031
			public const int gaugePressure = 2131099697;
			
			// aapt resource value: 0x7F060032
			public const int gaugeRpm = 2131099698;
			
			// aapt resource value: 0x7F060035
			public const int gaugeThrottle = 2131099701;
			
			// aapt resource value: 0x7F06002F
			public const int gauges = 2131099695;
			
			// aapt resource value: 0x7F060033
			public const int gaugesAfrAndThrottle = 2131099699;
			
			// aapt resource value: 0x7F06002A
			public const int gaugesLayout = 2131099690;
			
			// aapt resource value: 0x7F060030
			public const int gaugesPressureAndRpm = 2131099696;
			
			// aapt resource value: 0x7F060078
			public const int heatLambda02 = 2131099768;
			
			// aapt resource value: 0x7F060079
			public const int heatLambda30 = 2131099769;
			
			// aapt resource value: 0x7F060004
			public const int hybrid = 2131099652;
			
			// aapt resource value: 0x7F06000D
			public const int jetNozzleTiltCancelButton = 2131099661;
			
			// aapt resource value: 0x7F060009
			public const int jetNozzleTiltDownRadio = 2131099657;
			
			// aapt resource value: 0x7F060005
			public const int jetNozzleTiltLinearLayout = 2131099653;
			
			// aapt resource value: 0x7F060007
			public const int jetNozzleTiltOffRadio = 2131099655;
			
			// aapt resource value: 0x7F060006
			public const int jetNozzleTiltRadioGroup = 2131099654;
			
			// aapt resource value: 0x7F06000C
			public const int jetNozzleTiltSetButton = 2131099660;
			
			// aapt resource value: 0x7F06000B
			public const int jetNozzleTiltSpeed = 2131099659;
			
			// aapt resource value: 0x7F06000E
			public const int jetNozzleTiltStatus = 2131099662;
			
			// aapt resource value: 0x7F06000A
			public const int jetNozzleTiltUpAboveSpeedRadio = 2131099658;
			
			// aapt resource value: 0x7F060008
			public const int jetNozzleTiltUpRadio = 2131099656;
			
			// aapt resource value: 0x7F060014
			public const int lambdaCalibrationCancelButton = 2131099668;
			
			// aapt resource value: 0x7F06000F
			public const int lambdaCalibrationNameA = 2131099663;
			
			// aapt resource value: 0x7F060011
			public const int lambdaCalibrationNameB = 2131099665;
			
			// aapt resource value: 0x7F060013
			public const int lambdaCalibrationSaveButton = 2131099667;
			
			// aapt resource value: 0x7F060015
			public const int lambdaCalibrationStatus = 2131099669;
			
			// aapt resource value: 0x7F060010
			public const int lambdaCalibrationValueA = 2131099664;
			
			// aapt resource value: 0x7F060012
			public const int lambdaCalibrationValueB = 2131099666;
			
			// aapt resource value: 0x7F060077
			public const int logCAN = 2131099767;
			
			// aapt resource value: 0x7F06007A
			public const int logCAN250 = 2131099770;
			
			// aapt resource value: 0x7F06007B
			public const int logCAN500 = 2131099771;
			
			// aapt resource value: 0x7F060020
			public const int logDate = 2131099680;
			
			// aapt resource value: 0x7F060021
			public const int logEngineNumber = 2131099681;
			
			// aapt resource value: 0x7F060065
			public const int logStartStop = 2131099749;
			
			// aapt resource value: 0x7F060064
			public const int logStartStopRec = 2131099748;
			
			// aapt resource value: 0x7F060022
			public const int logTimeLength = 2131099682;
			
			// aapt resource value: 0x7F06001F
			public const int log_note_cancel_button = 2131099679;
			
			// aapt resource value: 0x7F06001D
			public const int log_note_edittext = 2131099677;
			
			// aapt resource value: 0x7F06001E
			public const int log_note_save_button = 2131099678;
			
			// aapt resource value: 0x7F060019
			public const int loginButton = 2131099673;
			
			// aapt resource value: 0x7F06001A
			public const int loginCancelButton = 2131099674;
			
			// aapt resource value: 0x7F060016
			public const int loginEmail = 2131099670;
			
			// aapt resource value: 0x7F06001C
			public const int loginGoRegister = 2131099676;
			
			// aapt resource value: 0x7F060017
			public const int loginPassword = 2131099671;
			
			// aapt resource value: 0x7F060018
			public const int loginSavePasswordCheckbox = 2131099672;
			
			// aapt resource value: 0x7F06001B
			public const int loginStatus = 2131099675;
			
			// aapt resource value: 0x7F060055
			public const int logsLayout = 2131099733;
			
			// aapt resource value: 0x7F060056
			public const int logsListView = 2131099734;
			
			// aapt resource value: 0x7F060027
			public const int logsRefresh = 2131099687;
			
			// aapt resource value: 0x7F060057
			public const int mapLayout = 2131099735;
			
			// aapt resource value: 0x7F060058
			public const int mapWithOverlay = 2131099736;
			
			// aapt resource value: 0x7F060000
			public const int none = 2131099648;
			
			// aapt resource value: 0x7F060001
			public const int normal = 2131099649;
			
			// aapt resource value: 0x7F060037
			public const int oneValue = 2131099703;
			
			// aapt resource value: 0x7F060039
			public const int oneValueBankLabel = 2131099705;
			
			// aapt resource value: 0x7F060038
			public const int oneValueBankValue = 2131099704;
			
			// aapt resource value: 0x7F06006B
			public const int registerAcceptTermsCheckbox = 2131099755;
			
			// aapt resource value: 0x7F06006C
			public const int registerButton = 2131099756;
			
			// aapt resource value: 0x7F06006D
			public const int registerCancelButton = 2131099757;
			
			// aapt resource value: 0x7F060067
			public const int registerEmail = 2131099751;
			
			// aapt resource value: 0x7F06006F
			public const int registerGoLogin = 2131099759;
			
			// aapt resource value: 0x7F060068
			public const int registerPassword = 2131099752;
			
			// aapt resource value: 0x7F060069
			public const int registerRepeatedPassword = 2131099753;
			
			// aapt resource value: 0x7F06006A
			public const int registerSavePasswordCheckbox = 2131099754;
			
			// aapt resource value: 0x7F06006E
			public const int registerStatus = 2131099758;
			
			// aapt resource value: 0x7F060002
			public const int satellite = 2131099650;
			
			// aapt resource value: 0x7F060028
			public const int tabHost = 2131099688;
			
			// aapt resource value: 0x7F06002C
			public const int tempEngine = 2131099692;
			
			// aapt resource value: 0x7F06002D
			public const int tempExhaust = 2131099693;
			
			// aapt resource value: 0x7F06002E
			public const int tempIntake = 2131099694;
			
			// aapt resource value: 0x7F06002B
			public const int termometers = 2131099691;
			
			// aapt resource value: 0x7F060003
			public const int terrain = 2131099651;
			
			// aapt resource value: 0x7F06003B
			public const int values1 = 2131099707;
			
			// aapt resource value: 0x7F060048
			public const int values2 = 2131099720;
			
			// aapt resource value: 0x7F060036
			public const int valuesLayout = 2131099702;
			
			// aapt resource value: 0x7F060062
			public const int vinText = 2131099746;
			
			// aapt resource value: 0x7F060024
			public const int yourAccount = 2131099684;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7F030000
			public const int JetNozzleTilt = 2130903040;
			
			// aapt resource value: 0x7F030001
			public const int LambdaCalibration = 2130903041;
			
			// aapt resource value: 0x7F030002
			public const int Login = 2130903042;
			
			// aapt resource value: 0x7F030003
			public const int logNotes = 2130903043;
			
			// aapt resource value: 0x7F030004
			public const int logs_list_item = 2130903044;
			
			// aapt resource value: 0x7F030005
			public const int Main = 2130903045;
			
			// aapt resource value: 0x7F030006
			public const int Register = 2130903046;
			
			// aapt resource value: 0x7F030007
			public const int ValueAlarm = 2130903047;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Menu {
			
			// aapt resource value: 0x7F090000
			public const int menu_options = 2131296256;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7F070028
			public const int LogNotesChartLabel = 2131165224;
			
			// aapt resource value: 0x7F070015
			public const int app_name = 2131165205;
			
			// aapt resource value: 0x7F07000F
			public const int auth_client_availability_notification_title = 2131165199;
			
			// aapt resource value: 0x7F070010
			public const int auth_client_play_services_err_notification_msg = 2131165200;
			
			// aapt resource value: 0x7F070011
			public const int auth_client_requested_by_msg = 2131165201;
			
			// aapt resource value: 0x7F070018
			public const int check1 = 2131165208;
			
			// aapt resource value: 0x7F070006
			public const int common_google_play_services_enable_button = 2131165190;
			
			// aapt resource value: 0x7F070005
			public const int common_google_play_services_enable_text = 2131165189;
			
			// aapt resource value: 0x7F070004
			public const int common_google_play_services_enable_title = 2131165188;
			
			// aapt resource value: 0x7F070003
			public const int common_google_play_services_install_button = 2131165187;
			
			// aapt resource value: 0x7F070001
			public const int common_google_play_services_install_text_phone = 2131165185;
			
			// aapt resource value: 0x7F070002
			public const int common_google_play_services_install_text_tablet = 2131165186;
			
			// aapt resource value: 0x7F070000
			public const int common_google_play_services_install_title = 2131165184;
			
			// aapt resource value: 0x7F070009
			public const int common_google_play_services_unknown_issue = 2131165193;
			
			// aapt resource value: 0x7F07000B
			public const int common_google_play_services_unsupported_text = 2131165195;
			
			// aapt resource value: 0x7F07000A
			public const int common_google_play_services_unsupported_title = 2131165194;
			
			// aapt resource value: 0x7F07000C
			public const int common_google_play_services_update_button = 2131165196;
			
			// aapt resource value: 0x7F070008
			public const int common_google_play_services_update_text = 2131165192;
			
			// aapt resource value: 0x7F070007
			public const int common_google_play_services_update_title = 2131165191;
			
			// aapt resource value: 0x7F07000D
			public const int common_signin_button_text = 2131165197;
			
			// aapt resource value: 0x7F07000E
			public const int common_signin_button_text_long = 2131165198;
			
			// aapt resource value: 0x7F070016
			public const int date1 = 2131165206;
			
			// aapt resource value: 0x7F070017
			public const int date2 = 2131165207;
			
			// aapt resource value: 0x7F070023
			public const int heatLambda02 = 2131165219;
			
			// aapt resource value: 0x7F070024
			public const int heatLambda30 = 2131165220;
			
			// aapt resource value: 0x7F070012
			public const int location_client_ulr_inactive_age_under_13 = 2131165202;
			
			// aapt resource value: 0x7F070013
			public const int location_client_ulr_inactive_age_unknown = 2131165203;
			
			// aapt resource value: 0x7F070014
			public const int location_client_ulr_inactive_unknown_restriction = 2131165204;
			
			// aapt resource value: 0x7F07001B
			public const int logButtonStart = 2131165211;
			
			// aapt resource value: 0x7F07001A
			public const int logButtonStop = 2131165210;
			
			// aapt resource value: 0x7F070022
			public const int logCAN = 2131165218;
			
			// aapt resource value: 0x7F070025
			public const int logCAN250 = 2131165221;
			
			// aapt resource value: 0x7F070026
			public const int logCAN500 = 2131165222;
			
			// aapt resource value: 0x7F070020
			public const int logDel = 2131165216;
			
			// aapt resource value: 0x7F07001E
			public const int logGet = 2131165214;
			
			// aapt resource value: 0x7F07001F
			public const int logUpload = 2131165215;
			
			// aapt resource value: 0x7F07001C
			public const int logsRefresh = 2131165212;
			
			// aapt resource value: 0x7F070019
			public const int products = 2131165209;
			
			// aapt resource value: 0x7F070029
			public const int recipients_spinner_prompt = 2131165225;
			
			// aapt resource value: 0x7F070021
			public const int savePasswordCheckbox = 2131165217;
			
			// aapt resource value: 0x7F07001D
			public const int signInToYourAccount = 2131165213;
			
			// aapt resource value: 0x7F070027
			public const int tapToConnect = 2131165223;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7F080003
			public const int engineOneValue = 2131230723;
			
			// aapt resource value: 0x7F080004
			public const int engineOneValueLabel = 2131230724;
			
			// aapt resource value: 0x7F080001
			public const int engineValueLabel = 2131230721;
			
			// aapt resource value: 0x7F080002
			public const int engineValueLayout = 2131230722;
			
			// aapt resource value: 0x7F080000
			public const int statusValue = 2131230720;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Styleable {
			
			public static int[] MapAttrs = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979,
					2130771980,
					2130771981};
			
			// aapt resource value: 1
			public const int MapAttrs_cameraBearing = 1;
			
			// aapt resource value: 2
			public const int MapAttrs_cameraTargetLat = 2;
			
			// aapt resource value: 3
			public const int MapAttrs_cameraTargetLng = 3;
			
			// aapt resource value: 4
			public const int MapAttrs_cameraTilt = 4;
			
			// aapt resource value: 5
			public const int MapAttrs_cameraZoom = 5;
			
			// aapt resource value: 0
			public const int MapAttrs_mapType = 0;
			
			// aapt resource value: 6
			public const int MapAttrs_uiCompass = 6;
			
			// aapt resource value: 7
			public const int MapAttrs_uiRotateGestures = 7;
			
			// aapt resource value: 8
			public const int MapAttrs_uiScrollGestures = 8;
			
			// aapt resource value: 9
			public const int MapAttrs_uiTiltGestures = 9;
			
			// aapt resource value: 10
			public const int MapAttrs_uiZoomControls = 10;
			
			// aapt resource value: 11
			public const int MapAttrs_uiZoomGestures = 11;
			
			// aapt resource value: 12
			public const int MapAttrs_useViewLifecycle = 12;
			
			// aapt resource value: 13
			public const int MapAttrs_zOrderOnTop = 13;
			
			public static int[] TermometerView = new int[] {
					2130771982,
					2130771983,
					2130771984,
					2130771985,
					2130771986,
					2130771987,
					2130771988};
			
			// aapt resource value: 6
			public const int TermometerView_accelerationFactor = 6;
			
			// aapt resource value: 3
			public const int TermometerView_backgroundBitmap = 3;
			
			// aapt resource value: 4
			public const int TermometerView_indicatorBitmap = 4;
			
			// aapt resource value: 1
			public const int TermometerView_maxValue = 1;
			
			// aapt resource value: 5
			public const int TermometerView_maxVelocity = 5;
			
			// aapt resource value: 0
			public const int TermometerView_minValue = 0;
			
			// aapt resource value: 2
			public const int TermometerView_valueScale = 2;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
