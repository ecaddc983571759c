namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public partial class Resource
	{
		public partial class Color
		{
			public const int colorAccent = 0x7f010000;
			public const int colorPrimary = 0x7f010001;
			public const int colorPrimaryDark = 0x7f010002;
			public const int status_damaged = 0x7f010003;
			public const int status_label_error = 0x7f010004;
			public const int status_misdirected = 0x7f010005;
			public const int status_missing = 0x7f010006;
			public const int status_no_label = 0x7f010007;
			public const int status_not_scanned = 0x7f010008;
			public const int status_received = 0x7f010009;
		}

		public partial class Drawable
		{
			public const int cancel_icon = 0x7f020000;
			public const int ic_camera = 0x7f020001;
			public const int ic_check = 0x7f020002;
			public const int ic_flash_active = 0x7f020003;
			public const int ic_flash_off = 0x7f020004;
			public const int ic_hostdevice = 0x7f020005;
			public const int ic_remove = 0x7f020006;
			public const int ic_settings = 0x7f020007;
			public const int ic_summary = 0x7f020008;
			public const int icon = 0x7f020009;
			public const int status_damaged = 0x7f02000a;
			public const int status_label_error = 0x7f02000b;
			public const int status_misdirected = 0x7f02000c;
			public const int status_missing = 0x7f02000d;
			public const int status_no_label = 0x7f02000e;
			public const int status_not_scanned = 0x7f02000f;
			public const int status_received = 0x7f020010;
		}

		public partial class Id
		{
			public const int btn_circle = 0x7f030000;
			public const int btn_pair = 0x7f030001;
			public const int btn_save = 0x7f030002;
			public const int btnFlash = 0x7f030003;
			public const int btnHelp = 0x7f030004;
			public const int btnLogin = 0x7f030005;
			public const int btnNext = 0x7f030006;
			public const int btnNoLabel = 0x7f030007;
			public const int btnSearch = 0x7f030008;
			public const int btnSettings = 0x7f030009;
			public const int confirm = 0x7f03000a;
			public const int damaged = 0x7f03000b;
			public const int delivered = 0x7f03000c;
			public const int directClose = 0x7f03000d;
			public const int et_mac_address = 0x7f03000e;
			public const int etDuns = 0x7f03000f;
			public const int etOtherRef = 0x7f030010;
			public const int etPackingSlip = 0x7f030011;
			public const int etPart = 0x7f030012;
			public const int etPassword = 0x7f030013;
			public const int etShipment = 0x7f030014;
			public const int etUserName = 0x7f030015;
			public const int etWayBill = 0x7f030016;
			public const int fragment_container = 0x7f030017;
			public const int hostdevice_list = 0x7f030018;
			public const int image = 0x7f030019;
			public const int imageContainer = 0x7f03001a;
			public const int images = 0x7f03001b;
			public const int img_cross = 0x7f03001c;
			public const int imgCameraIcon = 0x7f03001d;
			public const int imgstatus = 0x7f03001e;
			public const int infoContainer = 0x7f03001f;
			public const int ivStatus = 0x7f030020;
			public const int late = 0x7f030021;
			public const int layout_cobsoles = 0x7f030022;
			public const int lblDone = 0x7f030023;
			public const int llFooter = 0x7f030024;
			public const int llLastItem = 0x7f030025;
			public const int lstPieces = 0x7f030026;
			public const int lvTransactions = 0x7f030027;
			public const int lvWayBills = 0x7f030028;
			public const int missing = 0x7f030029;
			public const int notLabeled = 0x7f03002a;
			public const int photosContainer = 0x7f03002b;
			public const int picture1 = 0x7f03002c;
			public const int picture2 = 0x7f03002d;
			public const int picture3 = 0x7f03002e;
			public const int picture4 = 0x7f03002f;
			public const int pieceContainer = 0x7f030030;
			public const int pieceId = 0x7f030031;
			public const int piecesScanned = 0x7f030032;
			public const int removePicture1 = 0x7f030033;
			public const int removePicture2 = 0x7f030034;
			public const int removePicture3 = 0x7f030035;
			public const int removePicture4 = 0x7f030036;
			public const int removePiece = 0x7f030037;
			public const int save = 0x7f030038;
			public const int settings_text = 0x7f030039;
			public const int shipDate = 0x7f03003a;
			public const int shipNumber = 0x7f03003b;
			public const int spStatuses = 0x7f03003c;
			public const int status = 0x7f03003d;
			public const int tvHelp = 0x7f03003e;
			public const int tvLastScannedItem = 0x7f03003f;
			public const int tvPieces = 0x7f030040;
			public const int txt_description = 0x7f030041;
			public const int txt_itemnumber = 0x7f030042;
			public const int txt_name = 0x7f030043;
			public const int txt_pcs = 0x7f030044;
			public const int txt_qty = 0x7f030045;
			public const int txt_topText = 0x7f030046;
			public const int viewPager = 0x7f030047;
		}

		public partial class Layout
		{
			public const int ConfirmationActivity = 0x7f040000;
			public const int PieceDetailsActivity = 0x7f040001;
			public const int PieceItem = 0x7f040002;
			public const int Pieces = 0x7f040003;
			public const int StatusItem = 0x7f040004;
			public const int StatusSpinnerItem = 0x7f040005;
			public const int activity_edit_host_address = 0x7f040006;
			public const int activity_empty = 0x7f040007;
			public const int activity_help = 0x7f040008;
			public const int activity_home = 0x7f040009;
			public const int activity_login = 0x7f04000a;
			public const int activity_pair = 0x7f04000b;
			public const int activity_reconciliation = 0x7f04000c;
			public const int activity_shipmentsummary = 0x7f04000d;
			public const int activity_splash = 0x7f04000e;
			public const int bluetoothdevice_list = 0x7f04000f;
			public const int connform_list = 0x7f040010;
			public const int item_misdirect_list = 0x7f040011;
			public const int picker_layout = 0x7f040012;
		}

		public partial class Menu
		{
			public const int ConfirmationMenu = 0x7f050000;
			public const int ImagesOptionMenu = 0x7f050001;
			public const int appbar = 0x7f050002;
			public const int home = 0x7f050003;
			public const int pair = 0x7f050004;
			public const int save = 0x7f050005;
		}

		public partial class Raw
		{
			public const int error = 0x7f060000;
			public const int good = 0x7f060001;
		}

		public partial class String
		{
			public const int app_name = 0x7f070000;
			public const int bluetooth = 0x7f070001;
			public const int confirm = 0x7f070002;
			public const int damaged = 0x7f070003;
			public const int done = 0x7f070004;
			public const int duns = 0x7f070005;
			public const int help = 0x7f070006;
			public const int help_text = 0x7f070007;
			public const int host_address = 0x7f070008;
			public const int host_address_hint = 0x7f070009;
			public const int invalid_shipment = 0x7f07000a;
			public const int label_error = 0x7f07000b;
			public const int last_item = 0x7f07000c;
			public const int login = 0x7f07000d;
			public const int menu_setting = 0x7f07000e;
			public const int misdirected = 0x7f07000f;
			public const int missing = 0x7f070010;
			public const int next = 0x7f070011;
			public const int no = 0x7f070012;
			public const int no_bluetooth_support = 0x7f070013;
			public const int no_label = 0x7f070014;
			public const int no_paired_devices = 0x7f070015;
			public const int NotInShipmentFormatter = 0x7f070016;
			public const int other_ref = 0x7f070017;
			public const int packing_slip = 0x7f070018;
			public const int pair = 0x7f070019;
			public const int pairing = 0x7f07001a;
			public const int pairing_message = 0x7f07001b;
			public const int part = 0x7f07001c;
			public const int password = 0x7f07001d;
			public const int photos = 0x7f07001e;
			public const int piece = 0x7f07001f;
			public const int pieces = 0x7f070020;
			public const int received = 0x7f070021;
			public const int remove_image = 0x7f070022;
			public const int remove_piece = 0x7f070023;
			public const int save = 0x7f070024;
			public const int scanned = 0x7f070025;
			public const int search = 0x7f070026;
			public const int service_error = 0x7f070027;
			public const int service_url = 0x7f070028;
			public const int settings_text = 0x7f070029;
			public const int ship_date = 0x7f07002a;
			public const int shipment = 0x7f07002b;
			public const int shipment_number = 0x7f07002c;
			public const int take_photo = 0x7f07002d;
			public const int title_summary = 0x7f07002e;
			public const int unlabeled = 0x7f07002f;
			public const int user_name = 0x7f070030;
			public const int waybill_hint = 0x7f070031;
			public const int yes = 0x7f070032;
		}

		public partial class Style
		{
			public const int Dicom_Theme = 0x7f080000;
			public const int Dicom_Theme_Settings = 0x7f080001;
			public const int Dicom_Theme_Splash = 0x7f080002;
		}

		public partial class Xml
		{
			public const int file_paths = 0x7f090000;
			public const int preferences = 0x7f090001;
		}
	}
}
