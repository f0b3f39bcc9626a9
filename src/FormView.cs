/*
 * Full-screen viewer for comic images. Open turns a file or archive into a myImageList, starts an
 * optional read-ahead thread and hands the current position to LoadImage. LoadImage fetches the
 * page, joins or splits pages, rotates and flips the result, scales it for the view mode and zoom,
 * applies an effect, and places the bitmap in pictureView. Mouse buttons, the wheel, keys, timers
 * and the context menu all call Scroll first; only when Scroll reports that nothing moved do they
 * pick a new position and call LoadImage again. GetConfig fills the enum settings, and the Set*
 * methods keep the menu check marks in step with them. The shared mouseLock flag stops handlers
 * from running inside each other, and the action field tells LoadImage how to place the next image
 * before it is reset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ComicBrowser
{
	/// <summary>
	/// コミック画像を全画面表示するフォームです。
	/// </summary>
	public class FormView : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureView;
        /// <summary>
        /// Set to true at the end of the first Activated run; together with isFirstEntry it keeps
        /// the startup work (single-instance check, command line, first Open) from running on later
        /// activations.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// True until the first Activated event passes the single-instance check.
        /// </summary>
        private bool isFirstEntry;
        /// <summary>
        /// Text that FormView_Paint turns into the shape of labelInfo. LoadImage rebuilds it from
        /// the file name, "[position/count]", a zoom percentage and mode markers.
        /// </summary>
        private string stringInformation;
        /// <summary>
        /// Folder of the last opened file. Open uses it as the dialog's InitialDirectory so the
        /// next browse starts there; an empty string means no folder is set yet.
        /// </summary>
        private string previousFolder;
        /// <summary>
        /// Pages of the open file or archive. It is null before the first Open and between Open
        /// discarding the old list and creating the new one.
        /// </summary>
        private myImageList imagelist;
        private mySusieIF susieIF;
        /// <summary>
        /// Only incremented, by FormView_Paint.
        /// </summary>
        private int dbgcount;
        /// <summary>
        /// Horizontal step used by the page-turn paths (left click, arrow keys, space, auto page).
        /// SetScroll sets it, and LoadImage sets it again after every load: Width, Width/2 or
        /// scrollUnit, depending on the scroll mode.
        /// </summary>
        private int scrollX;
        /// <summary>
        /// Vertical counterpart of scrollX: Height, Height/2 or scrollUnit.
        /// </summary>
        private int scrollY;
        /// <summary>
        /// Fraction of the source height removed when headerHide is on, split evenly between top
        /// and bottom; 0.05 crops 2.5% from each edge. GetConfig accepts values strictly between 0
        /// and 1.
        /// </summary>
        private float headerRatio;
        /// <summary>
        /// Pixel step for the Little scroll mode and for hold-to-scroll with the left button. The
        /// wheel uses twice this value. GetConfig keeps it only if positive, otherwise 10.
        /// </summary>
        public int scrollUnit;
        /// <summary>
        /// Height in pixels of the bitmap LoadImage last produced, after view mode, zoom and header
        /// cropping. Scroll, LoadEffect and the crop for saving or wallpaper read it.
        /// </summary>
        private int h;
        /// <summary>
        /// Width in pixels of the last produced bitmap, the counterpart of h.
        /// </summary>
        private int w;
        /// <summary>
        /// Multiplier applied after the view-mode size is worked out. Wheel and keys keep it
        /// between 0.5 and 5.0, the menu up to 3.0. SetView, SetTwoPage, Open and the C key put it
        /// back to 1.
        /// </summary>
        private float zoomValue;
        /// <summary>
        /// Passed to myImageList when a file is opened. GetConfig accepts 6 to 20 and uses 10
        /// otherwise.
        /// </summary>
        public int cacheCount;
        /// <summary>
        /// When true, LoadImage resets zoom and rotation on each page move (moveprev or movenext).
        /// </summary>
        public bool initializeZoomRotate;
        /// <summary>
        /// When true, LoadImage clears the effect on each page move.
        /// </summary>
        public bool initializeEffect;
        /// <summary>
        /// Seconds the right button must stay down before the context menu appears; converted to
        /// milliseconds for timerRight. GetConfig accepts 0.05 to 1.0 and uses 0.2 otherwise.
        /// </summary>
        public float contextMenuWait;
        public string susiePluginFolder;
        public string linkName;
        /// <summary>
        /// Pages jumped by the middle button, N and B. GetConfig accepts 1 to 50 and uses 10
        /// otherwise.
        /// </summary>
        public int pageJumpUnit;
        /// <summary>
        /// X of the right-button press in sender coordinates, used as the menu position by
        /// timerRight_Tick.
        /// </summary>
        private int mouseDownX;
        /// <summary>
        /// Y of the right-button press, paired with mouseDownX.
        /// </summary>
        private int mouseDownY;
        /// <summary>
        /// True from a right press until MouseUp or until timerRight shows the menu. Repeat presses
        /// while set do not restart the timer.
        /// </summary>
        private bool mouseDownRight;
        /// <summary>
        /// True from a non-right press until MouseUp; guards against restarting timerLeft.
        /// </summary>
        private bool mouseDownLeft;
        private DateTime mouseDownTime;
        /// <summary>
        /// Counts wheel notches in a row that could not scroll: positive for down, negative for up.
        /// Reversing direction restarts the count at ±1, and reaching ±5 turns the page.
        /// </summary>
        private int mouseWheelCount;
        /// <summary>
        /// Re-entrance flag. Navigation handlers skip their work while it is set, and each one sets
        /// it before doing its work and clears it afterwards.
        /// </summary>
        private bool mouseLock;
        /// <summary>
        /// Set when the left-button hold timer actually scrolled, so the following MouseUp does not
        /// also scroll a step or turn the page.
        /// </summary>
        private bool mouseLeftMove;
        /// <summary>
        /// True while automatic page turning runs. Any mouse press or key press clears it, and
        /// timerAutoPage then switches itself off.
        /// </summary>
        private bool autoPage;
        /// <summary>
        /// Set when the context menu was opened by the hold timer or the M key, so the right-button
        /// MouseUp that follows does not also go back a page.
        /// </summary>
        private bool menuEnabled;
        /// <summary>
        /// Control that received the right press; it owns the popup menu shown by timerRight_Tick.
        /// </summary>
        private Control controlRef;
        /// <summary>
        /// Whether LoadImage actually joined two pages for the current view. Forward and back steps
        /// use 2 when true and 1 otherwise; in auto mode it stays false when either page is
        /// landscape.
        /// </summary>
        private bool twoPageView;
        /// <summary>
        /// myBookmark entries, oldest first and newest at the end. Menus and saving only look at
        /// the newest ten.
        /// </summary>
        private ArrayList bookmarks;
        /// <summary>
        /// Open-dialog filter built by GetFilterString during startup.
        /// </summary>
        private string filter;
        /// <summary>
        /// Semicolon-separated image patterns set by GetFilterString and passed to every new
        /// myImageList.
        /// </summary>
        public string imageformats;
        /// <summary>
        /// File open before the last open request. If the new file fails, Open reopens this one. An
        /// empty string together with beforePosition -1 means there is nothing to fall back to.
        /// </summary>
        private string beforeOpenFileName;
        /// <summary>
        /// Page index paired with beforeOpenFileName; -1 means unset.
        /// </summary>
        private int beforePosition;
        private enumView view;
        private enumScroll scroll;
        private enumQuality quality;
        private enumBackColor backColor;
        private enumHeaderHide headerHide;
        private enumRotate rotate;
        private enumReverse reverse;
        /// <summary>
        /// Reading direction: Left puts the next page on the left and makes forward scrolling go
        /// leftwards.
        /// </summary>
        private enumNextPage nextPage;
        /// <summary>
        /// Page layout mode: single, two pages, auto, the same page twice side by side, or one page
        /// cut in half and stacked.
        /// </summary>
        private enumTwoPage twoPage;
        /// <summary>
        /// Whether pages come from the read-ahead thread (GetImage polling) or are decoded on
        /// demand (CreateImage).
        /// </summary>
        public enumCacheOn cacheOn;
        /// <summary>
        /// Tells LoadImage why it was called (page move, zoom in, zoom out, or normal) so it can
        /// keep or reset the view position. LoadImage sets it back to normal at the end.
        /// </summary>
        private enumAction action;
        private enumEffect effect;
        public enumHavePriority havePriority;
        /// <summary>
        /// Scratch copy of cacheOn handed to FormOption through this form. menuOption_Click
        /// compares it with cacheOn after the dialog closes.
        /// </summary>
        public enumCacheOn paramCacheOn;
        private System.Windows.Forms.ContextMenu contextPopup;
        private System.Windows.Forms.MenuItem menuGoPrevious;
        private System.Windows.Forms.MenuItem menuQuit;
        private System.Windows.Forms.MenuItem menuZoom;
        private System.Windows.Forms.MenuItem menuSetting;
        private System.Windows.Forms.MenuItem menuWallPaper;
        private System.Windows.Forms.MenuItem menuVersion;
        private System.Windows.Forms.MenuItem menuCancel;
        private System.Windows.Forms.MenuItem menuZoomUp;
        private System.Windows.Forms.MenuItem menuZoomDown;
        private System.Windows.Forms.MenuItem menuZoomOriginal;
        private System.Windows.Forms.MenuItem menuRotateNone;
        private System.Windows.Forms.MenuItem menuRotateLeft90;
        private System.Windows.Forms.MenuItem menuRotateRight90;
        private System.Windows.Forms.MenuItem menuRotateLeft180;
        private System.Windows.Forms.MenuItem menuReverse;
        private System.Windows.Forms.MenuItem menuView;
        private System.Windows.Forms.MenuItem menuScroll;
        private System.Windows.Forms.MenuItem menu2page;
        private System.Windows.Forms.MenuItem menuQuality;
        private System.Windows.Forms.MenuItem menuBackColor;
        private System.Windows.Forms.MenuItem menuSave;
        private System.Windows.Forms.MenuItem menuViewFitToHeightLargeOnly;
        private System.Windows.Forms.MenuItem menuViewFitToHeight;
        private System.Windows.Forms.MenuItem menuViewFitToWidth;
        private System.Windows.Forms.MenuItem menuViewOriginal;
        private System.Windows.Forms.MenuItem menuScrollByHalf;
        private System.Windows.Forms.MenuItem menuScrollByLittle;
        private System.Windows.Forms.MenuItem menuQualityHighSmooth;
        private System.Windows.Forms.MenuItem menuQualityHighSharp;
        private System.Windows.Forms.MenuItem menuBackColorBlack;
        private System.Windows.Forms.MenuItem menuBackColorWhite;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Timer timerLeft;
        private System.Windows.Forms.Timer timerRight;
        private System.Windows.Forms.MenuItem menuScrollByPage;
        private System.Windows.Forms.MenuItem menuQualityLow;
        private System.Windows.Forms.MenuItem menuHeaderHide;
        private System.Windows.Forms.MenuItem menuQualityNormal;
        private System.Windows.Forms.MenuItem menuSeparatorA;
        private System.Windows.Forms.MenuItem menuItemSeparatorD;
        private System.Windows.Forms.MenuItem menuSeparatorB;
        private System.Windows.Forms.MenuItem menuSeparatorC;
        private System.Windows.Forms.MenuItem menuRotate;
        private System.Windows.Forms.MenuItem menuSeparatorD;
        private System.Windows.Forms.MenuItem menuOpen;
        private System.Windows.Forms.MenuItem menuBookmark;
        private System.Windows.Forms.MenuItem menuSeparatorE;
        private System.Windows.Forms.MenuItem menuSeparatorF;
        private System.Windows.Forms.MenuItem menuAutoPage;
        private System.Windows.Forms.Timer timerAutoPage;
        private System.Windows.Forms.MenuItem menuEffect;
        private System.Windows.Forms.MenuItem menuEffectNegaPosi;
        private System.Windows.Forms.MenuItem menuEffectGray;
        private System.Windows.Forms.MenuItem menuEffectNone;
        private System.Windows.Forms.MenuItem menuEffectLightup;
        private System.Windows.Forms.MenuItem menuEffectLightdown;
        private System.Windows.Forms.MenuItem menuEffectCloud1;
        private System.Windows.Forms.MenuItem menuEffectSharp1;
        private System.Windows.Forms.MenuItem menuEffectUnnoise1;
        private System.Windows.Forms.MenuItem menuEffectSharp2;
        private System.Windows.Forms.MenuItem menuEffectTwovalue;
        private System.Windows.Forms.MenuItem menuEffectUnnoise2;
        private System.Windows.Forms.MenuItem menuEffectCloud2;
        private System.Windows.Forms.MenuItem menuSaveImage;
        private System.Windows.Forms.MenuItem menuSaveImageOriginal;
        private System.Windows.Forms.MenuItem menuSaveImageView;
        private System.Windows.Forms.MenuItem menuSaveImageViewParts;
        private System.Windows.Forms.MenuItem menuEffectPastel;
        private System.Windows.Forms.MenuItem menuEffectDislight;
        private System.Windows.Forms.MenuItem menu2page2;
        private System.Windows.Forms.MenuItem menu2pageNone;
        private System.Windows.Forms.MenuItem menu2pageSame;
        private System.Windows.Forms.MenuItem menu2pageCutJoin;
        private System.Windows.Forms.MenuItem menu2pageAuto;
        private System.Windows.Forms.MenuItem menuNextPageLeft;
        private System.Windows.Forms.MenuItem menuNextPageRight;
        private System.Windows.Forms.MenuItem menuGo;
        private System.Windows.Forms.MenuItem menuGoPrevious1;
        private System.Windows.Forms.MenuItem menuGoNext1;
        private System.Windows.Forms.MenuItem menuGoPageN;
        private System.Windows.Forms.MenuItem menuOption;
        private System.Windows.Forms.OpenFileDialog fileDialog;
        private System.Windows.Forms.MenuItem menuEffectSepia;
        private System.Windows.Forms.MenuItem menuViewFitToScreen;
        private EventHandler bookmarkOpenClick;
        private EventHandler bookmarkDeleteClick;
        private EventHandler bookmarkNewClick;
        private EventHandler bookmarkDeleteAllClick;
        private System.Windows.Forms.MenuItem menuBookmarkNew;
        private System.Windows.Forms.MenuItem menuBookmarkAllDelete;
        private System.Windows.Forms.MenuItem menuSeparatorG;
        private System.Windows.Forms.MenuItem menuBookmark1;
        private System.Windows.Forms.MenuItem menuBookmark2;
        private System.Windows.Forms.MenuItem menuBookmark3;
        private System.Windows.Forms.MenuItem menuBookmark4;
        private System.Windows.Forms.MenuItem menuBookmark1Open;
        private System.Windows.Forms.MenuItem menuBookmark1Delete;
        private System.Windows.Forms.MenuItem menuBookmark3Open;
        private System.Windows.Forms.MenuItem menuBookmark4Open;
        private System.Windows.Forms.MenuItem menuBookmark4Delete;
        public System.Windows.Forms.MenuItem menuBookmark5;
        private System.Windows.Forms.MenuItem menuBookmark5Open;
        private System.Windows.Forms.MenuItem menuBookmark5Delete;
        private System.Windows.Forms.MenuItem menuBookmark2Open;
        private System.Windows.Forms.MenuItem menuBookmark2Delete;
        private System.Windows.Forms.MenuItem menuBookmark3Delete;
        private System.Windows.Forms.MenuItem menuBookmark6;
        private System.Windows.Forms.MenuItem menuBookmark6Open;
        private System.Windows.Forms.MenuItem menuBookmark6Delete;
        private System.Windows.Forms.MenuItem menuBookmark7;
        private System.Windows.Forms.MenuItem menuBookmark7Open;
        private System.Windows.Forms.MenuItem menuBookmark7Delete;
        private System.Windows.Forms.MenuItem menuBookmark8;
        private System.Windows.Forms.MenuItem menuBookmark8Open;
        private System.Windows.Forms.MenuItem menuBookmark8Delete;
        private System.Windows.Forms.MenuItem menuBookmark9;
        private System.Windows.Forms.MenuItem menuBookmark9Open;
        private System.Windows.Forms.MenuItem menuBookmark9Delete;
        private System.Windows.Forms.MenuItem menuBookmark10;
        private System.Windows.Forms.MenuItem menuBookmark10Open;
        private System.Windows.Forms.MenuItem menuBookmark10Delete;
        private System.Windows.Forms.MenuItem menuEffectCutcolor;
        /// <summary>
        /// Read-ahead thread running imagelist.threadMethod. Open and menuOption_Click create a new
        /// one, and Terminate joins it when it is running.
        /// </summary>
        private Thread readThread;

        /// <summary>
        /// Seconds between automatic page turns. It is static and is read again after FormAutoPage
        /// closes. GetConfig accepts values strictly between 0.5 and 30 and uses 3 otherwise.
        /// </summary>
        public static float autoPageInterval = 2f;
        /// <summary>
        /// Target page index read by menuGoPageN_Click after FormGoPageN returns OK.
        /// </summary>
        public static int goPageN = -1;

        /// <summary>
        /// Byte-packed copy of the 14-byte BMP file header (2+4+2+2+4). LoadEffect lays it over the
        /// start of a saved BMP to read bfOffBits, the offset of the pixel data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BITMAPFILEHEADER
        {
            public ushort bfType;
            public uint bfSize;
            public ushort bfReserved1;
            public ushort bfReserved2;
            public uint bfOffBits;
        }

        /// <summary>
        /// Byte-packed copy of the 40-byte BMP info header that follows the file header. LoadEffect
        /// reads biWidth and biHeight from it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BITMAPINFOHEADER
        {
            public const int BI_RGB = 0;
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        /// <summary>
        /// Sets defaults, builds the designer controls, sizes the borderless form to the primary
        /// screen, then reads settings and loads Susie plugins. InitializeComponent must run before
        /// GetConfig, because the Set* methods called from GetConfig write menu check marks.
        /// GetConfig must run before SusieLoadLibrary, because it decides susiePluginFolder.
        /// Opening a file is left to the first Activated event.
        /// </summary>
        public FormView()
         {
             isInitialized = false;
             isFirstEntry = true;
             stringInformation = String.Empty;
             previousFolder = "";

             imagelist = null;
             susieIF = null;
             dbgcount = 0;
             scrollX = 0;
             scrollY = 0;
             // Placeholder; GetConfig overwrites it with the configured ratio or 0.05.
             headerRatio = 0.05f;

             // デフォルト値の初期化
             scrollUnit = 10;
             zoomValue = 1.0f;
             cacheCount = 10;
             initializeZoomRotate = false;
             initializeEffect = false;
             contextMenuWait = 0.2f;
             susiePluginFolder = "";
             linkName = "ComicBrowser";
             pageJumpUnit = 10;
             mouseDownRight = false;
             mouseDownLeft = false;
             mouseWheelCount = 0;
             mouseLock = false;
             mouseLeftMove = false;
             autoPage = false;
             menuEnabled = false;
             controlRef = null;
             twoPageView = false;
             // Must exist before GetConfig, which appends the saved bookmarks to it.
             bookmarks = new ArrayList();
             filter = string.Empty;
             beforeOpenFileName = "";
             beforePosition = -1;

             action = enumAction.normal;
            effect = enumEffect.none;
            havePriority = enumHavePriority.Inner;
            fileDialog = new System.Windows.Forms.OpenFileDialog();
            bookmarkOpenClick = null;
            bookmarkDeleteClick = null;
            bookmarkNewClick = null;
            bookmarkDeleteAllClick = null;
            readThread = null;


            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            // 初期値の設定
            AutoScale = false; // 全画面の大きさをフォントに合わせて拡大しない
            // Together with Top and Left set to 0 below, this places the form at screen origin.
            // Scroll compares the form's Top, Left, Bottom and Right directly with pictureView's
            // client coordinates, and that only works while the form sits at (0,0).
            StartPosition = FormStartPosition.Manual; // 左上(0,0)に表示する
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Top = 0;
            Left = 0;
            // The form covers the whole primary screen; its Width and Height serve as the viewport
            // size in every layout calculation.
            Height = Screen.PrimaryScreen.Bounds.Height;
            Width = Screen.PrimaryScreen.Bounds.Width;

            // pictureView fills the form until the first LoadImage resizes and moves it to fit the
            // image.
            pictureView.Left = 0;
            pictureView.Top = 0;
            pictureView.Height = Height;
            pictureView.Width = Width;

            // イベントハンドラの初期化
            bookmarkOpenClick = new EventHandler(this.bookmarkOpen_Click);
            // These delegates are created here; the menu items get their Click handlers directly
            // in InitializeComponent.
            bookmarkDeleteClick = new EventHandler(this.bookmarkDelete_Click);
            bookmarkNewClick = new EventHandler(this.bookmarkNew_Click);
            bookmarkDeleteAllClick = new EventHandler(this.bookmarkDeleteAll_Click);

            // 設定ファイルの取得
            GetConfig();

            // SusieIFクラスの初期化処理
            susieIF = new mySusieIF();
            // Loads the Susie plugins from the folder GetConfig chose. GetFilterString later asks
            // these plugins for their extensions.
            susieIF.SusieLoadLibrary(susiePluginFolder);
        }
        /// <summary>
        ///  使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // On explicit disposal, frees the designer components and unloads the Susie plugin
            // libraries. Unloading comes before base.Dispose.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (susieIF != null)
                {
                    susieIF.SusieFreeLibrary();
                    susieIF = null;
                }
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormView));
			this.pictureView = new System.Windows.Forms.PictureBox();
			this.contextPopup = new System.Windows.Forms.ContextMenu();
			this.menuGo = new System.Windows.Forms.MenuItem();
			this.menuGoPrevious = new System.Windows.Forms.MenuItem();
			this.menuGoNext1 = new System.Windows.Forms.MenuItem();
			this.menuGoPrevious1 = new System.Windows.Forms.MenuItem();
			this.menuGoPageN = new System.Windows.Forms.MenuItem();
			this.menuQuit = new System.Windows.Forms.MenuItem();
			this.menuSeparatorA = new System.Windows.Forms.MenuItem();
			this.menuZoom = new System.Windows.Forms.MenuItem();
			this.menuZoomUp = new System.Windows.Forms.MenuItem();
			this.menuZoomDown = new System.Windows.Forms.MenuItem();
			this.menuZoomOriginal = new System.Windows.Forms.MenuItem();
			this.menuRotate = new System.Windows.Forms.MenuItem();
			this.menuRotateNone = new System.Windows.Forms.MenuItem();
			this.menuRotateLeft90 = new System.Windows.Forms.MenuItem();
			this.menuRotateRight90 = new System.Windows.Forms.MenuItem();
			this.menuRotateLeft180 = new System.Windows.Forms.MenuItem();
			this.menuItemSeparatorD = new System.Windows.Forms.MenuItem();
			this.menuReverse = new System.Windows.Forms.MenuItem();
			this.menuEffect = new System.Windows.Forms.MenuItem();
			this.menuEffectNone = new System.Windows.Forms.MenuItem();
			this.menuEffectLightup = new System.Windows.Forms.MenuItem();
			this.menuEffectLightdown = new System.Windows.Forms.MenuItem();
			this.menuEffectSharp1 = new System.Windows.Forms.MenuItem();
			this.menuEffectSharp2 = new System.Windows.Forms.MenuItem();
			this.menuEffectCloud1 = new System.Windows.Forms.MenuItem();
			this.menuEffectCloud2 = new System.Windows.Forms.MenuItem();
			this.menuEffectUnnoise1 = new System.Windows.Forms.MenuItem();
			this.menuEffectUnnoise2 = new System.Windows.Forms.MenuItem();
			this.menuEffectGray = new System.Windows.Forms.MenuItem();
			this.menuEffectTwovalue = new System.Windows.Forms.MenuItem();
			this.menuEffectNegaPosi = new System.Windows.Forms.MenuItem();
			this.menuEffectDislight = new System.Windows.Forms.MenuItem();
			this.menuEffectPastel = new System.Windows.Forms.MenuItem();
			this.menuEffectSepia = new System.Windows.Forms.MenuItem();
			this.menuAutoPage = new System.Windows.Forms.MenuItem();
			this.menuWallPaper = new System.Windows.Forms.MenuItem();
			this.menuSetting = new System.Windows.Forms.MenuItem();
			this.menu2page = new System.Windows.Forms.MenuItem();
			this.menu2pageNone = new System.Windows.Forms.MenuItem();
			this.menu2page2 = new System.Windows.Forms.MenuItem();
			this.menu2pageAuto = new System.Windows.Forms.MenuItem();
			this.menu2pageSame = new System.Windows.Forms.MenuItem();
			this.menu2pageCutJoin = new System.Windows.Forms.MenuItem();
			this.menuNextPageLeft = new System.Windows.Forms.MenuItem();
			this.menuNextPageRight = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuViewFitToHeightLargeOnly = new System.Windows.Forms.MenuItem();
			this.menuViewFitToHeight = new System.Windows.Forms.MenuItem();
			this.menuViewFitToWidth = new System.Windows.Forms.MenuItem();
			this.menuViewFitToScreen = new System.Windows.Forms.MenuItem();
			this.menuViewOriginal = new System.Windows.Forms.MenuItem();
			this.menuScroll = new System.Windows.Forms.MenuItem();
			this.menuScrollByPage = new System.Windows.Forms.MenuItem();
			this.menuScrollByHalf = new System.Windows.Forms.MenuItem();
			this.menuScrollByLittle = new System.Windows.Forms.MenuItem();
			this.menuQuality = new System.Windows.Forms.MenuItem();
			this.menuQualityLow = new System.Windows.Forms.MenuItem();
			this.menuQualityNormal = new System.Windows.Forms.MenuItem();
			this.menuQualityHighSmooth = new System.Windows.Forms.MenuItem();
			this.menuQualityHighSharp = new System.Windows.Forms.MenuItem();
			this.menuBackColor = new System.Windows.Forms.MenuItem();
			this.menuBackColorBlack = new System.Windows.Forms.MenuItem();
			this.menuBackColorWhite = new System.Windows.Forms.MenuItem();
			this.menuHeaderHide = new System.Windows.Forms.MenuItem();
			this.menuSeparatorD = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuOption = new System.Windows.Forms.MenuItem();
			this.menuSeparatorC = new System.Windows.Forms.MenuItem();
			this.menuBookmark = new System.Windows.Forms.MenuItem();
			this.menuBookmarkNew = new System.Windows.Forms.MenuItem();
			this.menuBookmarkAllDelete = new System.Windows.Forms.MenuItem();
			this.menuSeparatorG = new System.Windows.Forms.MenuItem();
			this.menuBookmark1 = new System.Windows.Forms.MenuItem();
			this.menuBookmark1Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark1Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark2 = new System.Windows.Forms.MenuItem();
			this.menuBookmark2Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark2Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark3 = new System.Windows.Forms.MenuItem();
			this.menuBookmark3Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark3Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark4 = new System.Windows.Forms.MenuItem();
			this.menuBookmark4Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark4Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark5 = new System.Windows.Forms.MenuItem();
			this.menuBookmark5Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark5Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark6 = new System.Windows.Forms.MenuItem();
			this.menuBookmark6Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark6Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark7 = new System.Windows.Forms.MenuItem();
			this.menuBookmark7Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark7Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark8 = new System.Windows.Forms.MenuItem();
			this.menuBookmark8Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark8Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark9 = new System.Windows.Forms.MenuItem();
			this.menuBookmark9Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark9Delete = new System.Windows.Forms.MenuItem();
			this.menuBookmark10 = new System.Windows.Forms.MenuItem();
			this.menuBookmark10Open = new System.Windows.Forms.MenuItem();
			this.menuBookmark10Delete = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuSaveImage = new System.Windows.Forms.MenuItem();
			this.menuSaveImageOriginal = new System.Windows.Forms.MenuItem();
			this.menuSaveImageView = new System.Windows.Forms.MenuItem();
			this.menuSaveImageViewParts = new System.Windows.Forms.MenuItem();
			this.menuSeparatorB = new System.Windows.Forms.MenuItem();
			this.menuVersion = new System.Windows.Forms.MenuItem();
			this.menuSeparatorF = new System.Windows.Forms.MenuItem();
			this.menuCancel = new System.Windows.Forms.MenuItem();
			this.menuSeparatorE = new System.Windows.Forms.MenuItem();
			this.labelInfo = new System.Windows.Forms.Label();
			this.timerLeft = new System.Windows.Forms.Timer(this.components);
			this.timerRight = new System.Windows.Forms.Timer(this.components);
			this.timerAutoPage = new System.Windows.Forms.Timer(this.components);
			this.menuEffectCutcolor = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// pictureView
			// 
			this.pictureView.Location = new System.Drawing.Point(8, 8);
			this.pictureView.Name = "pictureView";
			this.pictureView.Size = new System.Drawing.Size(432, 264);
			this.pictureView.TabIndex = 0;
			this.pictureView.TabStop = false;
			this.pictureView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormView_MouseUp);
			this.pictureView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormView_MouseDown);
			// 
			// contextPopup
			// 
			this.contextPopup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuGo,
																						 this.menuQuit,
																						 this.menuSeparatorA,
																						 this.menuZoom,
																						 this.menuRotate,
																						 this.menuEffect,
																						 this.menuWallPaper,
																						 this.menuSetting,
																						 this.menuSeparatorC,
																						 this.menuBookmark,
																						 this.menuOpen,
																						 this.menuSaveImage,
																						 this.menuSeparatorB,
																						 this.menuVersion,
																						 this.menuSeparatorF,
																						 this.menuCancel});
			this.contextPopup.Popup += new System.EventHandler(this.contextPopup_Popup);
			// 
			// menuGo
			// 
			this.menuGo.Index = 0;
			this.menuGo.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.menuGoPrevious,
																				   this.menuGoNext1,
																				   this.menuGoPrevious1,
																				   this.menuGoPageN,
																				   this.menuAutoPage});
			this.menuGo.Text = "移動";
			// 
			// menuGoPrevious
			// 
			this.menuGoPrevious.Index = 0;
			this.menuGoPrevious.Text = "戻る ";
			this.menuGoPrevious.Click += new System.EventHandler(this.menuGoPrevious_Click);
			// 
			// menuGoNext1
			// 
			this.menuGoNext1.Index = 1;
			this.menuGoNext1.Text = "１ページ進む";
			this.menuGoNext1.Click += new System.EventHandler(this.menuGoNext1_Click);
			// 
			// menuGoPrevious1
			// 
			this.menuGoPrevious1.Index = 2;
			this.menuGoPrevious1.Text = "１ページ戻る";
			this.menuGoPrevious1.Click += new System.EventHandler(this.menuGoPrevious1_Click);
			// 
			// menuGoPageN
			// 
			this.menuGoPageN.Index = 3;
			this.menuGoPageN.Text = "ページ指定";
			this.menuGoPageN.Click += new System.EventHandler(this.menuGoPageN_Click);
			// 
			// menuQuit
			// 
			this.menuQuit.Index = 1;
			this.menuQuit.Text = "終了 (ESC)";
			this.menuQuit.Click += new System.EventHandler(this.menuQuit_Click);
			// 
			// menuSeparatorA
			// 
			this.menuSeparatorA.Index = 2;
			this.menuSeparatorA.Text = "-";
			// 
			// menuZoom
			// 
			this.menuZoom.Index = 3;
			this.menuZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuZoomUp,
																					 this.menuZoomDown,
																					 this.menuZoomOriginal});
			this.menuZoom.Text = "拡大・縮小";
			// 
			// menuZoomUp
			// 
			this.menuZoomUp.Index = 0;
			this.menuZoomUp.Text = "拡大 (Z)";
			this.menuZoomUp.Click += new System.EventHandler(this.menuZoomUp_Click);
			// 
			// menuZoomDown
			// 
			this.menuZoomDown.Index = 1;
			this.menuZoomDown.Text = "縮小 (X)";
			this.menuZoomDown.Click += new System.EventHandler(this.menuZoomDown_Click);
			// 
			// menuZoomOriginal
			// 
			this.menuZoomOriginal.Index = 2;
			this.menuZoomOriginal.Text = "元に戻す (C)";
			this.menuZoomOriginal.Click += new System.EventHandler(this.menuZoomOriginal_Click);
			// 
			// menuRotate
			// 
			this.menuRotate.Index = 4;
			this.menuRotate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuRotateNone,
																					   this.menuRotateLeft90,
																					   this.menuRotateRight90,
																					   this.menuRotateLeft180,
																					   this.menuItemSeparatorD,
																					   this.menuReverse});
			this.menuRotate.Text = "回転・反転";
			// 
			// menuRotateNone
			// 
			this.menuRotateNone.Index = 0;
			this.menuRotateNone.RadioCheck = true;
			this.menuRotateNone.Text = "回転なし";
			this.menuRotateNone.Click += new System.EventHandler(this.menuRotateNone_Click);
			// 
			// menuRotateLeft90
			// 
			this.menuRotateLeft90.Index = 1;
			this.menuRotateLeft90.RadioCheck = true;
			this.menuRotateLeft90.Text = "左に90度回転";
			this.menuRotateLeft90.Click += new System.EventHandler(this.menuRotateLeft90_Click);
			// 
			// menuRotateRight90
			// 
			this.menuRotateRight90.Index = 2;
			this.menuRotateRight90.RadioCheck = true;
			this.menuRotateRight90.Text = "右に90度回転";
			this.menuRotateRight90.Click += new System.EventHandler(this.menuRotateRight90_Click);
			// 
			// menuRotateLeft180
			// 
			this.menuRotateLeft180.Index = 3;
			this.menuRotateLeft180.RadioCheck = true;
			this.menuRotateLeft180.Text = "180度回転";
			this.menuRotateLeft180.Click += new System.EventHandler(this.menuRotateLeft180_Click);
			// 
			// menuItemSeparatorD
			// 
			this.menuItemSeparatorD.Index = 4;
			this.menuItemSeparatorD.Text = "-";
			// 
			// menuReverse
			// 
			this.menuReverse.Index = 5;
			this.menuReverse.RadioCheck = true;
			this.menuReverse.Text = "反転";
			this.menuReverse.Click += new System.EventHandler(this.menuReverse_Click);
			// 
			// menuEffect
			// 
			this.menuEffect.Index = 5;
			this.menuEffect.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuEffectNone,
																					   this.menuEffectLightup,
																					   this.menuEffectLightdown,
																					   this.menuEffectSharp1,
																					   this.menuEffectSharp2,
																					   this.menuEffectCloud1,
																					   this.menuEffectCloud2,
																					   this.menuEffectUnnoise1,
																					   this.menuEffectUnnoise2,
																					   this.menuEffectGray,
																					   this.menuEffectTwovalue,
																					   this.menuEffectNegaPosi,
																					   this.menuEffectDislight,
																					   this.menuEffectPastel,
																					   this.menuEffectSepia,
																					   this.menuEffectCutcolor});
			this.menuEffect.Text = "エフェクト";
			// 
			// menuEffectNone
			// 
			this.menuEffectNone.Index = 0;
			this.menuEffectNone.RadioCheck = true;
			this.menuEffectNone.Text = "エフェクトなし";
			this.menuEffectNone.Click += new System.EventHandler(this.menuEffectNone_Click);
			// 
			// menuEffectLightup
			// 
			this.menuEffectLightup.Index = 1;
			this.menuEffectLightup.RadioCheck = true;
			this.menuEffectLightup.Text = "明るくする";
			this.menuEffectLightup.Click += new System.EventHandler(this.menuEffectLightup_Click);
			// 
			// menuEffectLightdown
			// 
			this.menuEffectLightdown.Index = 2;
			this.menuEffectLightdown.RadioCheck = true;
			this.menuEffectLightdown.Text = "暗くする";
			this.menuEffectLightdown.Click += new System.EventHandler(this.menuEffectLightdown_Click);
			// 
			// menuEffectSharp1
			// 
			this.menuEffectSharp1.Index = 3;
			this.menuEffectSharp1.Text = "鮮明化（弱）";
			this.menuEffectSharp1.Click += new System.EventHandler(this.menuEffectSharp1_Click);
			// 
			// menuEffectSharp2
			// 
			this.menuEffectSharp2.Index = 4;
			this.menuEffectSharp2.Text = "鮮明化";
			this.menuEffectSharp2.Click += new System.EventHandler(this.menuEffectSharp2_Click);
			// 
			// menuEffectCloud1
			// 
			this.menuEffectCloud1.Index = 5;
			this.menuEffectCloud1.Text = "ぼかし（弱）";
			this.menuEffectCloud1.Click += new System.EventHandler(this.menuEffectCloud1_Click);
			// 
			// menuEffectCloud2
			// 
			this.menuEffectCloud2.Index = 6;
			this.menuEffectCloud2.Text = "ぼかし";
			this.menuEffectCloud2.Click += new System.EventHandler(this.menuEffectCloud2_Click);
			// 
			// menuEffectUnnoise1
			// 
			this.menuEffectUnnoise1.Index = 7;
			this.menuEffectUnnoise1.Text = "ノイズ除去（弱）";
			this.menuEffectUnnoise1.Click += new System.EventHandler(this.menuEffectUnnoise1_Click);
			// 
			// menuEffectUnnoise2
			// 
			this.menuEffectUnnoise2.Index = 8;
			this.menuEffectUnnoise2.Text = "ノイズ除去";
			this.menuEffectUnnoise2.Click += new System.EventHandler(this.menuEffectUnnoise2_Click);
			// 
			// menuEffectGray
			// 
			this.menuEffectGray.Index = 9;
			this.menuEffectGray.RadioCheck = true;
			this.menuEffectGray.Text = "グレースケール";
			this.menuEffectGray.Click += new System.EventHandler(this.menuEffectGray_Click);
			// 
			// menuEffectTwovalue
			// 
			this.menuEffectTwovalue.Index = 10;
			this.menuEffectTwovalue.Text = "２値化";
			this.menuEffectTwovalue.Click += new System.EventHandler(this.menuEffectTwovalue_Click);
			// 
			// menuEffectNegaPosi
			// 
			this.menuEffectNegaPosi.Index = 11;
			this.menuEffectNegaPosi.RadioCheck = true;
			this.menuEffectNegaPosi.Text = "ネガポジ反転";
			this.menuEffectNegaPosi.Click += new System.EventHandler(this.menuEffectNegaPosi_Click);
			// 
			// menuEffectDislight
			// 
			this.menuEffectDislight.Index = 12;
			this.menuEffectDislight.Text = "明度反転";
			this.menuEffectDislight.Click += new System.EventHandler(this.menuEffectDislight_Click);
			// 
			// menuEffectPastel
			// 
			this.menuEffectPastel.Index = 13;
			this.menuEffectPastel.Text = "パステル調？";
			this.menuEffectPastel.Click += new System.EventHandler(this.menuEffectPastel_Click);
			// 
			// menuEffectSepia
			// 
			this.menuEffectSepia.Index = 14;
			this.menuEffectSepia.Text = "セピア調";
			this.menuEffectSepia.Click += new System.EventHandler(this.menuEffectSepia_Click);
			// 
			// menuAutoPage
			// 
			this.menuAutoPage.Index = 4;
			this.menuAutoPage.Text = "自動ページめくり";
			this.menuAutoPage.Click += new System.EventHandler(this.menuAutoPage_Click);
			// 
			// menuWallPaper
			// 
			this.menuWallPaper.Index = 6;
			this.menuWallPaper.Text = "画像を壁紙に設定";
			this.menuWallPaper.Click += new System.EventHandler(this.menuWallPaper_Click);
			// 
			// menuSetting
			// 
			this.menuSetting.Index = 7;
			this.menuSetting.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menu2page,
																						this.menuView,
																						this.menuScroll,
																						this.menuQuality,
																						this.menuBackColor,
																						this.menuHeaderHide,
																						this.menuSeparatorD,
																						this.menuSave,
																						this.menuOption});
			this.menuSetting.Text = "設定";
			// 
			// menu2page
			// 
			this.menu2page.Index = 0;
			this.menu2page.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu2pageNone,
																					  this.menu2page2,
																					  this.menu2pageAuto,
																					  this.menu2pageSame,
																					  this.menu2pageCutJoin,
																					  this.menuNextPageLeft,
																					  this.menuNextPageRight});
			this.menu2page.Text = "２ページ表示 (P)";
			// 
			// menu2pageNone
			// 
			this.menu2pageNone.Index = 0;
			this.menu2pageNone.RadioCheck = true;
			this.menu2pageNone.Text = "１ページ表示";
			this.menu2pageNone.Click += new System.EventHandler(this.menu2pageNone_Click);
			// 
			// menu2page2
			// 
			this.menu2page2.Index = 1;
			this.menu2page2.RadioCheck = true;
			this.menu2page2.Text = "２ページ表示";
			this.menu2page2.Click += new System.EventHandler(this.menu2page2_Click);
			// 
			// menu2pageAuto
			// 
			this.menu2pageAuto.Index = 2;
			this.menu2pageAuto.RadioCheck = true;
			this.menu2pageAuto.Text = "自動判別";
			this.menu2pageAuto.Click += new System.EventHandler(this.menu2pageAuto_Click);
			// 
			// menu2pageSame
			// 
			this.menu2pageSame.Index = 3;
			this.menu2pageSame.RadioCheck = true;
			this.menu2pageSame.Text = "１ページ表示（同じ画像を横に２つ並べる）";
			this.menu2pageSame.Click += new System.EventHandler(this.menu2pageSame_Click);
			// 
			// menu2pageCutJoin
			// 
			this.menu2pageCutJoin.Index = 4;
			this.menu2pageCutJoin.RadioCheck = true;
			this.menu2pageCutJoin.Text = "１ページ表示（画像を中央で切って縦に繋げ直す）";
			this.menu2pageCutJoin.Click += new System.EventHandler(this.menu2pageCutJoin_Click);
			// 
			// menuNextPageLeft
			// 
			this.menuNextPageLeft.Index = 5;
			this.menuNextPageLeft.RadioCheck = true;
			this.menuNextPageLeft.Text = "左側に次ページ";
			this.menuNextPageLeft.Click += new System.EventHandler(this.menuNextPageLeft_Click);
			// 
			// menuNextPageRight
			// 
			this.menuNextPageRight.Index = 6;
			this.menuNextPageRight.RadioCheck = true;
			this.menuNextPageRight.Text = "右側に次ページ";
			this.menuNextPageRight.Click += new System.EventHandler(this.menuNextPageRight_Click);
			// 
			// menuView
			// 
			this.menuView.Index = 1;
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuViewFitToHeightLargeOnly,
																					 this.menuViewFitToHeight,
																					 this.menuViewFitToWidth,
																					 this.menuViewFitToScreen,
																					 this.menuViewOriginal});
			this.menuView.Text = "表示モード (V)";
			// 
			// menuViewFitToHeightLargeOnly
			// 
			this.menuViewFitToHeightLargeOnly.Index = 0;
			this.menuViewFitToHeightLargeOnly.RadioCheck = true;
			this.menuViewFitToHeightLargeOnly.Text = "大きな画像だけ高さに合わせて表示";
			this.menuViewFitToHeightLargeOnly.Click += new System.EventHandler(this.menuViewFitToHeightLargeOnly_Click);
			// 
			// menuViewFitToHeight
			// 
			this.menuViewFitToHeight.Index = 1;
			this.menuViewFitToHeight.RadioCheck = true;
			this.menuViewFitToHeight.Text = "高さに合わせて表示";
			this.menuViewFitToHeight.Click += new System.EventHandler(this.menuViewFitToHeight_Click);
			// 
			// menuViewFitToWidth
			// 
			this.menuViewFitToWidth.Index = 2;
			this.menuViewFitToWidth.RadioCheck = true;
			this.menuViewFitToWidth.Text = "幅に合わせて表示";
			this.menuViewFitToWidth.Click += new System.EventHandler(this.menuViewFitToWidth_Click);
			// 
			// menuViewFitToScreen
			// 
			this.menuViewFitToScreen.Index = 3;
			this.menuViewFitToScreen.RadioCheck = true;
			this.menuViewFitToScreen.Text = "画面サイズに合せて表示";
			this.menuViewFitToScreen.Click += new System.EventHandler(this.menuViewFitToScreen_Click);
			// 
			// menuViewOriginal
			// 
			this.menuViewOriginal.Index = 4;
			this.menuViewOriginal.RadioCheck = true;
			this.menuViewOriginal.Text = "オリジナルサイズで表示";
			this.menuViewOriginal.Click += new System.EventHandler(this.menuViewOriginal_Click);
			// 
			// menuScroll
			// 
			this.menuScroll.Index = 2;
			this.menuScroll.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuScrollByPage,
																					   this.menuScrollByHalf,
																					   this.menuScrollByLittle});
			this.menuScroll.Text = "スクロールモード";
			// 
			// menuScrollByPage
			// 
			this.menuScrollByPage.Index = 0;
			this.menuScrollByPage.RadioCheck = true;
			this.menuScrollByPage.Text = "１ページ分移動";
			this.menuScrollByPage.Click += new System.EventHandler(this.menuScrollByPage_Click);
			// 
			// menuScrollByHalf
			// 
			this.menuScrollByHalf.Index = 1;
			this.menuScrollByHalf.RadioCheck = true;
			this.menuScrollByHalf.Text = "半ページ分移動";
			this.menuScrollByHalf.Click += new System.EventHandler(this.menuScrollByHalf_Click);
			// 
			// menuScrollByLittle
			// 
			this.menuScrollByLittle.Index = 2;
			this.menuScrollByLittle.RadioCheck = true;
			this.menuScrollByLittle.Text = "少しずつ移動";
			this.menuScrollByLittle.Click += new System.EventHandler(this.menuScrollByLittle_Click);
			// 
			// menuQuality
			// 
			this.menuQuality.Index = 3;
			this.menuQuality.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuQualityLow,
																						this.menuQualityNormal,
																						this.menuQualityHighSmooth,
																						this.menuQualityHighSharp});
			this.menuQuality.Text = "表示画質";
			// 
			// menuQualityLow
			// 
			this.menuQualityLow.Index = 0;
			this.menuQualityLow.RadioCheck = true;
			this.menuQualityLow.Text = "低画質";
			this.menuQualityLow.Click += new System.EventHandler(this.menuQualityLow_Click);
			// 
			// menuQualityNormal
			// 
			this.menuQualityNormal.Index = 1;
			this.menuQualityNormal.RadioCheck = true;
			this.menuQualityNormal.Text = "通常";
			this.menuQualityNormal.Click += new System.EventHandler(this.menuQualityNormal_Click);
			// 
			// menuQualityHighSmooth
			// 
			this.menuQualityHighSmooth.Index = 2;
			this.menuQualityHighSmooth.RadioCheck = true;
			this.menuQualityHighSmooth.Text = "高画質（滑らか）";
			this.menuQualityHighSmooth.Click += new System.EventHandler(this.menuQualityHighSmooth_Click);
			// 
			// menuQualityHighSharp
			// 
			this.menuQualityHighSharp.Index = 3;
			this.menuQualityHighSharp.RadioCheck = true;
			this.menuQualityHighSharp.Text = "高画質（シャープ）";
			this.menuQualityHighSharp.Click += new System.EventHandler(this.menuQualityHighSharp_Click);
			// 
			// menuBackColor
			// 
			this.menuBackColor.Index = 4;
			this.menuBackColor.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBackColorBlack,
																						  this.menuBackColorWhite});
			this.menuBackColor.Text = "背景色";
			// 
			// menuBackColorBlack
			// 
			this.menuBackColorBlack.Index = 0;
			this.menuBackColorBlack.RadioCheck = true;
			this.menuBackColorBlack.Text = "黒";
			this.menuBackColorBlack.Click += new System.EventHandler(this.menuBackColorBlack_Click);
			// 
			// menuBackColorWhite
			// 
			this.menuBackColorWhite.Index = 1;
			this.menuBackColorWhite.RadioCheck = true;
			this.menuBackColorWhite.Text = "白";
			this.menuBackColorWhite.Click += new System.EventHandler(this.menuBackColorWhite_Click);
			// 
			// menuHeaderHide
			// 
			this.menuHeaderHide.Index = 5;
			this.menuHeaderHide.Text = "上下の余白を非表示";
			this.menuHeaderHide.Click += new System.EventHandler(this.menuHeaderHide_Click);
			// 
			// menuSeparatorD
			// 
			this.menuSeparatorD.Index = 6;
			this.menuSeparatorD.Text = "-";
			// 
			// menuSave
			// 
			this.menuSave.Index = 7;
			this.menuSave.Text = "現在の設定を保存";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// menuOption
			// 
			this.menuOption.Index = 8;
			this.menuOption.Text = "詳細設定";
			this.menuOption.Click += new System.EventHandler(this.menuOption_Click);
			// 
			// menuSeparatorC
			// 
			this.menuSeparatorC.Index = 8;
			this.menuSeparatorC.Text = "-";
			// 
			// menuBookmark
			// 
			this.menuBookmark.Index = 9;
			this.menuBookmark.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuBookmarkNew,
																						 this.menuBookmarkAllDelete,
																						 this.menuSeparatorG,
																						 this.menuBookmark1,
																						 this.menuBookmark2,
																						 this.menuBookmark3,
																						 this.menuBookmark4,
																						 this.menuBookmark5,
																						 this.menuBookmark6,
																						 this.menuBookmark7,
																						 this.menuBookmark8,
																						 this.menuBookmark9,
																						 this.menuBookmark10});
			this.menuBookmark.Text = "栞(しおり)";
			// 
			// menuBookmarkNew
			// 
			this.menuBookmarkNew.Index = 0;
			this.menuBookmarkNew.Text = "現在のページを追加";
			this.menuBookmarkNew.Click += new System.EventHandler(this.bookmarkNew_Click);
			// 
			// menuBookmarkAllDelete
			// 
			this.menuBookmarkAllDelete.Index = 1;
			this.menuBookmarkAllDelete.Text = "栞を全て削除";
			this.menuBookmarkAllDelete.Click += new System.EventHandler(this.bookmarkDeleteAll_Click);
			// 
			// menuSeparatorG
			// 
			this.menuSeparatorG.Index = 2;
			this.menuSeparatorG.Text = "-";
			// 
			// menuBookmark1
			// 
			this.menuBookmark1.Index = 3;
			this.menuBookmark1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark1Open,
																						  this.menuBookmark1Delete});
			this.menuBookmark1.Text = "";
			// 
			// menuBookmark1Open
			// 
			this.menuBookmark1Open.Index = 0;
			this.menuBookmark1Open.Text = "開く";
			this.menuBookmark1Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark1Delete
			// 
			this.menuBookmark1Delete.Index = 1;
			this.menuBookmark1Delete.Text = "削除";
			this.menuBookmark1Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark2
			// 
			this.menuBookmark2.Index = 4;
			this.menuBookmark2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark2Open,
																						  this.menuBookmark2Delete});
			this.menuBookmark2.Text = "";
			// 
			// menuBookmark2Open
			// 
			this.menuBookmark2Open.Index = 0;
			this.menuBookmark2Open.Text = "開く";
			this.menuBookmark2Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark2Delete
			// 
			this.menuBookmark2Delete.Index = 1;
			this.menuBookmark2Delete.Text = "削除";
			this.menuBookmark2Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark3
			// 
			this.menuBookmark3.Index = 5;
			this.menuBookmark3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark3Open,
																						  this.menuBookmark3Delete});
			this.menuBookmark3.Text = "";
			// 
			// menuBookmark3Open
			// 
			this.menuBookmark3Open.Index = 0;
			this.menuBookmark3Open.Text = "開く";
			this.menuBookmark3Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark3Delete
			// 
			this.menuBookmark3Delete.Index = 1;
			this.menuBookmark3Delete.Text = "削除";
			this.menuBookmark3Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark4
			// 
			this.menuBookmark4.Index = 6;
			this.menuBookmark4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark4Open,
																						  this.menuBookmark4Delete});
			this.menuBookmark4.Text = "";
			// 
			// menuBookmark4Open
			// 
			this.menuBookmark4Open.Index = 0;
			this.menuBookmark4Open.Text = "開く";
			this.menuBookmark4Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark4Delete
			// 
			this.menuBookmark4Delete.Index = 1;
			this.menuBookmark4Delete.Text = "削除";
			this.menuBookmark4Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark5
			// 
			this.menuBookmark5.Index = 7;
			this.menuBookmark5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark5Open,
																						  this.menuBookmark5Delete});
			this.menuBookmark5.Text = "";
			// 
			// menuBookmark5Open
			// 
			this.menuBookmark5Open.Index = 0;
			this.menuBookmark5Open.Text = "開く";
			this.menuBookmark5Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark5Delete
			// 
			this.menuBookmark5Delete.Index = 1;
			this.menuBookmark5Delete.Text = "削除";
			this.menuBookmark5Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark6
			// 
			this.menuBookmark6.Index = 8;
			this.menuBookmark6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark6Open,
																						  this.menuBookmark6Delete});
			this.menuBookmark6.Text = "";
			// 
			// menuBookmark6Open
			// 
			this.menuBookmark6Open.Index = 0;
			this.menuBookmark6Open.Text = "開く";
			this.menuBookmark6Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark6Delete
			// 
			this.menuBookmark6Delete.Index = 1;
			this.menuBookmark6Delete.Text = "削除";
			this.menuBookmark6Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark7
			// 
			this.menuBookmark7.Index = 9;
			this.menuBookmark7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark7Open,
																						  this.menuBookmark7Delete});
			this.menuBookmark7.Text = "";
			// 
			// menuBookmark7Open
			// 
			this.menuBookmark7Open.Index = 0;
			this.menuBookmark7Open.Text = "開く";
			this.menuBookmark7Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark7Delete
			// 
			this.menuBookmark7Delete.Index = 1;
			this.menuBookmark7Delete.Text = "削除";
			this.menuBookmark7Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark8
			// 
			this.menuBookmark8.Index = 10;
			this.menuBookmark8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark8Open,
																						  this.menuBookmark8Delete});
			this.menuBookmark8.Text = "";
			// 
			// menuBookmark8Open
			// 
			this.menuBookmark8Open.Index = 0;
			this.menuBookmark8Open.Text = "開く";
			this.menuBookmark8Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark8Delete
			// 
			this.menuBookmark8Delete.Index = 1;
			this.menuBookmark8Delete.Text = "削除";
			this.menuBookmark8Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark9
			// 
			this.menuBookmark9.Index = 11;
			this.menuBookmark9.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuBookmark9Open,
																						  this.menuBookmark9Delete});
			this.menuBookmark9.Text = "";
			// 
			// menuBookmark9Open
			// 
			this.menuBookmark9Open.Index = 0;
			this.menuBookmark9Open.Text = "開く";
			this.menuBookmark9Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark9Delete
			// 
			this.menuBookmark9Delete.Index = 1;
			this.menuBookmark9Delete.Text = "削除";
			this.menuBookmark9Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuBookmark10
			// 
			this.menuBookmark10.Index = 12;
			this.menuBookmark10.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuBookmark10Open,
																						   this.menuBookmark10Delete});
			this.menuBookmark10.Text = "";
			// 
			// menuBookmark10Open
			// 
			this.menuBookmark10Open.Index = 0;
			this.menuBookmark10Open.Text = "開く";
			this.menuBookmark10Open.Click += new System.EventHandler(this.bookmarkOpen_Click);
			// 
			// menuBookmark10Delete
			// 
			this.menuBookmark10Delete.Index = 1;
			this.menuBookmark10Delete.Text = "削除";
			this.menuBookmark10Delete.Click += new System.EventHandler(this.bookmarkDelete_Click);
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 10;
			this.menuOpen.Text = "開く (O)";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// menuSaveImage
			// 
			this.menuSaveImage.Index = 11;
			this.menuSaveImage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuSaveImageOriginal,
																						   this.menuSaveImageView,
																						   this.menuSaveImageViewParts});
			this.menuSaveImage.Text = "保存";
			// 
			// menuSaveImageOriginal
			// 
			this.menuSaveImageOriginal.Index = 0;
			this.menuSaveImageOriginal.Text = "オリジナルファイルを保存";
			this.menuSaveImageOriginal.Click += new System.EventHandler(this.menuSaveImageOriginal_Click);
			// 
			// menuSaveImageView
			// 
			this.menuSaveImageView.Index = 1;
			this.menuSaveImageView.Text = "表示画像を保存";
			this.menuSaveImageView.Click += new System.EventHandler(this.menuSaveImageView_Click);
			// 
			// menuSaveImageViewParts
			// 
			this.menuSaveImageViewParts.Index = 2;
			this.menuSaveImageViewParts.Text = "表示部分のみを保存";
			this.menuSaveImageViewParts.Click += new System.EventHandler(this.menuSaveImageViewParts_Click);
			// 
			// menuSeparatorB
			// 
			this.menuSeparatorB.Index = 12;
			this.menuSeparatorB.Text = "-";
			// 
			// menuVersion
			// 
			this.menuVersion.Index = 13;
			this.menuVersion.Text = "バージョン情報";
			this.menuVersion.Click += new System.EventHandler(this.menuVersion_Click);
			// 
			// menuSeparatorF
			// 
			this.menuSeparatorF.Index = 14;
			this.menuSeparatorF.Text = "-";
			// 
			// menuCancel
			// 
			this.menuCancel.Index = 15;
			this.menuCancel.Text = "キャンセル";
			// 
			// menuSeparatorE
			// 
			this.menuSeparatorE.Index = -1;
			this.menuSeparatorE.Text = "";
			// 
			// labelInfo
			// 
			this.labelInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo.ForeColor = System.Drawing.SystemColors.Control;
			this.labelInfo.Location = new System.Drawing.Point(0, 0);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(400, 32);
			this.labelInfo.TabIndex = 1;
			this.labelInfo.Text = "Comic Browser";
			this.labelInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.FormView_Paint);
			// 
			// timerLeft
			// 
			this.timerLeft.Tick += new System.EventHandler(this.timerLeft_Tick);
			// 
			// timerRight
			// 
			this.timerRight.Tick += new System.EventHandler(this.timerRight_Tick);
			// 
			// timerAutoPage
			// 
			this.timerAutoPage.Tick += new System.EventHandler(this.timerAutoPage_Tick);
			// 
			// menuEffectCutcolor
			// 
			this.menuEffectCutcolor.Index = 15;
			this.menuEffectCutcolor.Text = "簡易減色";
			this.menuEffectCutcolor.Click += new System.EventHandler(this.menuEffectCutcolor_Click);
			// 
			// FormView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(448, 318);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.pictureView);
			this.ForeColor = System.Drawing.Color.Aqua;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormView";
			this.Text = "Comic Browser";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormView_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormView_MouseDown);
			this.Load += new System.EventHandler(this.FormView_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormView_MouseUp);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.FormView_MouseWheel);
			this.Activated += new System.EventHandler(this.FormView_Activated);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormView_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Starts the message loop with one full-screen FormView as the main form.
			System.Windows.Forms.Application.Run(new FormView());
		}
		//*************************************************************
		// イベント

		// フォームロード
		private void FormView_Load(object sender, System.EventArgs e)
		{
			// フリッカを減らす
			SetStyle( ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true );
		}

		// フォームがアクティブになったときに呼び出される
        private void FormView_Activated(object sender, System.EventArgs e)
        {
            // 初めて表示された時に呼ばれる処理
            if (isFirstEntry && !isInitialized)
            {
                // 同時に２つ以上のプロセスが起動しないようにするために以下の処理を行う
                if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                {
                    // A second process with the same process name is treated as a duplicate: it
                    // shows a warning, then shuts itself down with Terminate.
                    MessageBox.Show("既に起動しています。", "Comic Browser", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    // 本プロセスを終了する
                    Terminate();
                }
                else
                {
                    // Cleared so later activations skip startup even before isInitialized is set.
                    isFirstEntry = false;

                    // An empty name makes Open show the file dialog instead.
                    string goFilename = string.Empty;

                    // 起動時のコマンドラインチェック
                    string[] argArray = Environment.GetCommandLineArgs();
                    // ファイルの指定がされていたか？
                    if (argArray.GetUpperBound(0) == 1)
                    {
                        // GetCommandLineArgs puts the program at index 0, so an upper bound of 1
                        // means exactly one argument. Any other count falls back to the dialog.
                        if (argArray[1] != string.Empty)
                        {
                            // Taken as the path to open.
                            goFilename = argArray[1];
                        }
                    }

                    // コマンドラインにより開くファイルが指定されていたら、ファイルのオープン処理を行う。
                    filter = GetFilterString();

                    // Open returns false only when the dialog is cancelled or a failure has
                    // nothing to fall back to; either way the application exits.
                    if (!Open(goFilename, -1))
                    {
                        Terminate();
                    }
                }

                // Set on both branches, so startup is never repeated.
                isInitialized = true;

                // Syncs the menu check marks with the configured background. LoadImage applies the
                // actual colours.
                SetBackColor(backColor);

                // Activate brings the window to the front. It may raise Activated again, but the
                // guard above now skips startup.
                Activate();

                // Calls the paint handler directly with null event args; the handler does not read
                // them.
                this.FormView_Paint(this, null);
            }
        }

        /// <summary>
        /// Handles Paint for both the form and labelInfo. It draws no text itself: it turns
        /// stringInformation into a GraphicsPath of glyph outlines and makes that path the label's
        /// Region, so only the letter shapes are visible, filled with the label's Aqua background.
        /// </summary>
        private void FormView_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Counter only; nothing in this form reads it.
            dbgcount++;
            // Rebuilt on every paint so the label shape follows the latest stringInformation.
            GraphicsPath myGraphicsPath = new GraphicsPath();

            // Font family, bold style and 14-unit em size decide the glyph shapes used for the
            // Region.
            FontFamily fontFamily = new FontFamily("MS UI Gothic");
            int nFontStyle = (int)FontStyle.Bold;
            int nEmSize = 14;
            PointF pointOrigin = new PointF(0.0f, 0.0f);
            StringFormat strFormat = new StringFormat(StringFormat.GenericDefault);
            
            // GraphicsPath に、文字列を追加します。
			myGraphicsPath.AddString(stringInformation, fontFamily, nFontStyle, nEmSize, pointOrigin,
				strFormat);

			// ラベルの文字色を背景と同じ色にしておきます。
			labelInfo.ForeColor = System.Drawing.Color.Aqua;
			// ラベルの背景色を水色に設定します。
			labelInfo.BackColor = System.Drawing.Color.Aqua;
			// ラベルに形を設定します。
			labelInfo.Region = new Region(myGraphicsPath);

            // The path, font family and format are used only to build the Region and are released
            // here.
            strFormat.Dispose();
            fontFamily.Dispose();
            myGraphicsPath.Dispose();
        }
        #region イベント
        // 右クリック時の動作用タイマー呼び出し
        private void timerRight_Tick(object sender, System.EventArgs e)
        {
            // Still held after the contextMenuWait delay: show the menu where the press happened.
            // menuEnabled tells the coming MouseUp not to treat the release as "go back".
            if (mouseDownRight)
            {
                menuEnabled = true;
                // The popup is positioned relative to the control that got the press, in that
                // control's coordinates.
                contextPopup.Show(controlRef, new Point(mouseDownX, mouseDownY));
                controlRef = null;
                mouseDownRight = false;
            }

            // One-shot: the timer turns itself off after firing once.
            timerRight.Enabled = false;
        }
        // 左クリック時の動作用タイマー呼び出し
        private void timerLeft_Tick(object sender, System.EventArgs e)
        {
            // Repeats while the left button is held (MouseUp disables the timer). Each tick
            // scrolls scrollUnit pixels in the reading direction. It never turns the page.
            bool scrolled = false;

            // Same direction rules as the left-click release: down for single, same and
            // cut-and-join layouts; sideways per nextPage for two-page layouts.
            switch (twoPage)
            {
                case enumTwoPage.none:
                    scrolled = Scroll(enumDirection.down, scrollUnit);
                    break;
                case enumTwoPage.two:
                case enumTwoPage.auto:
                    if (nextPage == enumNextPage.Left)
                    {
                        scrolled = Scroll(enumDirection.left, scrollUnit);
                    }
                    else if (nextPage == enumNextPage.Right)
                    {
                        scrolled = Scroll(enumDirection.right, scrollUnit);
                    }
                    break;
                case enumTwoPage.same:
                case enumTwoPage.cutjoin:
                    scrolled = Scroll(enumDirection.down, scrollUnit);
                    break;
            }

            // Once scrolling starts, the tick rate goes from the initial 500 ms to 75 ms, and the
            // release is marked so it will not also turn the page.
            if (scrolled)
            {
                mouseLeftMove = true;
                timerLeft.Interval = 75;
            }

        }
        // マウスが押された時に呼び出される
        private void FormView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Any press cancels automatic paging and the wheel counter and clears the "menu shown"
            // mark.
            menuEnabled = false;
            autoPage = false;
            mouseWheelCount = 0;

            // Right press: start the hold timer that decides between a context menu (held long
            // enough) and "go back" (released earlier, handled in MouseUp).
            if (e.Button == MouseButtons.Right)
            {
                mouseDownLeft = false;

                // Recorded here but not read anywhere in this form.
                mouseDownTime = DateTime.Now;
                // Only the first press arms the timer; later presses before MouseUp keep the
                // original position and delay.
                if (!mouseDownRight)
                {
                    mouseDownRight = true;
                    mouseDownX = e.X;
                    mouseDownY = e.Y;
                    controlRef = (Control) sender;
                    // Seconds to milliseconds, e.g. 0.2 gives 200 ms.
                    timerRight.Interval = (int)(contextMenuWait * 1000.0f);
                    timerRight.Enabled = true;
                }
            }
            else
            {
                // Any other button (left or middle) arms the hold-to-scroll timer with a 500 ms
                // first delay.
                mouseDownRight = false;
                if (!mouseDownLeft)
                {
                    mouseDownLeft = true;
                    timerLeft.Interval = 500;
                    timerLeft.Enabled = true;
                }
            }
        }

        // マウスボタンが離れた時に呼び出される
        private void FormView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Release clears both held flags first, so a pending timerRight tick does not show the
            // menu.
            mouseDownRight = false;
            mouseDownLeft = false;

            // Navigation is skipped while another handler holds mouseLock, but the timer cleanup
            // at the end still runs.
            if (!mouseLock)
            {
                mouseLock = true;

                // A left click that was not a hold-scroll: move one step of scrollY or scrollX in
                // reading order. If that cannot move, go to the next page.
                if (e.Button == MouseButtons.Left && !mouseLeftMove)
                {
                    // 一番下までスクロールしていたら、次の画像へ行く
                    bool scrolled = false;
                    switch (twoPage)
                    {
                        case enumTwoPage.none:
                            // scrollY is a full screen, half a screen or scrollUnit, depending on
                            // the scroll mode.
                            scrolled = Scroll(enumDirection.down, scrollY);
                            break;
                        case enumTwoPage.two:
                        case enumTwoPage.auto:
                            if (nextPage == enumNextPage.Left)
                            {
                                // Two-page layouts read sideways: with the next page on the left,
                                // moving forward means moving the picture towards the right edge
                                // of the spread.
                                scrolled = Scroll(enumDirection.left, scrollX);
                            }
                            else if (nextPage == enumNextPage.Right)
                            {
                                scrolled = Scroll(enumDirection.right, scrollX);
                            }
                            break;
                        case enumTwoPage.same:
                        case enumTwoPage.cutjoin:
                            scrolled = Scroll(enumDirection.down, scrollY);
                            break;
                    }
                    // Already at the end of this image: advance by one or two pages.
                    if (!scrolled)
                    {
                        int wIdx=0;
                        // 後ろから二枚目の場合には、終了メッセージを出してから次の画像を開く
                        if (twoPageView)
                        {
                            // Two pages on screen, so step past both.
                            wIdx = imagelist.GetNextPosition(2);
                        }
                        else
                        {
                            wIdx = imagelist.GetNextPosition(1);
                        }
                        // A next position lower than the current one is taken to mean the step
                        // passed the last image. The user is asked whether to quit. Answering No
                        // still loads wIdx.
                        if (imagelist.GetCurrentPosition() > wIdx)
                        {
                            if (MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                == DialogResult.Yes)
                            {
                                Terminate();
                                return;
                            }
                        }
                        // Tells LoadImage to apply the page-move resets and show the top or
                        // starting edge.
                        action = enumAction.movenext;
                        LoadImage(wIdx);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // Skipped if the hold timer already opened the menu for this press.
                    if (!menuEnabled)
                    {
                        // 一番上までスクロールしていたら、前の画像へ行く
                        bool scrolled = false;
                        switch(twoPage)
                        {
                            case enumTwoPage.none:
                                scrolled = Scroll(enumDirection.up, scrollY);
                                break;
                            case enumTwoPage.two:
                            case enumTwoPage.auto:
                                if (nextPage == enumNextPage.Left)
                                {
                                    // Going back in a two-page spread moves the opposite way from
                                    // forward: nextPage Left scrolls right, nextPage Right scrolls
                                    // left.
                                    scrolled = Scroll(enumDirection.right, scrollX);
                                }
                                else if (nextPage == enumNextPage.Right)
                                {
                                    scrolled = Scroll(enumDirection.left, scrollX);
                                }
                                break;
                            case enumTwoPage.same:
                            case enumTwoPage.cutjoin:
                                scrolled = Scroll(enumDirection.up, scrollY);
                                break;
                        }
                        if (!scrolled)
                        {
                            int wIdx =0;
                            if (twoPageView)
                            {
                                // twoPage is passed so myImageList can choose how far back a
                                // two-page step goes.
                                wIdx = imagelist.GetPreviousPosition(2,twoPage);
                            }
                            else
                            {
                                wIdx = imagelist.GetPreviousPosition(1,twoPage);
                            }
                            // moveprev makes LoadImage show the bottom of the previous image (and,
                            // for wide two-page spreads, the far side) so reading continues
                            // backwards.
                            action = enumAction.moveprev;
                            LoadImage(wIdx);
                        }
                    }
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    // 何ページか先の画像へ
                    int idx = imagelist.GetNextPosition(pageJumpUnit);
                    // Middle button jumps pageJumpUnit pages. A lower result means the end was
                    // passed: Yes quits, No restarts at the first image.
                    if (imagelist.GetCurrentPosition() > idx)
                    {
                        if (MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                            == DialogResult.Yes)
                        {
                            Terminate();
                            return;
                        }
                        idx = 0;
                    }
                    // The position is set before loading; action stays normal, so the image is
                    // placed at its default position.
                    imagelist.SetCurrentPosition(idx);
                    LoadImage(idx);
                }
                // Released only when this handler took the lock.
                mouseLock = false;
            }

            // Always stops hold-to-scroll and clears its mark, even while locked, so the next
            // click starts fresh.
            timerLeft.Enabled = false;
            mouseLeftMove = false;
        }

        // マウスホイールが回転された
        private void FormView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Each notch of 120 or more counts once. A notch that cannot scroll moves the page
            // only after five in a row in the same direction.
            bool scrolled = false;
            int wIdx;

            if (e.Delta >= 120) // up
            {
                // Ctrl with the wheel zooms instead: wheel up shrinks, down with Ctrl enlarges.
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    if (zoomValue > 0.5f)
                    {
                        // 0.05 per notch, e.g. 1.0 becomes 0.95. The 0.5 check stops further
                        // shrinking once zoomValue reaches 0.5 or below.
                        zoomValue -= 0.05f;
                        action = enumAction.zoomdown;
                        LoadImage(imagelist.GetCurrentPosition() );
                        // Zoom reloads the same page and skips the scroll and paging logic.
                        return;
                    }
                }
                else
                {
                    // The wheel scrolls twice scrollUnit per notch, e.g. 20 px for the default 10.
                    scrolled = Scroll(enumDirection.up, scrollUnit*2);
                    // Could not scroll up: count towards going back. A count left over from the
                    // opposite direction is replaced by -1.
                    if (!scrolled)
                    {
                        // 滑らかにスクロールしてていたらマイナス
                        if (mouseWheelCount > 0 ) mouseWheelCount = -1;
                        else mouseWheelCount--;
                    }
                    else
                    {
                        // Any successful scroll resets the count, so only notches made while
                        // already at the edge add up.
                        mouseWheelCount = 0;
                    }
                    // Five blocked notches up, e.g. -5, go back one or two pages and reset the
                    // count.
                    if (mouseWheelCount <= -5)
                    {
                        mouseWheelCount = 0;
                        if (twoPageView )
                        {
                            wIdx = imagelist.GetPreviousPosition(2,twoPage);
                        }
                        else
                        {
                            wIdx = imagelist.GetPreviousPosition(1,twoPage);
                        }
                        action = enumAction.moveprev;
                        LoadImage(wIdx);
                    }
                }
            }
            else if (e.Delta <= -120) // down
            {
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    // Upper limit for wheel zoom; each notch adds 0.05.
                    if (zoomValue < 5.0f)
                    {
                        zoomValue += 0.05f;
                        action = enumAction.zoomup;
                        LoadImage(imagelist.GetCurrentPosition() );
                        return;
                    }
                }
                else
                {
                    // Same twice-scrollUnit step downwards.
                    scrolled = Scroll(enumDirection.down, scrollUnit*2);
                    if (!scrolled)
                    {
                        // 滑らかにスクロールしてていたらプラス
                        if (mouseWheelCount < 0 ) mouseWheelCount = 1;
                        else mouseWheelCount++;
                    }
                    else
                    {
                        mouseWheelCount = 0;
                    }
                    // Five blocked notches down move forward, with the same end-of-list question
                    // as a left click.
                    if (mouseWheelCount >= 5)
                    {
                        mouseWheelCount = 0;
                        // 後ろから二枚目の場合には、終了メッセージを出してから次の画像を開く
                        if (twoPageView )
                        {
                            wIdx = imagelist.GetNextPosition(2);
                        }
                        else
                        {
                            wIdx = imagelist.GetNextPosition(1);
                        }
                        if (imagelist.GetCurrentPosition() > wIdx)
                        {
                            if (MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                == DialogResult.Yes)
                            {
                                Terminate();
                                return;
                            }
                        }
                        action = enumAction.movenext;
                        LoadImage(wIdx);
                    }
                }
            }
        }
        // コンテキストメニューのPopupイベント
        private void contextPopup_Popup(object sender, System.EventArgs e)
        {
            // Runs each time the menu opens. It puts the newest bookmarks into the ten fixed
            // slots, newest in slot 1, then blanks and disables the unused slots.
            int ii;
            int count=0;
            myBookmark book = null;
            string item;
            // 栞の項目を設定する
            if (bookmarks != null)
            {
                // Walks from the newest entry backwards. The loop may visit eleven entries, but
                // count 11 matches no case, so at most ten slots are filled.
                for (ii=bookmarks.Count-1;ii>=0 && ii>=bookmarks.Count-11;ii--)
                {
                    count++;
                    book = (myBookmark)(bookmarks[ii]);
                    // Slot text is the bookmark's 1-based start page, a fixed separator, then the
                    // file name.
                    item = book.StartPage.ToString() + "ページ : " + book.FileName;
                    switch (count)
                    {
                        case 1:
                            // Each filled slot ends enabled with its new text.
                            menuBookmark1.Enabled = false;
                            menuBookmark1.Text = item;
                            menuBookmark1.Enabled = true;
                            break;
                        case 2:
                            menuBookmark2.Enabled = false;
                            menuBookmark2.Text = item;
                            menuBookmark2.Enabled = true;
                            break;
                        case 3:
                            menuBookmark3.Enabled = false;
                            menuBookmark3.Text = item;
                            menuBookmark3.Enabled = true;
                            break;
                        case 4:
                            menuBookmark4.Enabled = false;
                            menuBookmark4.Text = item;
                            menuBookmark4.Enabled = true;
                            break;
                        case 5:
                            menuBookmark5.Enabled = false;
                            menuBookmark5.Text = item;
                            menuBookmark5.Enabled = true;
                            break;
                        case 6:
                            menuBookmark6.Enabled = false;
                            menuBookmark6.Text = item;
                            menuBookmark6.Enabled = true;
                            break;
                        case 7:
                            menuBookmark7.Enabled = false;
                            menuBookmark7.Text = item;
                            menuBookmark7.Enabled = true;
                            break;
                        case 8:
                            menuBookmark8.Enabled = false;
                            menuBookmark8.Text = item;
                            menuBookmark8.Enabled = true;
                            break;
                        case 9:
                            menuBookmark9.Enabled = false;
                            menuBookmark9.Text = item;
                            menuBookmark9.Enabled = true;
                            break;
                        case 10:
                            menuBookmark10.Enabled = false;
                            menuBookmark10.Text = item;
                            menuBookmark10.Enabled = true;
                            break;
                    }
                }
            }
            // 未設定の栞項目を非表示にする
            for (ii=count+1;ii<=10;ii++)
            {
                // Slots past the number of bookmarks get empty text and end disabled.
                switch (ii)
                {
                    case 1:
                        menuBookmark1.Enabled = false;
                        menuBookmark1.Text = "";
                        menuBookmark1.Enabled = true;
                        menuBookmark1.Enabled = false;
                        break;
                    case 2:
                        menuBookmark2.Enabled = false;
                        menuBookmark2.Text = "";
                        menuBookmark2.Enabled = true;
                        menuBookmark2.Enabled = false;
                        break;
                    case 3:
                        menuBookmark3.Enabled = false;
                        menuBookmark3.Text = "";
                        menuBookmark3.Enabled = true;
                        menuBookmark3.Enabled = false;
                        break;
                    case 4:
                        menuBookmark4.Enabled = false;
                        menuBookmark4.Text = "";
                        menuBookmark4.Enabled = true;
                        menuBookmark4.Enabled = false;
                        break;
                    case 5:
                        menuBookmark5.Enabled = false;
                        menuBookmark5.Text = "";
                        menuBookmark5.Enabled = true;
                        menuBookmark5.Enabled = false;
                        break;
                    case 6:
                        menuBookmark6.Enabled = false;
                        menuBookmark6.Text = "";
                        menuBookmark6.Enabled = true;
                        menuBookmark6.Enabled = false;
                        break;
                    case 7:
                        menuBookmark7.Enabled = false;
                        menuBookmark7.Text = "";
                        menuBookmark7.Enabled = true;
                        menuBookmark7.Enabled = false;
                        break;
                    case 8:
                        menuBookmark8.Enabled = false;
                        menuBookmark8.Text = "";
                        menuBookmark8.Enabled = true;
                        menuBookmark8.Enabled = false;
                        break;
                    case 9:
                        menuBookmark9.Enabled = false;
                        menuBookmark9.Text = "";
                        menuBookmark9.Enabled = true;
                        menuBookmark9.Enabled = false;
                        break;
                    case 10:
                        menuBookmark10.Enabled = false;
                        menuBookmark10.Text = "";
                        menuBookmark10.Enabled = true;
                        menuBookmark10.Enabled = false;
                        break;
                }
            }
        }
        #endregion

        //*************************************************************
        // ファイルオープン
        private bool Open(string OpenFileName, int startPosition)
        {
            // Opens a file (or asks for one when the name is empty) and starts at startPosition,
            // where -1 or an out-of-range index means the first image. On failure it reopens
            // beforeOpenFileName/beforePosition if set, otherwise it terminates. Returns false
            // only for a cancelled dialog or a failure with nothing to fall back to.
            string filename = null;

            // A supplied name skips the dialog entirely.
            if (OpenFileName != string.Empty)
            {
                filename = OpenFileName;
            }
            else
            {
                fileDialog.Filter = filter;
                fileDialog.FilterIndex = 1 ;
                // With RestoreDirectory false the dialog keeps the folder the user browsed to.
                fileDialog.RestoreDirectory=false; // フォルダを記憶する
                if (previousFolder != "")
                {
                    fileDialog.InitialDirectory = previousFolder; // 前回開いたフォルダを引き継がせる
                }

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    filename = fileDialog.FileName;
                }
                else
                {
                    filename = string.Empty;
                }
                // Cancel or an empty choice leaves the current file open and reports false.
                if (filename == string.Empty || filename == null)
                {
                    return false;
                }
            }
            if (filename != string.Empty)
            {
                // Each newly opened file starts at zoom 1, with no effect and no rotation.
                zoomValue = 1.0f;
                SetEffect(enumEffect.none);
                SetRotate(enumRotate.None);

                // 前回のキャッシュフォルダを削除する
                try
                {
                    // The cache folder under the temp path is removed before a new file is opened.
                    // Errors such as files in use are swallowed.
                    string strCacheFolder = System.IO.Path.GetTempPath() + "ComicBrowser\\";

                    if (System.IO.Directory.Exists(strCacheFolder))
                    {
                        System.IO.Directory.Delete(strCacheFolder, true);
                    }
                    strCacheFolder = null;
                }
                catch
                {
                }
                // 前回のスレッドが残っていたら終わらせる
                if (imagelist != null)
                {
                    // The old list's reader is asked to stop, then given a fixed 300 ms. The
                    // thread is not joined, its reference is dropped and the cache is cleared.
                    imagelist.SetThreadStop();
                    Thread.Sleep(300);
                    readThread = null;
                    imagelist.CacheInitialize();
                    imagelist = null;
                }

                // ファイル存在チェック
                if (!File.Exists(filename))
                {
                    // Missing file: warn, then fall back to the previously open file if one was
                    // recorded.
                    MessageBox.Show(this, "ファイルが見つかりませんでした。[" + filename+ "]",
                        "ComicBrowser", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The fallback fields are cleared before the recursive Open, so a second
                    // failure terminates instead of looping.
                    if (beforeOpenFileName != "" || beforePosition != -1)
                    {
                        string wfile = beforeOpenFileName;
                        int wPos = beforePosition;
                        beforeOpenFileName = "";
                        beforePosition = -1;
                        Open(wfile,wPos);
                        return true;
                    }
                    Terminate();
                    return false;
                }

                // Remembers the folder for the next dialog; filename is passed by ref to the
                // helper.
                previousFolder = myUtility.GetFolderName(ref filename);

                // 指定されたファイルが存在したので、前の開いたファイルを閉じてから指定ファイルを開く
                try
                {
                    // Building the list may throw, e.g. for an archive that cannot be unpacked.
                    imagelist = new myImageList(filename, Handle, imageformats, susieIF,cacheCount,havePriority);
                }
                catch
                {
                    // imagelist was cleared above and the failed assignment left it null, so every
                    // exception from the constructor reaches this message and fallback.
                    if (imagelist == null || imagelist.IsArchive == true)
                    {
                        MessageBox.Show(this, "圧縮ファイルを開けませんでした。\r\nUNZIP32.DLL/UNLHA32.DLLがインストールされているか、\r\n圧縮ファイルが壊れていないか確認して下さい。",
                            "ComicBrowser", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (beforeOpenFileName != "" || beforePosition != -1)
                        {
                            string wfile = beforeOpenFileName;
                            int wPos = beforePosition;
                            beforeOpenFileName = "";
                            beforePosition = -1;
                            Open(wfile,wPos);
                            return true;
                        }
                        Terminate();
                        return false;
                    }
                }

                // 画像ファイルが存在しなかったので、前に開いていたファイルを開き直す
                if (imagelist.GetCount() == 0)
                {
                    // The file opened but contains no viewable images: same warn-and-fall-back
                    // path.
                    MessageBox.Show(this, "閲覧可能な画像ファイルが見つかりませんでした。",
                        "ComicBrowser", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    if (beforeOpenFileName != "" || beforePosition != -1)
                    {
                        string wfile = beforeOpenFileName;
                        int wPos = beforePosition;
                        beforeOpenFileName = "";
                        beforePosition = -1;
                        Open(wfile,wPos);
                        return true;
                    }
                    Terminate();
                    return false;
                }
                // -1 means the first image. An index at or beyond GetCount also goes to 0, e.g. a
                // bookmark for page 25 in a 20-image file.
                if (startPosition == -1)
                {
                    imagelist.SetCurrentPosition(0);
                }
                else
                {
                    if (imagelist.GetCount() <= startPosition)
                    {
                        imagelist.SetCurrentPosition(0);
                    }
                    else
                    {
                        imagelist.SetCurrentPosition(startPosition);
                    }
                }

                // A reader thread is always created. SetThreadStart is called before Start, and
                // the thread starts only with caching on. menuOption_Click creates its own thread
                // if caching is turned on later.
                readThread = new Thread(new ThreadStart(imagelist.threadMethod));
                readThread.Name = "readThread";
                imagelist.SetThreadStart();
                if (cacheOn == enumCacheOn.on)
                {
                    readThread.Start();
                }
                // 先頭画像を表示する
                LoadImage(imagelist.GetCurrentPosition() );
            }
            else
            {
                Terminate();
            }
            // True also when a fallback reopen replaced the requested file.
            return true;
        }
        // この関数で画像を読み込む
        private void LoadImage(int Position)
        {
            // Builds and shows the view for Position: fetch the page (and its neighbour), build
            // the two-page, doubled or cut-and-join image, rotate or flip, size it for the view
            // mode and zoom, crop the header if asked, apply the effect, then place pictureView
            // and update the scroll steps, info text and colours. The action field decides how the
            // new image is placed and is reset to normal at the end.
            Image wnImage = null;
            Image wlImage = null;
            int wposition;
            Bitmap wbitmapView = null;
            int pLeft=0;
            int pTop=0;
            int pRight=0;
            int pBottom=0;
            // Old bounds are kept so a zoom can hold the current scroll offset.
            pLeft = pictureView.Left;
            pTop = pictureView.Top;
            pRight = pictureView.Right;
            pBottom = pictureView.Bottom;

            // A page load restarts the wheel's edge counter.
            mouseWheelCount = 0;

            // ページ移動時には拡大率・回転・エフェクトを初期化する
            if (action == enumAction.moveprev || action == enumAction.movenext)
            {
                // Resets apply only to page moves, not to zoom or menu reloads.
                if (initializeZoomRotate)
                {
                    zoomValue = 1.0f;
                    SetRotate(enumRotate.None);
                }
                if (initializeEffect)
                {
                    SetEffect(enumEffect.none);
                }
            }

            // Wait cursor during loading; it is reset near the end.
            Cursor.Current = Cursors.WaitCursor;

            // 指定された画像を読み込む
            if (cacheOn == enumCacheOn.on)
            {
                // With caching on, the UI thread polls every 200 ms until the read-ahead thread
                // provides the page. There is no retry limit, so the loop returns only when
                // GetImage returns an image.
                int count=0;
                do
                {
                    wlImage = imagelist.GetImage(Position);
                    if (wlImage == null)
                    {
                        System.Threading.Thread.Sleep(200);
                        count++;
                    }
                } while (wlImage == null);
            }
            else
            {
                // With caching off, the page is decoded synchronously into wlImage.
                imagelist.CreateImage(Position, ref wlImage);
            }

            // Current position is updated before the neighbour is chosen, so GetNextPosition(1) is
            // relative to this page.
            imagelist.SetCurrentPosition(Position);

            // 次の画像を読み込む
            wposition = imagelist.GetNextPosition(1);
            // Reset for every load; set below only when two pages are actually joined.
            twoPageView = false;

            if (twoPage == enumTwoPage.two || twoPage == enumTwoPage.auto)
            {
                // In auto mode a pair is tried only when the current page is portrait or square
                // (Height ≥ Width).
                if (twoPage == enumTwoPage.two ||
                    (twoPage == enumTwoPage.auto && wlImage.Height >= wlImage.Width))
                {
                    twoPageView = true;

                    // next
                    if (cacheOn == enumCacheOn.on)
                    {
                        // Same unbounded 200 ms polling, here for the following page.
                        do
                        {
                            wnImage = imagelist.GetImage(wposition);
                            if (wnImage == null)
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                System.Threading.Thread.Sleep(200);
                                Cursor.Current = Cursors.Default;
                            }
                        } while (wnImage == null);
                    }
                    else
                    {
                        imagelist.CreateImage(wposition, ref wnImage);
                    }
                    // In auto mode a landscape following page cancels the pair, and the current
                    // page is shown alone.
                    if (twoPage == enumTwoPage.auto && wnImage.Height < wnImage.Width)
                    {
                        twoPageView = false;
                    }
                    else
                    {
                        Bitmap wtwoImage = null;

                        // The canvas is the sum of both widths by the taller height, e.g. 800x1200
                        // and 820x1180 give 1620x1200; the shorter page leaves an empty strip at
                        // the bottom.
                        if (wnImage.Height < wlImage.Height)
                        {
                            wtwoImage = new Bitmap(wlImage.Width + wnImage.Width, wlImage.Height);
                        }
                        else
                        {
                            wtwoImage = new Bitmap(wlImage.Width + wnImage.Width, wnImage.Height);
                        }

                        Graphics gr = Graphics.FromImage(wtwoImage);
                        // enumQuality is cast straight to InterpolationMode, so its values must
                        // match members of that enum.
                        gr.InterpolationMode = (InterpolationMode)quality;
                        // nextPage Left puts the following page on the left and the current page
                        // on the right (right-to-left reading); Right does the reverse.
                        if (nextPage == enumNextPage.Left)
                        {
                            gr.DrawImage(wnImage, new Rectangle(0, 0, wnImage.Width, wnImage.Height),
                                new Rectangle(0, 0, wnImage.Width, wnImage.Height), GraphicsUnit.Pixel);
                            gr.DrawImage(wlImage, new Rectangle(wnImage.Width, 0, wlImage.Width, wlImage.Height),
                                new Rectangle(0, 0, wlImage.Width, wlImage.Height), GraphicsUnit.Pixel);
                        }
                        else if (nextPage == enumNextPage.Right)
                        {
                            gr.DrawImage(wlImage, new Rectangle(0, 0, wlImage.Width, wlImage.Height),
                                new Rectangle(0, 0, wlImage.Width, wlImage.Height), GraphicsUnit.Pixel);
                            gr.DrawImage(wnImage, new Rectangle(wlImage.Width, 0, wnImage.Width, wnImage.Height),
                                new Rectangle(0, 0, wnImage.Width, wnImage.Height), GraphicsUnit.Pixel);
                        }
                        gr.Dispose();
                        // From here on the joined image stands in for the single page.
                        wlImage = wtwoImage;
                    }
                }
            }
            else if (twoPage == enumTwoPage.same)
            {
                Bitmap wtwoImage = null;

                // Same mode: double width, the same page drawn twice side by side.
                wtwoImage = new Bitmap(wlImage.Width * 2, wlImage.Height);
                Graphics gr = Graphics.FromImage(wtwoImage);
                gr.InterpolationMode = (InterpolationMode)quality;
                gr.DrawImage(wlImage, new Rectangle(0, 0, wlImage.Width, wlImage.Height),
                    new Rectangle(0, 0, wlImage.Width, wlImage.Height), GraphicsUnit.Pixel);
                gr.DrawImage(wlImage, new Rectangle(wlImage.Width, 0, wlImage.Width, wlImage.Height),
                    new Rectangle(0, 0, wlImage.Width, wlImage.Height), GraphicsUnit.Pixel);
                gr.Dispose();
                wlImage = wtwoImage;
            }
            else if (twoPage == enumTwoPage.cutjoin)
            {
                Bitmap wtwoImage = null;

                // Cut-and-join: half width and double height. With nextPage Left the right half
                // goes on top, otherwise the left half; e.g. 1600x1200 becomes 800x2400.
                wtwoImage = new Bitmap(wlImage.Width / 2, wlImage.Height * 2);
                Graphics gr = Graphics.FromImage(wtwoImage);
                gr.InterpolationMode = (InterpolationMode)quality;
                if (nextPage == enumNextPage.Left)
                {
                    gr.DrawImage(wlImage, new Rectangle(0, 0, wlImage.Width / 2, wlImage.Height),
                        new Rectangle(wlImage.Width / 2, 0, wlImage.Width / 2, wlImage.Height), GraphicsUnit.Pixel);
                    gr.DrawImage(wlImage, new Rectangle(0, wlImage.Height, wlImage.Width / 2, wlImage.Height),
                        new Rectangle(0, 0, wlImage.Width / 2, wlImage.Height), GraphicsUnit.Pixel);
                }
                else if (nextPage == enumNextPage.Right)
                {
                    gr.DrawImage(wlImage, new Rectangle(0, 0, wlImage.Width / 2, wlImage.Height),
                        new Rectangle(0, 0, wlImage.Width / 2, wlImage.Height), GraphicsUnit.Pixel);
                    gr.DrawImage(wlImage, new Rectangle(0, wlImage.Height, wlImage.Width / 2, wlImage.Height),
                        new Rectangle(wlImage.Width / 2, 0, wlImage.Width / 2, wlImage.Height), GraphicsUnit.Pixel);
                }
                gr.Dispose();
                wlImage = wtwoImage;
            }

            // 回転されていたら回転する
            if (rotate == enumRotate.None)
            {
                // Rotation and flip work on a new Bitmap copy, so the image held by the list is
                // never changed.
                if (reverse == enumReverse.Reverse)
                {
                    Bitmap bmp = new Bitmap(wlImage);
                    bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    wlImage = bmp;
                }
            }
            else
            {
                Bitmap bmp = new Bitmap(wlImage);
                if (rotate == enumRotate.Left90)
                {
                    if (reverse == enumReverse.None)
                    {
                        // Left 90 is GDI+'s 270° clockwise turn. With the mirror flag on, each
                        // rotation uses the matching RotateFlipType that also flips on X.
                        bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                    else
                    {
                        bmp.RotateFlip(RotateFlipType.Rotate90FlipX);
                    }
                }
                else if (rotate == enumRotate.Right90)
                {
                    if (reverse == enumReverse.None)
                    {
                        bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                    else
                    {
                        bmp.RotateFlip(RotateFlipType.Rotate270FlipX);
                    }
                }
                else if (rotate == enumRotate.Left180)
                {
                    if (reverse == enumReverse.None)
                    {
                        bmp.RotateFlip(RotateFlipType.Rotate180FlipNone );
                    }
                    else
                    {
                        bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                    }
                }
                wlImage = bmp;
            }

            // Sizes are read after rotation, so a 90° turn swaps them for the fit calculations.
            int picHeight = wlImage.Height;
            int picWidth = wlImage.Width;

            // 表示モードに従って拡大縮小する
            if (view == enumView.FitToHeightLargeOnly)
            {
                // Large-only: shrink to the screen height only when the image is taller.
                // Cut-and-join targets twice the screen height so each stacked half fills one
                // screen.
                if (Height < picHeight) // 高さを画面に合わせる
                {
                    if (twoPage == enumTwoPage.cutjoin)
                    {
                        this.h = Height * 2;
                    }
                    else
                    {
                        this.h = Height;
                    }
                    // Width keeps the aspect ratio in integer maths, e.g. 1600x2400 on a 1080
                    // screen in cut-and-join mode: h=2160, w=1600*2160/2400=1440.
                    this.w = picWidth * this.h / picHeight;
                }
                else
                {
                    this.h = picHeight;
                    this.w = picWidth;
                }
            }
            else if (view == enumView.FitToHeight)
            {
                if (twoPage == enumTwoPage.cutjoin)
                {
                    this.h = Height * 2;
                }
                else
                {
                    this.h = Height;
                }
                // Always fit to height, enlarging small images too, e.g. 1200x1800 on a 1080
                // screen gives 720x1080.
                this.w = picWidth * this.h / picHeight;
            }
            else if (view == enumView.Original)
            {
                this.h = picHeight;
                this.w = picWidth;
            }
            else if (view == enumView.FitToWidth)
            {
                // Width fit uses the form width; the height follows and may exceed the screen,
                // which enables vertical scrolling.
                this.w = Width;
                this.h = picHeight * this.w / picWidth;
            }
            else if (view == enumView.FitToScreen)
            {
                // Fit-to-screen uses whichever axis overflows more, e.g. 1000x2000 on 1920x1080:
                // 1.85 > 0.52, so height wins.
                if ((double)picHeight / (double)Height
                    > (double)picWidth / (double)Width)
                {
                    // 高さ優先
                    if (twoPage == enumTwoPage.cutjoin)
                    {
                        this.h = Height * 2;
                    }
                    else
                    {
                        this.h = Height;
                    }
                    this.w = picWidth * this.h / picHeight;
                }
                else
                {
                    // 幅優先
                    this.w = Width;
                    this.h = picHeight * this.w / picWidth;
                }
            }

            if (zoomValue != 1.0f )
            {
                // Zoom scales the fitted size with truncation, e.g. 1080*0.95 = 1026.
                this.h = (int)(this.h * zoomValue);
                this.w = (int)(this.w * zoomValue);
            }

            // 拡大縮小する
            if (quality == enumQuality.normal)
            {
                // Normal quality uses the Bitmap(Image, w, h) resizing constructor; the other
                // qualities draw with an explicit InterpolationMode.
                if (headerHide == enumHeaderHide.False)
                {
                    wbitmapView = new Bitmap(wlImage, this.w, this.h);
                }
                else
                {
                    // Header hide enlarges by wratio (1.055 for ratio 0.05) and draws only the
                    // middle 95% of the source height. Example w=720, h=1080: bitmap 759x1082, and
                    // this.w/this.h become 759 and 1081, so later layout uses the enlarged size.
                    float wratio = 1.0f + headerRatio + headerRatio * 0.1f;
                    wbitmapView = new Bitmap((int)(this.w * wratio), (int)(this.h * (1.0f-headerRatio) * wratio));
                    Graphics gr = Graphics.FromImage(wbitmapView);
                    gr.InterpolationMode = (InterpolationMode)quality;
                    this.w = (int)(this.w * wratio);
                    // One pixel less than the bitmap height, so the bottom row of the new bitmap
                    // stays undrawn (background).
                    this.h = (int)(this.h * (1.0-headerRatio) * wratio) - 1;
                    gr.DrawImage(wlImage, new Rectangle(0, 0, this.w, this.h),
                        new Rectangle(0, (int)(picHeight * headerRatio / 2.0f),
                        picWidth, (int)(picHeight * (1.0f - headerRatio))),
                            GraphicsUnit.Pixel);
                    gr.Dispose();
                }
            }
            else
            {
                if (headerHide == enumHeaderHide.False)
                {
                    wbitmapView = new Bitmap(this.w,this.h);
                    Graphics gr = Graphics.FromImage(wbitmapView);
                    gr.InterpolationMode = (InterpolationMode)quality;
                    gr.DrawImage(wlImage,0,0,this.w, this.h);
                    gr.Dispose();
                }
                else
                {
                    // Same header-hide crop as the normal-quality branch, drawn with the chosen
                    // interpolation.
                    float wratio = 1.0f + headerRatio + headerRatio * 0.1f;
                    wbitmapView = new Bitmap((int)(this.w * wratio), (int)(this.h * (1.0f-headerRatio) * wratio));
                    Graphics gr = Graphics.FromImage(wbitmapView);
                    gr.InterpolationMode = (InterpolationMode)quality;
                    this.w = (int)(this.w * wratio);
                    this.h = (int)(this.h * (1.0-headerRatio) * wratio) - 1;
                    gr.DrawImage(wlImage, new Rectangle(0, 0, this.w, this.h),
                        new Rectangle(0, (int)(picHeight * headerRatio / 2.0f),
                        picWidth, (int)(picHeight * (1.0f - headerRatio))),
                            GraphicsUnit.Pixel);
                    gr.Dispose();
                }
            }
            // Effects work on the final display-size bitmap and may replace it through the ref
            // parameter.
            if (effect != enumEffect.none)
            {
                LoadEffect(ref wbitmapView, effect);
            }

            // The bitmap from this call replaces the current image; the old one is dropped.
            pictureView.Image = wbitmapView;

            pictureView.Height = this.h;
            pictureView.Width = this.w;

            // 表示位置を決める
            // 横方向
            if (pictureView.Width < Width)
            {
                // An image narrower than the screen is centred horizontally.
                pictureView.Left = (Width - pictureView.Image.Width) / 2;
            }
            else
            {
                if (twoPage == enumTwoPage.two || twoPage == enumTwoPage.auto)
                {
                    // A wide two-page spread starts at the side where reading begins. Moving
                    // forward with nextPage Left shows the right edge; moving back shows the other
                    // edge.
                    if ((nextPage == enumNextPage.Left && action != enumAction.moveprev)
                        || (nextPage == enumNextPage.Right && action == enumAction.moveprev))
                    {
                        pictureView.Left = Width - pictureView.Image.Width;
                    }
                    else
                    {
                        pictureView.Left = 0;
                    }
                }
                else
                {
                    pictureView.Left = 0;
                }
            }
            // 縦方向
            if (pictureView.Height < Height)
            {
                // A shorter image is centred vertically; a taller one starts at the top, or at the
                // bottom when going back.
                pictureView.Top = (Height - pictureView.Image.Height) / 2;
            }
            else
            {
                if (action != enumAction.moveprev)
                {
                    pictureView.Top = 0;
                }
                else
                {
                    // Bottom is the form's Top+Height; with the form at the origin this equals
                    // Height.
                    pictureView.Top = Bottom - pictureView.Image.Height;
                }
            }

            // Zoom in keeps the previous offset on any axis that still overflows, so the view does
            // not jump back to the corner.
            if (action == enumAction.zoomup)
            {
                if ( pictureView.Height > Height)
                {
                    pictureView.Top = pTop;
                }
                if ( pictureView.Width > Width )
                {
                    pictureView.Left = pLeft;
                }
            }
            else if (action == enumAction.zoomdown)
            {
                // Zoom out keeps the offset if the old image reached past the screen edge;
                // otherwise it aligns the new bottom or right edge with the screen.
                if ( pictureView.Height > Height)
                {
                    if ( pBottom > Height )
                    {
                        pictureView.Top = pTop;
                    }
                    else
                    {
                        pictureView.Top = Bottom - pictureView.Height;
                    }
                }
                if ( pictureView.Width > Width )
                {
                    if ( pRight > Width )
                    {
                        pictureView.Left = pLeft;
                    }
                    else
                    {
                        pictureView.Left = Right - pictureView.Width;
                    }
                }
            }

            // スクロール幅を決める
            if (scroll == enumScroll.Page)
            {
                // Page scroll steps are one full screen (Width, Height).
                scrollX = Width;
                scrollY = Height;
            }
            else if (scroll == enumScroll.Half)
            {
                scrollX = Width / 2;
                scrollY = Height / 2;
            }
            else if (scroll == enumScroll.Little)
            {
                scrollX = scrollUnit;
                scrollY = scrollUnit;
            }

            // Keeps the info overlay above the image after the resize.
            labelInfo.BringToFront();

            // Info text, e.g. "page.jpg", a new line, then "[3/120]". Position is shown 1-based.
            stringInformation = imagelist.GetFileName(imagelist.GetCurrentPosition()) + "\r\n[" +
                (imagelist.GetCurrentPosition() + 1).ToString() + "/" + imagelist.GetCount().ToString() + "]";
            // Zoom is shown only outside the open range 0.95 to 1.05, e.g. "95%" or "105%".
            if (zoomValue <= 0.95f || 1.05f <= zoomValue)
            {
                stringInformation += " " + Math.Round(zoomValue * 100, 0).ToString() + "%";
            }
            // " *" marks auto two-page mode and " Auto" marks automatic paging.
            if (twoPage == enumTwoPage.auto)
            {
                stringInformation += " *";
            }
            if (autoPage == true)
            {
                stringInformation += " Auto";
            }

            // The background colour is applied on every load; the menu handlers also set it
            // directly.
            if (backColor == enumBackColor.black)
            {
                BackColor = Color.Black;
                pictureView.BackColor = Color.Black;
            }
            else
            {
                BackColor = Color.White;
                pictureView.BackColor = Color.White;
            }

            // Every load ends in normal mode, so later reloads such as a view-mode change use
            // default placement.
            action = enumAction.normal;

            Cursor.Current = Cursors.Default;
            labelInfo.Refresh();
            this.Refresh();
            // Several full-size bitmaps were created above; a forced collection is requested
            // before returning.
            GC.Collect();
        }

        /// <summary>
        /// Clamps an int to the 0..255 byte range, e.g. 300 becomes 255 and -12 becomes 0.
        /// </summary>
        private byte RoundColor(int col)
        {
            if (col < 0)
            {
                col = 0;
            }
            else if (col > 255)
            {
                col = 255;
            }
            return (byte)col;
        }

        /// <summary>
        /// Median of exactly nine values: eight bubble-sort passes over the array, then the middle
        /// element. The array is sorted in place, so the caller's array comes back sorted. Example
        /// [9,1,5,3,7,2,8,4,6] returns 5.
        /// </summary>
        private int GetMedian(ref int[] iArray)
        {
            for (int ii = 0; ii < 8; ii++)
            {
                for (int jj = 0; jj < 8; jj++)
                {
                    if (iArray[jj + 1] < iArray[jj])
                    {
                        int itemp = iArray[jj + 1];
                        iArray[jj + 1] = iArray[jj];
                        iArray[jj] = itemp;
                    }
                }
            }
            return iArray[4];
        }
        /// <summary>
        /// HSI色値からRGB色値に変換します。
        /// </summary>
        /// <param name="h">色相feta(0～359)</param>
        /// <param name="s">彩度S(0～255)</param>
        /// <param name="i">明度I(0～255)</param>
        /// <param name="r">赤R(0～255)</param>
        /// <param name="g">緑G(0～255)</param>
        /// <param name="b">青B(0～255)</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Int32構造体の最小値～最大値以外の値が指定された際に発生。</exception>
        public static void HSItoRGB(int h, int s, int i, out int r, out int g, out int b)
        {
            if (0 > h && h > 359)
            {
                throw new ArgumentOutOfRangeException("h", "色相Hは0～359の範囲でなければなりません。");
            }

            if (0 > s && s > 255)
            {
                throw new ArgumentOutOfRangeException("s", "彩度Sは0～255の範囲でなければなりません。");
            }

            if (0 > i && i > 255)
            {
                throw new ArgumentOutOfRangeException("i", "明度Iは0～255の範囲でなければなりません。");
            }

            // 彩度が0の時
            if (s == 0)
            {
                // Zero saturation is grey: all channels equal the intensity.
                r = g = b = i;
                return;
            }

            //hの色領域特定用
            int datah = h * 6;
            //色相から赤,緑,青の色領域を特定する(0～5)
            int order = datah / 360;

            //hの特定の色領域における位置(割り切れない余りを表す)
            double temporder = datah % 360;

            // The hue sector is h*6/360, i.e. h/60 (0..5). The remainder (h*6)%360 is the position
            // inside the sector, scaled so 360 is a full sector. For h=90: datah=540, order=1,
            // temporder=180.
            int C000, C111, C222;

            //色領域内の位置に比例した調整値
            double temp = 1.0 * s * temporder / 360;

            // C000 is the lowest channel, i*(255-s)/255. C111 falls and C222 rises across a sector
            // in proportion to temp. Example h=90, s=255, i=255: temp=127.5, C000=0, C111=127, so
            // order 1 gives r=127, g=255, b=0.
            C000 = (int)(1.0 * i * (255 - s) / 255);

            C111 = (int)(1.0 * i * (255 - temp) / 255);
            C222 = (int)(1.0 * i * (255 - s + temp) / 255);

            // Sectors 0 to 4 each set one channel to i. The default handles sector 5 (300..359)
            // and any larger value.
            switch (order)
            {
                case 0:
                    r = i;
                    g = C222;
                    b = C000;
                    break;

                case 1:
                    r = C111;
                    g = i;
                    b = C000;
                    break;

                case 2:
                    r = C000;
                    g = i;
                    b = C222;
                    break;

                case 3:
                    r = C000;
                    g = C111;
                    b = i;
                    break;

                case 4:
                    r = C222;
                    g = C000;
                    b = i;
                    break;

                default:
                    r = i;
                    g = C000;
                    b = C111;
                    break;
            }
        }
        /// <summary>
        /// RGB色値からHSI色値に変換する。
        /// </summary>
        /// <param name="r">赤R(0～255)</param>
        /// <param name="g">緑G(0～255)</param>
        /// <param name="b">青B(0～255)</param>
        /// <param name="h">色相feta(0～359)</param>
        /// <param name="s">彩度S(0～255)</param>
        /// <param name="i">明度I(0～255)</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Int32構造体の最小値～最大値以外の値が指定された際に発生。</exception>
        public static void RGBtoHSI(int r, int g, int b, out int h, out int s, out int i)
        {
            #region 引数チェック

            if (0 > r && r > 255)
            {
                throw new ArgumentOutOfRangeException("r", "赤Rは0～255の範囲でなければなりません。");
            }

            if (0 > g && g > 255)
            {
                throw new ArgumentOutOfRangeException("g", "緑Gは0～255の範囲でなければなりません。");
            }

            if (0 > b && b > 255)
            {
                throw new ArgumentOutOfRangeException("b", "青Bは0～255の範囲でなければなりません。");
            }

            #endregion 引数チェック

            //赤緑青の指標の中の値で最小値および最大値を求める

            //指定色の紅緑青により明度Iが決まる。それぞれ最小値が0で最大値が255
            int datamax = GetGreatestValue(r, g, b);

            //指定色の紅緑青の最小値
            int datamin = GetSmallestValue(r, g, b);

            //最大値と最小値の差計算
            double sa = (datamax - datamin);

            //明度計算
            i = datamax;

            //彩度計算
            if (sa == 0)
            {
                // Equal channels give zero saturation.
                s = 0;
            }
            else
            {
                // Saturation is the spread relative to the maximum, e.g. r=200, g=100, b=50:
                // sa=150 and s=150*255/200=191.
                s = (int)(sa * 255 / datamax);
            }

            //色相計算

            //彩度が0なら色相も0になる。
            if (s == 0)
            {
                // Grey colours get hue 0.
                h = 0;
            }
            else
            {
                // Each term is max minus channel*60/sa; the differences between them give
                // 60*(difference)/spread. Example r=200, g=100, b=50: Fst=160, Scd=180, so
                // h=Scd-Fst=20.
                int aAct = datamax - (int)(r * 60d / sa);
                int Fst = datamax - (int)(g * 60d / sa);
                int Scd = datamax - (int)(b * 60d / sa);

                //R,G,Bの中で一番大きい値は何色であるかを判定する
                if (r == datamax)
                {
                    h = Scd - Fst;
                }
                else if (g == datamax)
                {
                    h = 120 + aAct - Scd;
                }
                else
                {
                    h = 240 + Fst - aAct;
                }

                //色相がマイナスなら360を足して角度に修正
                if (h < 0)
                {
                    // Wraps negative angles into 0..359, e.g. -20 becomes 340.
                    h = h + 360;
                }
            }
        }
        /// <summary>
        /// 与えられた3つの値の中で一番大きい値を返します。
        /// </summary>
        /// <param name="x">比較する値</param>
        /// <param name="y">比較する値</param>
        /// <param name="z">比較する値</param>
        /// <returns>与えられた3つの値で一番大きい値。</returns>
        static int GetGreatestValue(int x, int y, int z)
        {
            // Largest of three ints; with ties the first tied value wins.
            if (x < y)
            {
                if (y < z)
                    return z;
                return y;
            }
            else
            {
                if (x < z)
                    return z;

                return x;
            }
        }
        /// <summary>
        /// 与えられた3つの値の中で一番小さい値を返します。
        /// </summary>
        /// <param name="x">比較する値</param>
        /// <param name="y">比較する値</param>
        /// <param name="z">比較する値</param>
        /// <returns>与えられた3つの値で一番小さい値。</returns>
        static int GetSmallestValue(int x, int y, int z)
        {
            // Smallest of three ints.
            if (y < x)
            {
                if (z < y)
                    return z;
                return y;
            }
            else
            {
                if (z < x)
                    return z;
                return x;
            }
        }

        /// <summary>
        /// RGB色値からYUV色値に変換します。
        /// </summary>
        /// <param name="r">赤R(0～255)</param>
        /// <param name="g">緑G(0～255)</param>
        /// <param name="b">青B(0～255)</param>
        /// <param name="y">輝度成分Y(0～255)</param>
        /// <param name="u">色差U(-112～112)</param>
        /// <param name="v">色差V(-157～157)</param>
        public static void RGBtoYUV(int r, int g, int b, out double y, out double u, out double v)
        {
            // BT.601 weights; white (255,255,255) gives y=255 with u and v near 0.
            y = (0.299 * r) + (0.587 * g) + (0.114 * b);
            u = (-0.147 * r) - (0.289 * g) + (0.436 * b);
            v = (0.615 * r) - (0.515 * g) - (0.100 * b);
        }

        /// <summary>
        /// RGB色値からYUV色値に変換します。(Y成分のみ)
        /// </summary>
        /// <param name="r">赤R(0～255)</param>
        /// <param name="g">緑G(0～255)</param>
        /// <param name="b">青B(0～255)</param>
        /// <param name="y">輝度成分Y(0～255)</param>
        public static void RGBtoY(int r, int g, int b, out double y)
        {
            // Luminance only, the same weights as RGBtoYUV.
            y = (0.299 * r) + (0.587 * g) + (0.114 * b);
        }

        /// <summary>
        /// YUV色値からRGB色値に変換します。
        /// </summary>
        /// <param name="y">輝度成分Y(0～255)</param>
        /// <param name="u">色差U(-112～112)</param>
        /// <param name="v">色差V(-157～157)</param>
        /// <param name="r">赤R(0～255)</param>
        /// <param name="g">緑G(0～255)</param>
        /// <param name="b">青B(0～255)</param>
        public static void YUVtoRGB(double y, double u, double v, out int r, out int g, out int b)
        {
            // Inverse of RGBtoYUV with a truncating cast and no clamping; with u=v=0 all three
            // channels equal (int)y.
            r = (int)(y + (0.000 * u) + (1.140 * v));
            g = (int)(y - (0.396 * u) - (0.581 * v));
            b = (int)(y + (2.029 * u) + (0.000 * v));
        }

        /// <summary>
        /// Applies the chosen effect to the display bitmap. Brightness and negative use a GDI+
        /// ColorMatrix drawn onto the bitmap itself. Neighbourhood and per-pixel effects save the
        /// bitmap as BMP into memory, process the raw pixel bytes into a second array, and rebuild
        /// the Bitmap from that array, replacing the caller's reference. The byte path assumes 4
        /// bytes per pixel (B, G, R, A).
        /// </summary>
        unsafe private void LoadEffect(ref Bitmap bitmapEffect, enumEffect Effect)
        {
            if (Effect == enumEffect.lightup)
            {
                ImageAttributes wImageAttr = new ImageAttributes();
                // Identity matrix whose last row adds 0.1 (about 25 of 255) to red, green and
                // blue; alpha is unchanged.
                float[][] matrixItems =
                    {
                       new float[] {1.0f, 0.0f, 0.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 1.0f, 0.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 0.0f, 1.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                       new float[] {0.1f, 0.1f, 0.1f, 0.0f, 1.0f },
                };
                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
                wImageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                Graphics gr = Graphics.FromImage(bitmapEffect);
                // Drawn onto itself over the this.w by this.h area with the colour attributes
                // applied.
                gr.DrawImage(bitmapEffect,
                    new Rectangle(0, 0, this.w, this.h), // 描画先の位置やサイズ
                    0, 0, this.w, this.h,                // 描画元の位置やサイズ
                    GraphicsUnit.Pixel,                     // 転送するときの単位
                    wImageAttr);                               // 描画のときに使う色調整属性情報

                gr.Dispose();
            }
            else if (Effect == enumEffect.lightdown)
            {
                ImageAttributes wImageAttr = new ImageAttributes();
                // Same matrix shape, subtracting 0.1 from each colour channel.
                float[][] matrixItems =
                    {
                       new float[] {1.0f, 0.0f, 0.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 1.0f, 0.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 0.0f, 1.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                       new float[] {-0.1f, -0.1f, -0.1f, 0.0f, 1.0f },
                };
                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
                wImageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                Graphics gr = Graphics.FromImage(bitmapEffect);
                gr.DrawImage(bitmapEffect,
                    new Rectangle(0, 0, this.w, this.h), // 描画先の位置やサイズ
                    0, 0, this.w, this.h,                // 描画元の位置やサイズ
                    GraphicsUnit.Pixel,                     // 転送するときの単位
                    wImageAttr);                               // 描画のときに使う色調整属性情報

                gr.Dispose();
            }
            else if (Effect == enumEffect.negaposi)
            {
                ImageAttributes wImageAttr = new ImageAttributes();
                // Each colour becomes 1 minus itself, e.g. 200 becomes 55; alpha is kept.
                float[][] matrixItems =
                    {
                       new float[] {-1.0f, 0.0f, 0.0f, 0.0f, 0.0f },
                       new float[] {0.0f, -1.0f, 0.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 0.0f, -1.0f, 0.0f, 0.0f },
                       new float[] {0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                       new float[] {1.0f, 1.0f, 1.0f, 0.0f, 1.0f },
                };
                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
                wImageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                Graphics gr = Graphics.FromImage(bitmapEffect);
                gr.DrawImage(bitmapEffect,
                    new Rectangle(0, 0, this.w, this.h), // 描画先の位置やサイズ
                    0, 0, this.w, this.h,                // 描画元の位置やサイズ
                    GraphicsUnit.Pixel,                     // 転送するときの単位
                    wImageAttr);                               // 描画のときに使う色調整属性情報

                gr.Dispose();
            }
            else if (effect == enumEffect.cloud1 || effect == enumEffect.cloud2 ||
                effect == enumEffect.sharp1 || effect == enumEffect.sharp2 || effect == enumEffect.pastel ||
                effect == enumEffect.sepia || effect == enumEffect.cutcolor)
            {
                // The BMP bytes in memory give direct, indexable access to the pixels.
                MemoryStream wm = new MemoryStream();

                bitmapEffect.Save(wm, ImageFormat.Bmp);

                // datanew has the same length and receives the header plus the filtered pixels.
                byte[] data = wm.ToArray();
                byte[] datanew = new byte[wm.Length];
                // The array is pinned so the header structs can be read through pointers.
                fixed (byte* ptr = &data[0])
                {
                    FormView.BITMAPFILEHEADER* bmfh = (FormView.BITMAPFILEHEADER*)ptr;
                    FormView.BITMAPINFOHEADER* bmih = (FormView.BITMAPINFOHEADER*)(ptr + sizeof(FormView.BITMAPFILEHEADER));

                    // Pixel data starts at bfOffBits. Each row is biWidth*4 bytes, matching the
                    // 4-byte pixel layout assumed here.
                    int offset = (int)bmfh->bfOffBits; // ビットマップデータの開始位置
                    int bmpWidth = bmih->biWidth * 4; // データ幅は4の倍数
                    int bmpHeight = bmih->biHeight;

                    // Header bytes are copied unchanged so the rebuilt stream is still a valid
                    // BMP.
                    for (int jj = 0; jj < offset; jj++)
                    {
                        datanew[jj] = data[jj];
                    }

                    // ii steps one pixel (4 bytes) across a row and jj walks the rows, column by
                    // column.
                    for (int ii = 0; ii < bmpWidth - 4; ii += 4) // BGR
                    {
                        for (int jj = 0; jj < bmpHeight; jj++)
                        {
                            // Only pixels with a full 3x3 neighbourhood are filtered. The top and
                            // bottom rows, the first column and the columns next to the right edge
                            // go to the else branch and are copied unchanged.
                            if (3 < ii && ii < (bmpWidth - 8) && 0 < jj && jj < (bmpHeight - 1))
                            {
                                int x = 0;
                                int y = 0;
                                int z = 0;

                                // x, y and z sum blue, green and red over the eight neighbours
                                // (not the centre), so x/8 is the neighbour mean of the blue
                                // channel.
                                x = data[offset + ((jj - 1) * bmpWidth) + (ii - 4)];
                                x += data[offset + ((jj - 1) * bmpWidth) + (ii)];
                                x += data[offset + ((jj - 1) * bmpWidth) + (ii + 4)];
                                x += data[offset + ((jj) * bmpWidth) + (ii - 4)];
                                x += data[offset + ((jj) * bmpWidth) + (ii + 4)];
                                x += data[offset + ((jj + 1) * bmpWidth) + (ii - 4)];
                                x += data[offset + ((jj + 1) * bmpWidth) + (ii)];
                                x += data[offset + ((jj + 1) * bmpWidth) + (ii + 4)];

                                y = data[offset + ((jj - 1) * bmpWidth) + (ii - 4) + 1];
                                y += data[offset + ((jj - 1) * bmpWidth) + (ii) + 1];
                                y += data[offset + ((jj - 1) * bmpWidth) + (ii + 4) + 1];
                                y += data[offset + ((jj) * bmpWidth) + (ii - 4) + 1];
                                y += data[offset + ((jj) * bmpWidth) + (ii + 4) + 1];
                                y += data[offset + ((jj + 1) * bmpWidth) + (ii - 4) + 1];
                                y += data[offset + ((jj + 1) * bmpWidth) + (ii) + 1];
                                y += data[offset + ((jj + 1) * bmpWidth) + (ii + 4) + 1];

                                z = data[offset + ((jj - 1) * bmpWidth) + (ii - 4) + 2];
                                z += data[offset + ((jj - 1) * bmpWidth) + (ii) + 2];
                                z += data[offset + ((jj - 1) * bmpWidth) + (ii + 4) + 2];
                                z += data[offset + ((jj) * bmpWidth) + (ii - 4) + 2];
                                z += data[offset + ((jj) * bmpWidth) + (ii + 4) + 2];
                                z += data[offset + ((jj + 1) * bmpWidth) + (ii - 4) + 2];
                                z += data[offset + ((jj + 1) * bmpWidth) + (ii) + 2];
                                z += data[offset + ((jj + 1) * bmpWidth) + (ii + 4) + 2];

                                if (effect == enumEffect.cloud1)
                                {
                                    // Light blur: average of the neighbour mean and the pixel,
                                    // e.g. mean 100 and pixel 200 give 150.
                                    datanew[offset + jj * bmpWidth + ii] = (byte)((x / 8 + data[offset + jj * bmpWidth + ii]) / 2);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)((y / 8 + data[offset + jj * bmpWidth + ii + 1]) / 2);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)((z / 8 + data[offset + jj * bmpWidth + ii + 2]) / 2);
                                }
                                else if (effect == enumEffect.cloud2)
                                {
                                    // Strong blur: neighbour mean only.
                                    datanew[offset + jj * bmpWidth + ii] = (byte)(x / 8);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)(y / 8);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)(z / 8);
                                }
                                else if (effect == enumEffect.sharp1)
                                {
                                    // Light sharpen: pixel plus half its difference from the mean,
                                    // clamped, e.g. 200 with mean 100 gives 250.
                                    datanew[offset + jj * bmpWidth + ii] =
                                        RoundColor(data[offset + jj * bmpWidth + ii]
                                        + ((data[offset + jj * bmpWidth + ii] - (x / 8)) / 2));
                                    datanew[offset + jj * bmpWidth + ii + 1] =
                                        RoundColor(data[offset + jj * bmpWidth + ii + 1]
                                        + ((data[offset + jj * bmpWidth + ii + 1] - (y / 8)) / 2));
                                    datanew[offset + jj * bmpWidth + ii + 2] =
                                        RoundColor(data[offset + jj * bmpWidth + ii + 2]
                                        + ((data[offset + jj * bmpWidth + ii + 2] - (z / 8)) / 2));
                                }
                                else if (effect == enumEffect.sharp2)
                                {
                                    // Strong sharpen: pixel plus the full difference, clamped,
                                    // e.g. 200 with mean 100 gives 300, clamped to 255.
                                    datanew[offset + jj * bmpWidth + ii] =
                                        RoundColor(data[offset + jj * bmpWidth + ii]
                                        + ((data[offset + jj * bmpWidth + ii] - (x / 8))));
                                    datanew[offset + jj * bmpWidth + ii + 1] =
                                        RoundColor(data[offset + jj * bmpWidth + ii + 1]
                                        + ((data[offset + jj * bmpWidth + ii + 1] - (y / 8))));
                                    datanew[offset + jj * bmpWidth + ii + 2] =
                                        RoundColor(data[offset + jj * bmpWidth + ii + 2]
                                        + ((data[offset + jj * bmpWidth + ii + 2] - (z / 8))));
                                }
                                else if (effect == enumEffect.pastel)
                                {
                                    // Takes the neighbour-mean colour, forces its intensity to 255
                                    // in HSI, and converts back.
                                    int gwR = 0;
                                    int gwG = 0;
                                    int gwB = 0;
                                    int gwH = 0;
                                    int gwS = 0;
                                    int gwI = 0;

                                    // Bytes are stored B, G, R, so the blue sum x becomes gwB.
                                    gwB = x / 8;
                                    gwG = y / 8;
                                    gwR = z / 8;
                                    FormView.RGBtoHSI(gwR, gwG, gwB,
                                        out gwH, out gwS, out gwI);
                                    gwI = 255;
                                    FormView.HSItoRGB(gwH, gwS, gwI,
                                        out gwR, out gwG, out gwB);
                                    datanew[offset + jj * bmpWidth + ii] = (byte)(gwB);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)(gwG);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)(gwR);
                                }
                                else if (effect == enumEffect.sepia)
                                {
                                    int gwR = 0;
                                    int gwG = 0;
                                    int gwB = 0;
                                    double y2;
                                    double u2;
                                    double v2;

                                    // Sepia: luminance of the neighbour mean, scaled to three
                                    // levels. Byte 0 gets the 145/255 level, byte 1 the 200/255
                                    // level and byte 2 (red) the 240/255 level; y2=255 gives red
                                    // 240, green 200, blue 145.
                                    gwB = x / 8;
                                    gwG = y / 8;
                                    gwR = z / 8;
                                    FormView.RGBtoYUV(gwR, gwG, gwB, out y2, out u2, out v2);
                                    gwB = (int)(y2 * 240d / 255d);
                                    gwG = (int)(y2 * 200d / 255d);
                                    gwR = (int)(y2 * 145d / 255d);

                                    datanew[offset + jj * bmpWidth + ii] = (byte)(gwR);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)(gwG);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)(gwB);
                                }
                                else if (effect == enumEffect.cutcolor)
                                {
                                    int gwR;
                                    int gwG;
                                    int gwB;
                                    // Colour reduction by quantising the neighbour sums in steps
                                    // of 500, 350 and 150 before averaging, e.g. x=1200 becomes
                                    // 1000/8=125 for blue.
                                    gwB = (x / 500) * 500 / 8;
                                    gwG = (y / 350) * 350 / 8;
                                    gwR = (z / 150) * 150 / 8;
                                    datanew[offset + jj * bmpWidth + ii] = (byte)(gwB);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)(gwG);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)(gwR);
                                }
                                // Alpha is copied from the source pixel.
                                datanew[offset + jj * bmpWidth + ii + 3] = data[offset + jj * bmpWidth + ii + 3];
                            }
                            else
                            {
                                datanew[offset + jj * bmpWidth + ii] = data[offset + jj * bmpWidth + ii];
                                datanew[offset + jj * bmpWidth + ii + 1] = data[offset + jj * bmpWidth + ii + 1];
                                datanew[offset + jj * bmpWidth + ii + 2] = data[offset + jj * bmpWidth + ii + 2];
                                datanew[offset + jj * bmpWidth + ii + 3] = data[offset + jj * bmpWidth + ii + 3];
                            }
                        }
                    }
                }
                // The bitmap is rebuilt from the processed bytes and replaces the caller's bitmap
                // through the ref parameter; Image.FromStream reads the BMP header written by
                // Save.
                MemoryStream wm1 = new MemoryStream(datanew, 0, (int)wm.Length);
                bitmapEffect = ((Bitmap)Image.FromStream(wm1));
                data = null;
                datanew = null;
                wm1 = null;
            }
            else if (effect == enumEffect.unnoise1 || effect == enumEffect.unnoise2)
            {
                MemoryStream wm = new MemoryStream();

                bitmapEffect.Save(wm, ImageFormat.Bmp);

                byte[] data = wm.ToArray();
                byte[] datanew = new byte[wm.Length];
                fixed (byte* ptr = &data[0])
                {
                    FormView.BITMAPFILEHEADER* bmfh = (FormView.BITMAPFILEHEADER*)ptr;
                    FormView.BITMAPINFOHEADER* bmih = (FormView.BITMAPINFOHEADER*)(ptr + sizeof(FormView.BITMAPFILEHEADER));

                    int offset = (int)bmfh->bfOffBits; // ビットマップデータの開始位置
                    int bmpWidth = bmih->biWidth * 4; // データ幅は4の倍数
                    int bmpHeight = bmih->biHeight;

                    for (int jj = 0; jj < offset; jj++)
                    {
                        datanew[jj] = data[jj];
                    }

                    for (int ii = 0; ii < bmpWidth - 4; ii += 4)
                    {
                        for (int jj = 0; jj < bmpHeight; jj++)
                        {
                            if (3 < ii && ii < (bmpWidth - 8) && 0 < jj && jj < (bmpHeight - 1))
                            {
                                // Fresh 3x3 windows per channel for each pixel; GetMedian sorts
                                // them in place.
                                int[] rArray = new int[9];
                                int[] gArray = new int[9];
                                int[] bArray = new int[9];
                                bArray[0] = data[offset + ((jj - 1) * bmpWidth) + (ii - 4)];
                                bArray[1] = data[offset + ((jj - 1) * bmpWidth) + (ii)];
                                bArray[2] = data[offset + ((jj - 1) * bmpWidth) + (ii + 4)];
                                bArray[3] = data[offset + ((jj) * bmpWidth) + (ii - 4)];
                                bArray[4] = data[offset + ((jj) * bmpWidth) + (ii)];
                                bArray[5] = data[offset + ((jj) * bmpWidth) + (ii + 4)];
                                bArray[6] = data[offset + ((jj + 1) * bmpWidth) + (ii - 4)];
                                bArray[7] = data[offset + ((jj + 1) * bmpWidth) + (ii)];
                                bArray[8] = data[offset + ((jj + 1) * bmpWidth) + (ii + 4)];

                                gArray[0] = data[offset + ((jj - 1) * bmpWidth) + (ii - 4 + 1)];
                                gArray[1] = data[offset + ((jj - 1) * bmpWidth) + (ii + 1)];
                                gArray[2] = data[offset + ((jj - 1) * bmpWidth) + (ii + 4 + 1)];
                                gArray[3] = data[offset + ((jj) * bmpWidth) + (ii - 4 + 1)];
                                gArray[4] = data[offset + ((jj) * bmpWidth) + (ii + 1)];
                                gArray[5] = data[offset + ((jj) * bmpWidth) + (ii + 4 + 1)];
                                gArray[6] = data[offset + ((jj + 1) * bmpWidth) + (ii - 4 + 1)];
                                gArray[7] = data[offset + ((jj + 1) * bmpWidth) + (ii + 1)];
                                gArray[8] = data[offset + ((jj + 1) * bmpWidth) + (ii + 4 + 1)];

                                rArray[0] = data[offset + ((jj - 1) * bmpWidth) + (ii - 4 + 2)];
                                rArray[1] = data[offset + ((jj - 1) * bmpWidth) + (ii + 2)];
                                rArray[2] = data[offset + ((jj - 1) * bmpWidth) + (ii + 4 + 2)];
                                rArray[3] = data[offset + ((jj) * bmpWidth) + (ii - 4 + 2)];
                                rArray[4] = data[offset + ((jj) * bmpWidth) + (ii + 2)];
                                rArray[5] = data[offset + ((jj) * bmpWidth) + (ii + 4 + 2)];
                                rArray[6] = data[offset + ((jj + 1) * bmpWidth) + (ii - 4 + 2)];
                                rArray[7] = data[offset + ((jj + 1) * bmpWidth) + (ii + 2)];
                                rArray[8] = data[offset + ((jj + 1) * bmpWidth) + (ii + 4 + 2)];

                                if (effect == enumEffect.unnoise1)
                                {
                                    // Light denoise: average of the pixel and its 3x3 median.
                                    datanew[offset + jj * bmpWidth + ii] = (byte)((data[offset + jj * bmpWidth + ii] + GetMedian(ref bArray)) / 2);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)((data[offset + jj * bmpWidth + ii + 1] + GetMedian(ref gArray)) / 2);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)((data[offset + jj * bmpWidth + ii + 2] + GetMedian(ref rArray)) / 2);
                                }
                                else if (effect == enumEffect.unnoise2)
                                {
                                    // Strong denoise: the 3x3 median alone.
                                    datanew[offset + jj * bmpWidth + ii] = (byte)GetMedian(ref bArray);
                                    datanew[offset + jj * bmpWidth + ii + 1] = (byte)GetMedian(ref gArray);
                                    datanew[offset + jj * bmpWidth + ii + 2] = (byte)GetMedian(ref rArray);
                                }
                                // Alpha is kept as in the source.
                                datanew[offset + jj * bmpWidth + ii + 3] = data[offset + jj * bmpWidth + ii + 3];
                            }
                            else
                            {
                                datanew[offset + jj * bmpWidth + ii] = data[offset + jj * bmpWidth + ii];
                                datanew[offset + jj * bmpWidth + ii + 1] = data[offset + jj * bmpWidth + ii + 1];
                                datanew[offset + jj * bmpWidth + ii + 2] = data[offset + jj * bmpWidth + ii + 2];
                                datanew[offset + jj * bmpWidth + ii + 3] = data[offset + jj * bmpWidth + ii + 3];
                            }
                        }
                    }
                }
                MemoryStream wm1 = new MemoryStream(datanew, 0, (int)wm.Length);
                bitmapEffect = ((Bitmap)Image.FromStream(wm1));
                data = null;
                datanew = null;
                wm1 = null;
            }
            else if (effect == enumEffect.twovalue || effect == enumEffect.dislight
                || effect == enumEffect.gray)
            {
                MemoryStream wm = new MemoryStream();

                bitmapEffect.Save(wm, ImageFormat.Bmp);

                byte[] data = wm.ToArray();
                byte[] datanew = new byte[wm.Length];
                fixed (byte* ptr = &data[0])
                {
                    FormView.BITMAPFILEHEADER* bmfh = (FormView.BITMAPFILEHEADER*)ptr;
                    FormView.BITMAPINFOHEADER* bmih = (FormView.BITMAPINFOHEADER*)(ptr + sizeof(FormView.BITMAPFILEHEADER));

                    int offset = (int)bmfh->bfOffBits; // ビットマップデータの開始位置
                    int dataWidth = bmih->biWidth * 4; // 1ピクセル当たり4byte
                    int dataHeight = bmih->biHeight;

                    //ヘッダ部分はそのままコピー
                    for (int jj = 0; jj < offset; jj++)
                    {
                        datanew[jj] = data[jj];
                    }

                    // Threshold effect: a global mean brightness is estimated first, then every
                    // pixel becomes pure white or black.
                    if (effect == enumEffect.twovalue)
                    {
                        //二値化

                        long total = 0; //輝度の合計


                        // Samples every fifth row and every fifth pixel (20 bytes), adding blue,
                        // green and red.
                        for (int jj = 0; jj < dataHeight; jj += 5) // 5行おき
                        {
                            for (int ii = 0; ii < dataWidth - 4; ii += 20) // 5ピクセルおき
                            {
                                total += data[offset + jj * dataWidth + ii];
                                total += data[offset + jj * dataWidth + ii + 1];
                                total += data[offset + jj * dataWidth + ii + 2];
                            }
                        }
                        // Divides by the approximate number of samples, so total becomes a mean of
                        // B+G+R (0..765). Example: 800 px wide (3200 bytes) and 1000 rows gives
                        // about 159.8*200 samples.
                        total = (int)(total / ((dataWidth - 4) / 20d * (dataHeight / 5)));

                        for (int ii = 0; ii < dataWidth - 4; ii += 4) // BGR
                        {
                            for (int jj = 0; jj < dataHeight; jj++)
                            {
                                {
                                    // Sum of the three channels, on the same 0..765 scale as the
                                    // threshold.
                                    int gray = data[offset + jj * dataWidth + ii];
                                    gray += data[offset + jj * dataWidth + ii + 1];
                                    gray += data[offset + jj * dataWidth + ii + 2];

                                    //輝度の合計から得た平均値よりも大きい輝度なら白、そうでないなら黒と2値化する
                                    if (gray > total)
                                    {
                                        // Above the mean goes white, at or below goes black, with
                                        // all three channels set alike.
                                        gray = 255;
                                    }
                                    else
                                    {
                                        gray = 0;
                                    }
                                    datanew[offset + jj * dataWidth + ii] = (byte)(gray);
                                    datanew[offset + jj * dataWidth + ii + 1] = (byte)(gray);
                                    datanew[offset + jj * dataWidth + ii + 2] = (byte)(gray);
                                    datanew[offset + jj * dataWidth + ii + 3] = data[offset + jj * dataWidth + ii + 3];
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int ii = 0; ii < dataWidth - 4; ii += 4) // BGR
                        {
                            for (int jj = 0; jj < dataHeight; jj++)
                            {
                                int b = data[offset + jj * dataWidth + ii];
                                int g = data[offset + jj * dataWidth + ii + 1];
                                int r = data[offset + jj * dataWidth + ii + 2];

                                if (effect == enumEffect.dislight)
                                {
                                    int ih;
                                    int iv;
                                    int isat;

                                    RGBtoHSI(r, g, b, out ih, out isat, out iv);
                                    iv = 255 - iv;
                                    HSItoRGB(ih, isat, iv, out r, out g, out b);
                                }
                                else if (effect == enumEffect.gray)
                                {
                                    double y2;
                                    double u2;
                                    double v2;

                                    // Greyscale: luminance with zero colour difference, so all
                                    // three channels become (int)y.
                                    RGBtoY(r, g, b, out y2);
                                    u2 = 0d;
                                    v2 = 0d;
                                    YUVtoRGB(y2, u2, v2, out r, out g, out b);
                                }
                                // Written back in B, G, R order with alpha kept.
                                datanew[offset + jj * dataWidth + ii] = (byte)(b);
                                datanew[offset + jj * dataWidth + ii + 1] = (byte)(g);
                                datanew[offset + jj * dataWidth + ii + 2] = (byte)(r);
                                datanew[offset + jj * dataWidth + ii + 3] = data[offset + jj * dataWidth + ii + 3];
                            }
                        }
                    }
                }

                MemoryStream wm1 = new MemoryStream(datanew, 0, (int)wm.Length);
                bitmapEffect = ((Bitmap)Image.FromStream(wm1));
                data = null;
                datanew = null;
                wm1 = null;
            }
        }

        // 終了する
        private void Terminate()
        {
            // Shutdown path used by Escape, the quit menu, the last-page question and failed
            // opens. It stops the input timers, asks the reader to stop, waits for it, deletes the
            // cache folder, then closes the form and exits the application.
            Cursor.Current = Cursors.Default;

            timerLeft.Stop();
            timerRight.Stop();
            if (imagelist != null)
            {
                imagelist.SetThreadStop();
            }

            // 先読みスレッドの終了を待つ
            if(readThread != null)
            {
                // Join happens only when the thread's state is exactly Running; a reader in any
                // other state, such as sleeping, is not waited for.
                if (readThread.ThreadState == System.Threading.ThreadState.Running)
                {
                    readThread.Join();
                }
            }

            // キャッシュフォルダの削除
            try
            {
                // Same cache folder Open clears; errors are ignored.
                string strCacheFolder = System.IO.Path.GetTempPath() + "ComicBrowser\\";

                if (System.IO.Directory.Exists(strCacheFolder))
                {
                    System.IO.Directory.Delete(strCacheFolder, true);
                }
                strCacheFolder = null;
            }
            catch
            {
            }

            Close();
            System.Windows.Forms.Application.Exit();
        }
        // 指定された栞がまだ追加されていないか？
        private bool IsBookmarkExist(int StartPage, string FullPathName)
        {
            // Duplicate check over the ten newest entries only (the loop stops after Count-10).
            // With Count 15 it checks indexes 14 down to 5.
            bool result = false;
            if (bookmarks != null)
            {
                for (int ii = bookmarks.Count - 1; ii >= 0 && ii > bookmarks.Count - 11; ii--)
                {
                    if (((myBookmark)(bookmarks[ii])).StartPage == StartPage &&
                        ((myBookmark)(bookmarks[ii])).FullPathName == FullPathName)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }
        // 指定された栞を開く
        private void OpenBookmark(int bookmarkNo)
        {
            // Opens a bookmark by its menu slot, where 1 is the newest. The loop ends with ii =
            // Count - bookmarkNo, e.g. 7 bookmarks and slot 3 gives index 4.
            myBookmark book = null;
            int ii;
            int count = 1;
            for (ii = bookmarks.Count - 1; ii >= 0; ii--)
            {
                if (count == bookmarkNo)
                {
                    break;
                }
                count++;
            }
            book = (myBookmark)(bookmarks[ii]);
            // The current file and page are kept so Open can return here if the bookmarked file
            // fails.
            beforeOpenFileName = imagelist.TargetName;
            beforePosition = imagelist.GetCurrentPosition();
            // Bookmarks store 1-based pages, while Open expects a 0-based index.
            Open(book.FullPathName, book.StartPage - 1);
        }
        // しおりの追加をクリックされたら
        private void bookmarkNew_Click(object sender, System.EventArgs e)
        {
            // Page numbers are stored 1-based. Only a new page/file pair is added.
            if (!IsBookmarkExist(imagelist.GetCurrentPosition() + 1, imagelist.TargetName))
            {
                // Appended at the end, which makes it the newest bookmark.
                bookmarks.Add(new myBookmark(imagelist.GetCurrentPosition() + 1,
                    imagelist.IsArchive, imagelist.TargetName));
                // 同じファイルをブックマークしている場合には削除する
                string wfullpathname = ((myBookmark)(bookmarks[bookmarks.Count - 1])).FullPathName;
                // Older bookmarks for the same path are removed, so each file keeps only its
                // newest bookmark.
                for (int ii = bookmarks.Count - 2; ii >= 0; ii--)
                {
                    if (((myBookmark)(bookmarks[ii])).FullPathName == wfullpathname)
                    {
                        bookmarks.RemoveAt(ii);
                    }
                }
                // Persisted immediately; SaveBookmark saves nothing while mouseLock is held.
                SaveBookmark();
            }
        }
        // しおりの全削除をクリックされたら
        private void bookmarkDeleteAll_Click(object sender, System.EventArgs e)
        {
            // Clears the in-memory list; SaveBookmark then deletes all ten saved keys.
            bookmarks.Clear();
            SaveBookmark();
        }
        // 前のページクリック
        private void menuGoPrevious_Click(object sender, System.EventArgs e)
        {
            // Steps back one or two pages depending on the current spread; the same rule as a
            // right click at the top.
            if (!mouseLock)
            {
                mouseLock = true;
                int wIndex;
                if (twoPageView)
                {
                    wIndex = imagelist.GetPreviousPosition(2,twoPage);
                }
                else
                {
                    wIndex = imagelist.GetPreviousPosition(1,twoPage);
                }
                action = enumAction.moveprev;
                LoadImage(wIndex);
                mouseLock = false;
            }
        }

        private void menuGoPrevious1_Click(object sender, EventArgs e)
        {
            if (!mouseLock)
            {
                mouseLock = true;
                // Always steps back exactly one image, ignoring the two-page layout, so a spread
                // can be shifted by one page.
                int wIndex = imagelist.GetPreviousPosition(1, enumTwoPage.none);
                action = enumAction.moveprev;
                LoadImage(wIndex);
                mouseLock = false;
            }
        }

        private void menuGoNext1_Click(object sender, EventArgs e)
        {
            if (!mouseLock)
            {
                mouseLock = true;
                // Always steps forward one image. No end-of-list question is asked here.
                int wIndex = imagelist.GetNextPosition(1);
                action = enumAction.movenext;
                LoadImage(wIndex);
                mouseLock = false;
            }
        }
        // 終了をクリック
        private void menuQuit_Click(object sender, System.EventArgs e)
        {
            // Quits immediately without asking.
            Terminate();
        }
        // ファイルを開く
        private void menuOpen_Click(object sender, System.EventArgs e)
        {
            if (!mouseLock)
            {
                mouseLock = true;
                // The current file is kept as the fallback before the dialog opens.
                beforeOpenFileName = imagelist.TargetName;
                beforePosition = imagelist.GetCurrentPosition();
                Open(string.Empty,-1);
                mouseLock = false;
            }
        }
        // 拡大クリック
        private void menuZoomUp_Click(object sender, System.EventArgs e)
        {
            if (!mouseLock)
            {
                mouseLock = true;
                // The menu caps zoom at 3.0, while the keys and wheel allow up to 5.0.
                if (zoomValue < 3.0f)
                {
                    zoomValue += 0.05f;
                    action = enumAction.zoomup;
                    LoadImage(imagelist.GetCurrentPosition());
                }
                mouseLock = false;
            }
        }
        // 縮小クリック
        private void menuZoomDown_Click(object sender, System.EventArgs e)
        {
            if (!mouseLock)
            {
                mouseLock = true;
                // Step down to a 0.5 floor; zoomdown keeps or edge-aligns the current offset.
                if (zoomValue > 0.5f)
                {
                    zoomValue -= 0.05f;
                    action = enumAction.zoomdown;
                    LoadImage(imagelist.GetCurrentPosition());
                }
                mouseLock = false;
            }
        }
        // 拡大縮小を元に戻す
        private void menuZoomOriginal_Click(object sender, System.EventArgs e)
        {
            if (!mouseLock)
            {
                mouseLock = true;
                // Reloads at scale 1. action stays normal, so the image is placed at its default
                // position.
                zoomValue = 1.0f;
                LoadImage(imagelist.GetCurrentPosition());
                mouseLock = false;
            }
        }
        // 壁紙に設定
        private void menuWallPaper_Click(object sender, System.EventArgs e)
        {
            // Saves the visible part of the displayed image as a BMP next to the executable and
            // sets it as a centred wallpaper.
            int pLeft;
            int pTop;

            // A picture scrolled above the form's top gives a positive source offset, e.g.
            // pictureView.Top = -300 gives pTop = 300.
            if (pictureView.Top < Top)
            {
                pTop = Top - pictureView.Top;
            }
            else
            {
                pTop = 0;
            }
            int pHeight;
            // Crop height is the screen height when the picture is taller, otherwise the whole
            // picture height (this.h).
            if (Height < pictureView.Height)
            {
                pHeight = Height;
            }
            else
            {
                pHeight = this.h;
            }
            // Horizontal offset and width follow the same rules as the vertical ones.
            if (pictureView.Left < Left)
            {
                pLeft = Left - pictureView.Left;
            }
            else
            {
                pLeft = 0;
            }
            int pWidth;
            if (Width < pictureView.Width)
            {
                pWidth = Width;
            }
            else
            {
                pWidth = this.w;
            }

            Cursor.Current = Cursors.WaitCursor;

            // The file goes into the folder of the running assembly and is overwritten on each
            // use.
            Assembly myAssem = Assembly.GetExecutingAssembly();
            FileInfo myFI = new FileInfo(myAssem.Location);
            string filename = Path.Combine(Path.GetDirectoryName(myFI.FullName), "ComicBrowserWallpaper.bmp");

            // 必要な部分だけだす。
            Bitmap wbitmapswp = new Bitmap(pWidth, pHeight);
            // Copies the visible rectangle one-to-one in pixels; the interpolation mode matters
            // only if scaling occurs.
            Graphics gr = Graphics.FromImage(wbitmapswp);
            gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gr.DrawImage(pictureView.Image, new Rectangle(0, 0, pWidth, pHeight),
                new Rectangle(pLeft, pTop, pWidth , pHeight) ,GraphicsUnit.Pixel);
            wbitmapswp.Save(filename, ImageFormat.Bmp);
            // The wallpaper helper gets the saved file path and centred placement.
            myWallpaper.SetWallpaper(filename, WallpaperLocation.Center);
            gr.Dispose();

            Cursor.Current = Cursors.Default;

            // アイコンを透明化する

            if (myTransparentDesktopIcon.Set() == false)
            {
                // The result message depends on myTransparentDesktopIcon.Set; a false result gets
                // a failure message.
                MessageBox.Show("透明化に失敗しました。");
            }
            else
            {
                MessageBox.Show("壁紙を変更しました。", "Comic Browser",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        // 回転なし
        private void menuRotateNone_Click(object sender, System.EventArgs e)
        {
            // SetRotate also clears the mirror flip, so choosing any rotation drops the flip.
            SetRotate(enumRotate.None);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 左に９０度
        private void menuRotateLeft90_Click(object sender, System.EventArgs e)
        {
            SetRotate(enumRotate.Left90);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 右に９０度
        private void menuRotateRight90_Click(object sender, System.EventArgs e)
        {
            SetRotate(enumRotate.Right90);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // １８０度回す
        private void menuRotateLeft180_Click(object sender, System.EventArgs e)
        {
            SetRotate(enumRotate.Left180);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 左右反転
        private void menuReverse_Click(object sender, System.EventArgs e)
        {
            // Toggles the flip based on the current check mark, then rebuilds the view.
            if (menuReverse.Checked)
            {
                SetReverse(enumReverse.None);
            }
            else
            {
                SetReverse(enumReverse.Reverse);
            }
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 表示モード　大きな画像のみ高さに合わせる
        private void menuViewFitToHeightLargeOnly_Click(object sender, System.EventArgs e)
        {
            // Each view-mode handler calls SetView (which resets zoom to 1), then rebuilds the
            // page.
            SetView(enumView.FitToHeightLargeOnly);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 表示モード　高さに合わせる
        private void menuViewFitToHeight_Click(object sender, System.EventArgs e)
        {
            SetView(enumView.FitToHeight);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 表示モード　幅に合わせる
        private void menuViewFitToWidth_Click(object sender, System.EventArgs e)
        {
            SetView(enumView.FitToWidth);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 表示モード　原寸大
        private void menuViewOriginal_Click(object sender, System.EventArgs e)
        {
            SetView(enumView.Original);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 表示モード　画面サイズに合わせる
        private void menuViewFitToScreen_Click(object sender, System.EventArgs e)
        {
            SetView(enumView.FitToScreen);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // スクロールモード　ページ単位
        private void menuScrollByPage_Click(object sender, System.EventArgs e)
        {
            // The scroll mode only changes the step sizes; SetScroll applies them at once and no
            // reload is needed.
            SetScroll(enumScroll.Page);
        }
        // スクロールモード　半ページ単位
        private void menuScrollByHalf_Click(object sender, System.EventArgs e)
        {
            SetScroll(enumScroll.Half);
        }
        // スクロールモード　スクロールユニット単位
        private void menuScrollByLittle_Click(object sender, System.EventArgs e)
        {
            SetScroll(enumScroll.Little);
        }
        // 二ページ表示の際に次ページを右側に表示（左開き等）
        private void menuNextPageRight_Click(object sender, System.EventArgs e)
        {
            // The reading direction changes how pairs are composed and placed, so the page is
            // rebuilt.
            SetNextPage(enumNextPage.Right);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 二ページ表示の際に次ページを左側に表示（右開き等）
        private void menuNextPageLeft_Click(object sender, System.EventArgs e)
        {
            SetNextPage(enumNextPage.Left);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 二ページ同時表示無
        private void menu2pageNone_Click(object sender, System.EventArgs e)
        {
            // Layout changes go through SetTwoPage (which resets zoom) and then reload the current
            // position.
            SetTwoPage(enumTwoPage.none);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 単ページ同時表示（同じ画像を横に並べる）
        private void menu2pageSame_Click(object sender, System.EventArgs e)
        {
            SetTwoPage(enumTwoPage.same);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 単ページ表示（画像を中央で切って縦に繋げ直す）
        private void menu2pageCutJoin_Click(object sender, System.EventArgs e)
        {
            SetTwoPage(enumTwoPage.cutjoin);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 二ページ同時表示
        private void menu2page2_Click(object sender, System.EventArgs e)
        {
            SetTwoPage(enumTwoPage.two);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 二ページ表示　自動判別
        private void menu2pageAuto_Click(object sender, System.EventArgs e)
        {
            SetTwoPage(enumTwoPage.auto);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 低画質
        private void menuQualityLow_Click(object sender, System.EventArgs e)
        {
            // The quality value is used as an InterpolationMode in LoadImage, so the page is
            // rebuilt.
            SetQuality(enumQuality.low);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 通常
        private void menuQualityNormal_Click(object sender, System.EventArgs e)
        {
            SetQuality(enumQuality.normal);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 高画質（滑らか）
        private void menuQualityHighSmooth_Click(object sender, System.EventArgs e)
        {
            SetQuality(enumQuality.highSmooth);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 高画質（シャープ）
        private void menuQualityHighSharp_Click(object sender, System.EventArgs e)
        {
            SetQuality(enumQuality.highSharp);
            LoadImage(imagelist.GetCurrentPosition());
        }
        // 背景色　黒
        private void menuBackColorBlack_Click(object sender, System.EventArgs e)
        {
            // No reload: the form and picture background are set directly, then the form is
            // repainted.
            SetBackColor(enumBackColor.black);
            BackColor = Color.Black;
			pictureView.BackColor = Color.Black;
            Refresh();
        }
        // 背景色　白
        private void menuBackColorWhite_Click(object sender, System.EventArgs e)
        {
            SetBackColor(enumBackColor.white);
            BackColor = Color.White;
			pictureView.BackColor = Color.White;
            Refresh();
        }
        // 上下の余白を非表示にする
        private void menuHeaderHide_Click(object sender, System.EventArgs e)
        {
            // Toggles header cropping from the current check mark, then rebuilds.
            if (menuHeaderHide.Checked)
            {
                SetHeaderHide(enumHeaderHide.False);
            }
            else
            {
                SetHeaderHide(enumHeaderHide.True);
            }
            LoadImage(imagelist.GetCurrentPosition());
        }
        // バージョン情報
        private void menuVersion_Click(object sender, System.EventArgs e)
        {
            // Modal version dialog.
            FormVersion wForm = new FormVersion();
            wForm.ShowDialog();
            wForm = null;
        }
        // 詳細設定
        private void menuOption_Click(object sender, System.EventArgs e)
        {
            // FormOption receives this form and may change paramCacheOn and other public fields;
            // cacheOn is compared afterwards.
            paramCacheOn = cacheOn;
            FormOption wForm = new FormOption(susieIF,this);
            wForm.ShowDialog();
            wForm = null;
            if (cacheOn != paramCacheOn)
            {
                cacheOn = paramCacheOn;
                // Caching off: the reader is signalled to stop and given a fixed 200 ms; LoadImage
                // now decodes pages on demand.
                if (cacheOn == enumCacheOn.off)
                {
                    // キャッシュ処理を止める
                    imagelist.SetThreadStop();
                    Thread.Sleep(200);
                }
                else
                {
                    // キャッシュ処理を再開する
                    imagelist.SetThreadStart();
                    // 先読みスレッドを起動する
                    readThread = new Thread(new ThreadStart(imagelist.threadMethod));
                    readThread.Name = "readThread";
                    readThread.Start();
                }
            }
        }
        // 現在の設定を保存する
        private void menuSave_Click(object sender, System.EventArgs e)
        {
            // Stores the current display settings as integers. cacheCount, pageJumpUnit and the
            // other values set through FormOption are not written here.
            myConfigFile.SetConfigValue("view", (int)view);
            myConfigFile.SetConfigValue("scroll", (int)scroll);
            myConfigFile.SetConfigValue("scrollUnit", scrollUnit);
            myConfigFile.SetConfigValue("headerHide", (int)headerHide);
            myConfigFile.SetConfigValue("headerRatio", headerRatio);
            myConfigFile.SetConfigValue("backColor", (int)backColor);
            myConfigFile.SetConfigValue("quality", (int)quality);
            myConfigFile.SetConfigValue("nextPage", (int)nextPage);
            myConfigFile.SetConfigValue("twoPage", (int)twoPage);
            myConfigFile.SetConfigValue("cacheOn", (int)cacheOn);
            myConfigFile.SetConfigValue("havePriority", (int)havePriority);

            MessageBox.Show("設定を保存しました。",
                "Comic Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // 栞の状態を保存する
        private void SaveBookmark()
        {
            // Writes the newest ten bookmarks as bookmark1..bookmark10 and deletes unused keys. It
            // does nothing while mouseLock is held.
            if (!mouseLock)
            {
                string key = null;
                mouseLock = true;
                int startNo = 0;
                int count = 0;
                // Keeps the newest ten, e.g. 13 bookmarks gives startNo 3, and indexes 3..12 are
                // saved oldest first.
                if (bookmarks.Count > 10)
                {
                    startNo = bookmarks.Count - 10;
                }

                for (int ii = startNo; ii < startNo + 10 && ii < bookmarks.Count ; ii++)
                {
                    count++;
                    key = "bookmark" + count.ToString();
                    myConfigFile.SetConfigValue(key, ((myBookmark)bookmarks[ii]).GetSaveString());
                }
                // Keys above the saved count are deleted, so GetConfig's read loop stops at the
                // right place.
                if (count < 10)
                {
                    for (int ii = count + 1; ii <= 10; ii++)
                    {
                        key = "bookmark" + ii.ToString();
                        myConfigFile.DeleteConfigValue(key);
                    }
                }
                mouseLock = false;
            }
        }
        // ファイルから設定を読み込み、設定値に反映させる
        private void GetConfig()
        {
            // IniファイルからView値を取得して登録
            int tempValue = myConfigFile.GetConfigValueInt("view");
            // Pattern for the enum settings: start from the default, then accept the stored
            // integer only if it is a defined value of the enum. Unknown numbers fall back to the
            // default.
            view = enumView.FitToHeightLargeOnly;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumView")))
            {
                if (configValue == tempValue)
                {
                    view = (enumView)tempValue;
                    break;
                }
            }
            // Syncs the menu check marks; SetView also resets zoom.
            SetView(view);

            // Scroll
            tempValue = myConfigFile.GetConfigValueInt("scroll");
            scroll = enumScroll.Page;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumScroll")))
            {
                if (configValue == tempValue)
                {
                    scroll = (enumScroll)tempValue;
                    break;
                }
            }
            SetScroll(scroll);

            // １ユニットのスクロール量
            tempValue = myConfigFile.GetConfigValueInt("scrollUnit");
            // Only positive values replace the default of 10.
            scrollUnit = 10;
            if (tempValue > 0)
            {
                scrollUnit = tempValue;
            }

            // Header
            tempValue = myConfigFile.GetConfigValueInt("headerHide");
            headerHide = enumHeaderHide.False;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumHeaderHide")))
            {
                if (configValue == tempValue)
                {
                    headerHide = (enumHeaderHide)tempValue;
                    break;
                }
            }
            SetHeaderHide(headerHide);

            float tempFloat = myConfigFile.GetConfigValueFloat("headerRatio");
            // Only values strictly between 0 and 1 replace 0.05.
            headerRatio = 0.05f;
            if (tempFloat > 0.0f && tempFloat < 1.0f)
            {
                headerRatio = tempFloat;
            }

            // Quality
            tempValue = myConfigFile.GetConfigValueInt("quality");
            quality = enumQuality.normal;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumQuality")))
            {
                if (configValue == tempValue)
                {
                    quality = (enumQuality)tempValue;
                    break;
                }
            }
            SetQuality(quality);


            tempValue = myConfigFile.GetConfigValueInt("nextPage");
            nextPage = enumNextPage.Left;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumNextPage")))
            {
                if (configValue == tempValue)
                {
                    nextPage = (enumNextPage)tempValue;
                    break;
                }
            }
            SetNextPage(nextPage);

            tempValue = myConfigFile.GetConfigValueInt("twoPage");
            twoPage = enumTwoPage.none;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumTwoPage")))
            {
                if (configValue == tempValue)
                {
                    twoPage = (enumTwoPage)tempValue;
                    break;
                }
            }
            SetTwoPage(twoPage);

            tempValue = myConfigFile.GetConfigValueInt("cacheOn");
            // No Set call here because no menu shows this value.
            cacheOn = enumCacheOn.on;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumCacheOn")))
            {
                if (configValue == tempValue)
                {
                    cacheOn = (enumCacheOn)tempValue;
                    break;
                }
            }
            tempValue = myConfigFile.GetConfigValueInt("cacheCount");
            // Values outside 6..20 fall back to 10.
            if (tempValue < 6 || tempValue > 20)
            {
                cacheCount = 10;
            }
            else
            {
                cacheCount = tempValue;
            }

            tempValue = myConfigFile.GetConfigValueInt("pageJumpUnit");
            if (tempValue < 1 || tempValue > 50)
            {
                pageJumpUnit = 10;
            }
            else
            {
                pageJumpUnit = tempValue;
            }

            // 栞ファイルを設定する
            string key = null; // 栞の設定なので、bookmarkで開始する
            // Reads bookmark1, bookmark2, … and stops at the first missing key (null), so a gap
            // hides all later entries.
            for (int ii = 1; ii <= 10; ii++)
            {
                key = "bookmark" + ii.ToString();
                string wstring = myConfigFile.GetConfigValueString(key);
                if (wstring == null)
                {
                    break;
                }
                bookmarks.Add(new myBookmark(wstring));
            }
            tempFloat = myConfigFile.GetConfigValueFloat("autoPageInterval");
            // Sets the static interval; only values strictly between 0.5 and 30 are accepted,
            // otherwise 3.
            autoPageInterval = 3.0f;
            if (tempFloat > 0.5f && tempFloat < 30.0f)
            {
                autoPageInterval = tempFloat;
            }
            // エフェクトを設定する
            SetEffect(effect);
            // Only the values 1 and 0 are meaningful: 1 turns the reset on, anything else leaves
            // it off.
            tempValue = myConfigFile.GetConfigValueInt("initializeZoomRotate");
            if (tempValue != 0 && tempValue != 1)
            {
                initializeZoomRotate = false;
            }
            else if (tempValue == 1)
            {
                initializeZoomRotate = true;
            }
            else
            {
                initializeZoomRotate = false;
            }
            tempValue = myConfigFile.GetConfigValueInt("initializeEffect");
            if (tempValue != 0 && tempValue != 1)
            {
                initializeEffect = false;
            }
            else if (tempValue == 1)
            {
                initializeEffect = true;
            }
            else
            {
                initializeEffect = false;
            }

            // An empty or non-existent folder falls back to the application's startup folder.
            string pluginFolder = myConfigFile.GetConfigValueString("susiePluginFolder");
            if (pluginFolder == "")
            {
                susiePluginFolder = System.Windows.Forms.Application.StartupPath;
            }
            else if (System.IO.Directory.Exists(pluginFolder))
            {
                susiePluginFolder = pluginFolder;
            }
            else
            {
                susiePluginFolder = System.Windows.Forms.Application.StartupPath;
            }

            string linkname = myConfigFile.GetConfigValueString("linkName");
            if (linkname == "")
            {
                linkName = "ComicBrowser";
            }
            else
            {
                linkName = linkname;
            }

            tempFloat = myConfigFile.GetConfigValueFloat("contextMenuWait");
            // Values outside 0.05..1.0 fall back to 0.2.
            if (tempFloat < 0.05 || tempFloat > 1.0)
            {
                contextMenuWait = 0.2f;
            }
            else
            {
                contextMenuWait = tempFloat;
            }
            // Stored as text: "1" selects Susie, and anything else leaves Inner.
            string wstr = myConfigFile.GetConfigValueString("havePriority");
            havePriority = enumHavePriority.Inner;
            if (wstr == "0")
                havePriority = enumHavePriority.Inner;
            else if (wstr == "1")
                havePriority = enumHavePriority.Susie;

            // Only the field is set here; FormView_Activated calls SetBackColor after startup.
            tempValue = myConfigFile.GetConfigValueInt("backColor");
            backColor = enumBackColor.black;
            foreach (int configValue in
                Enum.GetValues(Type.GetType("ComicBrowser.enumBackColor")))
            {
                if (configValue == tempValue)
                {
                    backColor = (enumBackColor)tempValue;
                    break;
                }
            }
        }
        // Viewメニューのチェック状況と実際の設定を合わせる
        private void SetView(enumView View)
        {
            // Clears all five check marks and sets the one that matches; every mode change also
            // resets zoom to 1.
            view = View;
            menuViewFitToHeight.Checked = false;
            menuViewFitToHeightLargeOnly.Checked = false;
            menuViewFitToWidth.Checked = false;
            menuViewOriginal.Checked = false;
            menuViewFitToScreen.Checked = false;
            if (View == enumView.FitToHeight)
            {
                menuViewFitToHeight.Checked = true;
            }
            else if (View == enumView.FitToHeightLargeOnly)
            {
                menuViewFitToHeightLargeOnly.Checked = true;
            }
            else if (View == enumView.FitToWidth)
            {
                menuViewFitToWidth.Checked = true;
            }
            else if (View == enumView.Original)
            {
                menuViewOriginal.Checked = true;
            }
            else if (View == enumView.FitToScreen)
            {
                menuViewFitToScreen.Checked = true;
            }
            zoomValue = 1.0f;

        }
        // スクロールメニューのチェック状況と実際の設定を合わせる
        private void SetScroll(enumScroll Scroll)
        {
            // Also sets the step sizes from the current form size. When called from GetConfig, the
            // constructor has already sized the form to the screen.
            scroll = Scroll;
            if (Scroll == enumScroll.Page)
            {
                menuScrollByPage.Checked = true;
                menuScrollByHalf.Checked = false;
                menuScrollByLittle.Checked = false;
                scrollX = Width;
                scrollY = Height;
            }
            else if (Scroll == enumScroll.Half)
            {
                menuScrollByPage.Checked = false;
                menuScrollByHalf.Checked = true;
                menuScrollByLittle.Checked = false;
                scrollX = Width / 2;
                scrollY = Height / 2;
            }
            else if (Scroll == enumScroll.Little)
            {
                menuScrollByPage.Checked = false;
                menuScrollByHalf.Checked = false;
                menuScrollByLittle.Checked = true;
                scrollX = scrollUnit;
                scrollY = scrollUnit;
            }
        }
        // 回転メニューのチェック状況と実際の設定を合わせる
        private void SetRotate(enumRotate Rotate)
        {
            // One radio mark per rotation; the mirror flag is cleared at the end.
            rotate = Rotate;
            if (Rotate == enumRotate.None)
            {
                menuRotateNone.Checked = true;
                menuRotateLeft90.Checked = false;
                menuRotateRight90.Checked = false;
                menuRotateLeft180.Checked = false;
            }
            else if (Rotate == enumRotate.Left90)
            {
                menuRotateNone.Checked = false;
                menuRotateLeft90.Checked = true;
                menuRotateRight90.Checked = false;
                menuRotateLeft180.Checked = false;
            }
            else if (Rotate == enumRotate.Right90)
            {
                menuRotateNone.Checked = false;
                menuRotateLeft90.Checked = false;
                menuRotateRight90.Checked = true;
                menuRotateLeft180.Checked = false;
            }
            else if (Rotate == enumRotate.Left180)
            {
                menuRotateNone.Checked = false;
                menuRotateLeft90.Checked = false;
                menuRotateRight90.Checked = false;
                menuRotateLeft180.Checked = true;
            }
            // Any rotation choice, including none, drops the horizontal flip.
            SetReverse(enumReverse.None);
        }
        // 反転メニューのチェック状況と実際の設定を合わせる
        private void SetReverse(enumReverse Reverse)
        {
            // Updates the field and the single check mark of the toggle item.
            reverse = Reverse;
            if (Reverse == enumReverse.None)
            {
                menuReverse.Checked = false;
            }
            else if (Reverse == enumReverse.Reverse)
            {
                menuReverse.Checked = true;
            }
        }
        // ２ページ表示の際の次ページ位置メニューのチェック状況と実際の設定を合わせる
        private void SetNextPage(enumNextPage NextPage)
        {
            // Exactly one of the two direction items ends checked.
            nextPage = NextPage;
            if (NextPage == enumNextPage.Left)
            {
                menuNextPageLeft.Checked = true;
                menuNextPageRight.Checked = false;
            }
            else if (NextPage == enumNextPage.Right)
            {
                menuNextPageLeft.Checked = false;
                menuNextPageRight.Checked = true;
            }
        }
        // ２ページ同時表示のチェック状況と実際の設定を合わせる
        private void SetTwoPage(enumTwoPage TwoPage)
        {
            // Clears all layout marks, checks the chosen one and resets zoom to 1.
            twoPage = TwoPage;
            menu2pageNone.Checked = false;
            menu2pageSame.Checked = false;
            menu2pageCutJoin.Checked = false;
            menu2page2.Checked = false;
            menu2pageAuto.Checked = false;
            if (TwoPage == enumTwoPage.none)
            {
                menu2pageNone.Checked = true;
            }
            else if (TwoPage == enumTwoPage.same)
            {
                menu2pageSame.Checked = true;
            }
            else if (TwoPage == enumTwoPage.cutjoin)
            {
                menu2pageCutJoin.Checked = true;
            }
            else if (TwoPage == enumTwoPage.two)
            {
                menu2page2.Checked = true;
            }
            else if (TwoPage == enumTwoPage.auto)
            {
                menu2pageAuto.Checked = true;
            }
            zoomValue = 1.0f;
        }
        // 画質関係メニューのチェック状況と実際の設定を合わせる
        private void SetQuality(enumQuality Quality)
        {
            // One radio mark per quality level.
            quality = Quality;
            if (Quality == enumQuality.low)
            {
                menuQualityLow.Checked = true;
                menuQualityNormal.Checked = false;
                menuQualityHighSmooth.Checked = false;
                menuQualityHighSharp.Checked = false;
            }
            else if (Quality == enumQuality.normal)
            {
                menuQualityLow.Checked = false;
                menuQualityNormal.Checked = true;
                menuQualityHighSmooth.Checked = false;
                menuQualityHighSharp.Checked = false;
            }
            else if (Quality == enumQuality.highSmooth)
            {
                menuQualityLow.Checked = false;
                menuQualityNormal.Checked = false;
                menuQualityHighSmooth.Checked = true;
                menuQualityHighSharp.Checked = false;
            }
            else if (Quality == enumQuality.highSharp)
            {
                menuQualityLow.Checked = false;
                menuQualityNormal.Checked = false;
                menuQualityHighSmooth.Checked = false;
                menuQualityHighSharp.Checked = true;
            }
        }
        // ヘッダ非表示メニューのチェック状況と実際の設定を合わせる
        private void SetHeaderHide(enumHeaderHide HeaderHide)
        {
            // Mirrors the header-hide state onto its toggle item.
            headerHide = HeaderHide;
            if (HeaderHide == enumHeaderHide.True)
            {
                menuHeaderHide.Checked = true;
            }
            else if (HeaderHide == enumHeaderHide.False)
            {
                menuHeaderHide.Checked = false;
            }
        }
        // 背景色メニューのチェック状況と実際の設定を合わせる
        private void SetBackColor(enumBackColor BackColor)
        {
            // Updates the field and the two colour marks only; callers set the actual colours.
            backColor = BackColor;
            if (BackColor == enumBackColor.black)
            {
                menuBackColorBlack.Checked = true;
                menuBackColorWhite.Checked = false;
            }
            else if (BackColor == enumBackColor.white)
            {
                menuBackColorBlack.Checked = false;
                menuBackColorWhite.Checked = true;
            }
        }
        // エフェクトメニューのチェック状況と実際の設定を合わせる
        private void SetEffect(enumEffect Effect)
        {
            // All sixteen effect marks are cleared first, then the chosen one is checked.
            effect = Effect;
            menuEffectNone.Checked = false;
            menuEffectGray.Checked = false;
            menuEffectLightup.Checked = false;
            menuEffectLightdown.Checked = false;
            menuEffectNegaPosi.Checked = false;
            menuEffectSharp1.Checked = false;
            menuEffectSharp2.Checked = false;
            menuEffectCloud1.Checked = false;
            menuEffectCloud2.Checked = false;
            menuEffectUnnoise1.Checked = false;
            menuEffectUnnoise2.Checked = false;
            menuEffectTwovalue.Checked = false;
            menuEffectPastel.Checked = false;
            menuEffectDislight.Checked = false;
            menuEffectSepia.Checked = false;
            menuEffectCutcolor.Checked = false;
            switch (Effect)
            {
                case enumEffect.none:
                    menuEffectNone.Checked = true;
                    break;
                case enumEffect.gray:
                    menuEffectGray.Checked = true;
                    break;
                case enumEffect.lightup:
                    menuEffectLightup.Checked = true;
                    break;
                case enumEffect.lightdown:
                    menuEffectLightdown.Checked = true;
                    break;
                case enumEffect.negaposi:
                    menuEffectNegaPosi.Checked = true;
                    break;
                case enumEffect.sharp1:
                    menuEffectSharp1.Checked = true;
                    break;
                case enumEffect.sharp2:
                    menuEffectSharp2.Checked = true;
                    break;
                case enumEffect.cloud1:
                    menuEffectCloud1.Checked = true;
                    break;
                case enumEffect.cloud2:
                    menuEffectCloud2.Checked = true;
                    break;
                case enumEffect.unnoise1:
                    menuEffectUnnoise1.Checked = true;
                    break;
                case enumEffect.unnoise2:
                    menuEffectUnnoise2.Checked = true;
                    break;
                case enumEffect.twovalue:
                    menuEffectTwovalue.Checked = true;
                    break;
                case enumEffect.pastel:
                    menuEffectPastel.Checked = true;
                    break;
                case enumEffect.dislight:
                    menuEffectDislight.Checked = true;
                    break;
                case enumEffect.sepia:
                    menuEffectSepia.Checked = true;
                    break;
                case enumEffect.cutcolor:
                    menuEffectCutcolor.Checked = true;
                    break;
            }
        }
        // 指定位置までスクロールする処理
        private bool Scroll(enumDirection direction, int scrollSize)
        {
            // Moves pictureView by up to scrollSize pixels in one direction and snaps to the edge
            // when less remains. Returns true if it moved and false if already at that edge, which
            // callers use to decide on a page turn. The form's Top, Left, Bottom and Right are
            // compared with pictureView's client coordinates, valid while the form sits at (0,0).
            bool scrolled = false;
            switch (direction)
            {
                case enumDirection.up:
                    // 一番上までスクロールし終わっていない？
                    if (pictureView.Top < this.Top)
                    {
                        // 移動量分スクロールしても一番上まで行かない時は移動量分スクロールする
                        if (pictureView.Top < this.Top - scrollSize)
                        {
                            // Moves down by the full step while the top stays above the form's
                            // top; otherwise it snaps to 0, e.g. Top -250 with step 1080 becomes
                            // 0.
                            pictureView.Top = pictureView.Top + scrollSize;
                            scrolled = true;
                        }
                        else
                        {
                            pictureView.Top = this.Top;
                            scrolled = true;
                        }
                    }
                    break;
                case enumDirection.down:
                    // 一番下にスクロールし終わっていない？
                    if (this.Bottom < pictureView.Bottom)
                    {
                        // 一番下のスクロール量になった？
                        if (pictureView.Bottom - this.Bottom > scrollSize)
                        {
                            // A full step is taken while more than scrollSize is hidden below;
                            // otherwise the bottom is aligned, e.g. h 2160 on a 1080 screen gives
                            // Top = -1080.
                            pictureView.Top = pictureView.Top - scrollSize;
                            scrolled = true;
                        }
                        else
                        {
                            pictureView.Top = Height - this.h;
                            scrolled = true;
                        }
                    }
                    break;
                case enumDirection.left:
                    // 一番左までスクロールし終わっていない？
                    if (pictureView.Left < this.Left)
                    {
                        // 移動量分スクロールしても一番左まで行かない時は移動量分スクロールする
                        if (pictureView.Left + scrollSize < this.Left)
                        {
                            // Left scrolling moves the image rightwards, up to Left = 0.
                            pictureView.Left = pictureView.Left + scrollSize;
                            scrolled = true;
                        }
                        else
                        {
                            pictureView.Left = this.Left;
                            scrolled = true;
                        }
                    }
                    break;
                case enumDirection.right:
                    //  一番右にスクロールし終わっていない？
                    if (this.Right < pictureView.Right)
                    {
                        // 一番右のスクロール量になった？
                        if (pictureView.Right - this.Right > scrollSize)
                        {
                            // Right scrolling moves the image left; the final snap is Left = -(w -
                            // Width), putting the right edge of the image at the screen edge.
                            pictureView.Left = pictureView.Left - scrollSize;
                            scrolled = true;
                        }
                        else
                        {
                            pictureView.Left = -(this.w - Width);
                            scrolled = true;
                        }
                    }
                    break;
            }
            return scrolled;
        }
        private void FormView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Any key cancels automatic paging and the wheel counter, even when the lock prevents
            // handling the key.
            autoPage = false;
            mouseWheelCount = 0;
            if (!mouseLock)
            {
                mouseLock = true;
                int wIndex;
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        // Escape quits immediately without asking.
                        Terminate();
                        break;
                    case Keys.Left:
                        // スクロールして画像内移動する
                        if (Scroll(enumDirection.left, scrollX) == false)
                        {
                            // Left arrow: scroll first; at the edge, the page moves according to
                            // nextPage. With the next page on the right, left means back; with it
                            // on the left, left means forward.
                            wIndex = imagelist.GetCurrentPosition();
                            // 電子書籍等の左開き？
                            if (nextPage == enumNextPage.Right)
                            {
                                // 前の画像に戻る
                                if (twoPageView)
                                {
                                    wIndex = imagelist.GetPreviousPosition(2,twoPage);
                                }
                                else
                                {
                                    wIndex = imagelist.GetPreviousPosition(1,twoPage);
                                }
                                action = enumAction.moveprev;
                            }
                            // 日本コミックス等の右開き？
                            else if (nextPage == enumNextPage.Left)
                            {
                                // 次の画像へ進む
                                if (twoPageView)
                                {
                                    wIndex = imagelist.GetNextPosition(2);
                                }
                                else
                                {
                                    wIndex = imagelist.GetNextPosition(1);
                                }
                                // A forward step that lands below the current index counts as
                                // passing the end: Yes quits, No loads the wrapped position.
                                if (imagelist.GetCurrentPosition() > wIndex)
                                {
                                    if ( MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        Terminate();
                                        return;
                                    }
                                }
                                action = enumAction.movenext;
                            }
                            LoadImage(wIndex );
                        }
                        break;
                    case Keys.Right:
                        // スクロールして画像内移動する
                        if (Scroll(enumDirection.right, scrollX) == false)
                        {
                            // Right arrow mirrors the Left case: forward when the next page is on
                            // the right, back when it is on the left.
                            wIndex = imagelist.GetCurrentPosition();
                            // 電子書籍等の左開き？
                            if (nextPage == enumNextPage.Right)
                            {
                                // 次の画像へ進む
                                if (twoPageView)
                                {
                                    wIndex = imagelist.GetNextPosition(2);
                                }
                                else
                                {
                                    wIndex = imagelist.GetNextPosition(1);
                                }
                                if (imagelist.GetCurrentPosition() > wIndex)
                                {
                                    if ( MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        Terminate();
                                        return;
                                    }
                                }
                                action = enumAction.movenext;
                            }
                            // 日本コミックス等の右開き？
                            else if (nextPage == enumNextPage.Left)
                            {
                                // 前の画像に戻る
                                if (twoPageView)
                                {
                                    wIndex = imagelist.GetPreviousPosition(2,twoPage);
                                }
                                else
                                {
                                    wIndex = imagelist.GetPreviousPosition(1,twoPage);
                                }
                                action = enumAction.moveprev;
                            }
                            LoadImage(wIndex);
                        }
                        break;
                    case Keys.Down:
                        // スクロールして画像内移動する
                        this.Scroll(enumDirection.down, scrollY);
                        break;
                    case Keys.Up:
                        // スクロールして画像内移動する
                        this.Scroll(enumDirection.up, scrollY);
                        break;
                    case Keys.Space:
                        // Space behaves like a left click: one step in reading order, then the
                        // next page at the end.
                        bool scrolleddown = false;
                        // 一番下までスクロールしていたら、次の画像へ行く
                        switch (twoPage)
                        {
                            case enumTwoPage.none:
                                scrolleddown = Scroll(enumDirection.down, scrollY);
                                break;
                            case enumTwoPage.two:
                            case enumTwoPage.auto:
                                if (nextPage == enumNextPage.Left)
                                {
                                    scrolleddown = Scroll(enumDirection.left, scrollX);
                                }
                                else if (nextPage == enumNextPage.Right)
                                {
                                    scrolleddown = Scroll(enumDirection.right, scrollX);
                                }
                                break;
                            case enumTwoPage.same:
                            case enumTwoPage.cutjoin:
                                scrolleddown = Scroll(enumDirection.down, scrollY);
                                break;
                        }
                        if (scrolleddown==false)
                        {
                            int wIdx=0;
                            // 後ろから二枚目の場合には、終了メッセージを出してから次の画像を開く
                            if (twoPageView)
                            {
                                wIdx = imagelist.GetNextPosition(2);
                            }
                            else
                            {
                                wIdx = imagelist.GetNextPosition(1);
                            }
                            if (imagelist.GetCurrentPosition() > wIdx)
                            {
                                if ( MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    Terminate();
                                    return;
                                }
                            }
                            action = enumAction.movenext;
                            LoadImage(wIdx);
                        }
                        break;
                    case Keys.C:
                        // 拡大縮小をオリジナルに戻して再表示
                        zoomValue = 1.0f;
                        LoadImage(imagelist.GetCurrentPosition());
                        break;
                    case Keys.Z:
                        // 拡大
                        if (zoomValue < 5.0f)
                        {
                            zoomValue += 0.05f;
                            action = enumAction.zoomup;
                            LoadImage(imagelist.GetCurrentPosition());
                        }
                        break;
                    case Keys.X:
                        // 縮小
                        if (zoomValue > 0.5f)
                        {
                            zoomValue -= 0.05f;
                            action = enumAction.zoomdown;
                            LoadImage(imagelist.GetCurrentPosition());
                        }
                        break;
                    case Keys.O:
                        // ファイルを開く
                        beforeOpenFileName = imagelist.TargetName;
                        beforePosition = imagelist.GetCurrentPosition();
                        Open(string.Empty,-1);
                        break;
                    case Keys.N:
                        // 指定枚数進む
                        int idx = imagelist.GetNextPosition(pageJumpUnit);
                        if (imagelist.GetCurrentPosition() > idx)
                        {
                            if (MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                == DialogResult.Yes)
                            {
                                Terminate();
                                return;
                            }
                            idx = 0;
                        }
                        imagelist.SetCurrentPosition(idx);
                        LoadImage(idx);
                        break;
                    case Keys.B:
                        // 指定枚数戻る
                        int idx2 = imagelist.GetPreviousPosition(pageJumpUnit,enumTwoPage.none);
                        imagelist.SetCurrentPosition(idx2);
                        LoadImage(idx2);
                        break;
                    case Keys.V:
                        // 表示モードを切り替える
                        if (view == enumView.FitToHeightLargeOnly)
                        {
                            SetView(enumView.FitToHeight);
                        }
                        else if (view == enumView.FitToHeight)
                        {
                            SetView(enumView.FitToWidth);
                        }
                        else if (view == enumView.FitToWidth)
                        {
                            SetView(enumView.Original);
                        }
                        else if (view == enumView.Original)
                        {
                            SetView(enumView.FitToHeightLargeOnly);
                        }
                        else if (view == enumView.FitToScreen)
                        {
                            SetView(enumView.Original);
                        }
                        LoadImage(imagelist.GetCurrentPosition());
                        break;
                    case Keys.P:
                        // P cycles the layouts none → two → auto → same → cut-and-join → none,
                        // reloading each time.
                        if (twoPage == enumTwoPage.none)
                        {
                            SetTwoPage(enumTwoPage.two);
                        }
                        else if (twoPage == enumTwoPage.two)
                        {
                            SetTwoPage(enumTwoPage.auto);
                        }
                        else if (twoPage == enumTwoPage.auto)
                        {
                            SetTwoPage(enumTwoPage.same);
                        }
                        else if (twoPage == enumTwoPage.same)
                        {
                            SetTwoPage(enumTwoPage.cutjoin);
                        }
                        else if (twoPage == enumTwoPage.cutjoin)
                        {
                            SetTwoPage(enumTwoPage.none);
                        }
                        LoadImage(imagelist.GetCurrentPosition());
                        break;
                    case Keys.M:
                        // M opens the menu in the middle of the screen. The lock is released first
                        // so the menu's own handlers, which check mouseLock, are not blocked.
                        menuEnabled = true;
                        mouseLock = false;
                        contextPopup.Show(this, new Point(Width/2-100,Height/2-100));
                        break;
                }
                // Released for every key except the early returns after Terminate.
                mouseLock = false;
            }
        }

        // 自動ページめくり
        private void timerAutoPage_Tick(object sender, System.EventArgs e)
        {
            // Each tick scrolls one step in reading order and, at the end of the image, moves to
            // the next page. The timer is paused while the tick works and resumed afterwards, so a
            // slow load does not stack up ticks.
            if (!mouseLock && autoPage == true)
            {
                mouseLock = true;
                timerAutoPage.Enabled = false;
                bool scrolled = false;

                switch (twoPage)
                {
                    case enumTwoPage.none:
                        scrolled = Scroll(enumDirection.down, scrollY);
                        break;
                    case enumTwoPage.two:
                    case enumTwoPage.auto:
                        if (nextPage == enumNextPage.Left)
                        {
                            scrolled = Scroll(enumDirection.left, scrollX);
                        }
                        else if (nextPage == enumNextPage.Right)
                        {
                            scrolled = Scroll(enumDirection.right, scrollX);
                        }
                        break;
                    case enumTwoPage.same:
                    case enumTwoPage.cutjoin:
                        scrolled = Scroll(enumDirection.down, scrollY);
                        break;
                }
                if (scrolled == false)
                {
                    int wIdx;
                    if (twoPageView)
                    {
                        wIdx = imagelist.GetNextPosition(2);
                    }
                    else
                    {
                        wIdx = imagelist.GetNextPosition(1);
                    }
                    // 後ろから二枚目の場合には、終了メッセージを出してから次の画像を開く
                    if (imagelist.GetCurrentPosition() > wIdx)
                    {
                        // At the last image automatic paging stops. Yes quits; No loads the
                        // wrapped position without restarting the paging.
                        timerAutoPage.Enabled = false;
                        autoPage = false;
                        if (MessageBox.Show("最後の画像です。終了しますか？", "Comic Browser",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                            == DialogResult.Yes)
                        {
                            Terminate();
                            return;
                        }
                    }
                    // action stays normal, so the page-move resets for zoom, rotation and effect
                    // do not apply here.
                    LoadImage(wIdx);
                }
                // Re-enabled here, but the check below turns it off again if autoPage was cleared.
                timerAutoPage.Enabled = true;
                mouseLock = false;
            }
            // Once any input clears autoPage, the next tick switches the timer off.
            if (autoPage == false)
            {
                timerAutoPage.Enabled = false;
            }
        }

        private void menuAutoPage_Click(object sender, System.EventArgs e)
        {
            // FormAutoPage may change the static interval; a changed value is saved to the config
            // at once.
            float prevValue = autoPageInterval;
            FormAutoPage wDialog = new FormAutoPage();
            if (wDialog.ShowDialog() == DialogResult.OK)
            {
                if (prevValue != autoPageInterval)
                {
                    myConfigFile.SetConfigValue("autoPageInterval",
                        autoPageInterval);
                }
                wDialog = null;
                // Seconds to milliseconds through a string, e.g. 2.5 becomes "2500" and then 2500.
                timerAutoPage.Interval = int.Parse((autoPageInterval * 1000).ToString());
                autoPage = true;
                timerAutoPage.Enabled = true;
            }
            else
            {
                timerAutoPage.Enabled = false;
                autoPage = false;
            }
        }

        private void menuGoPageN_Click(object sender, System.EventArgs e)
        {
            // FormGoPageN gets the list. On OK the static goPageN is used as the new position and
            // the page is reloaded with default placement.
            FormGoPageN wDialog = new FormGoPageN(imagelist);
            if (wDialog.ShowDialog() == DialogResult.OK)
            {
                imagelist.SetCurrentPosition(goPageN);
                LoadImage(imagelist.GetCurrentPosition());
            }
        }

        /// <summary>
        /// Each effect handler goes through SetEffect for the check marks, then rebuilds the page
        /// so LoadEffect applies the new choice.
        /// </summary>
        private void menuEffectNone_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.none);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectNegaPosi_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.negaposi);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectGray_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.gray);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectLightup_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.lightup);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectLightdown_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.lightdown);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectSharp1_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.sharp1);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectSharp2_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.sharp2);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectCloud1_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.cloud1);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectCloud2_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.cloud2);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectUnnoise1_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.unnoise1);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectUnnoise2_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.unnoise2);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectTwovalue_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.twovalue);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectPastel_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.pastel);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectDislight_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.dislight);
            LoadImage(imagelist.GetCurrentPosition());
        }

        private void menuEffectSepia_Click(object sender, System.EventArgs e)
        {
            SetEffect(enumEffect.sepia);
            LoadImage(imagelist.GetCurrentPosition());
        }
        private void menuEffectCutcolor_Click(object sender, EventArgs e)
        {
            SetEffect(enumEffect.cutcolor);
            LoadImage(imagelist.GetCurrentPosition());
        }

        /// <summary>
        /// Saves the source file as it is stored in the list.
        /// </summary>
        private void menuSaveImageOriginal_Click(object sender, System.EventArgs e)
        {
            SaveImage(enumSaveImage.Original);
        }

        /// <summary>
        /// Saves the whole display bitmap, with layout, zoom and effect applied.
        /// </summary>
        private void menuSaveImageView_Click(object sender, System.EventArgs e)
        {
            SaveImage(enumSaveImage.View);
        }

        /// <summary>
        /// Saves only the part of the display bitmap visible on screen.
        /// </summary>
        private void menuSaveImageViewParts_Click(object sender, System.EventArgs e)
        {
            SaveImage(enumSaveImage.ViewParts);
        }

        /// <summary>
        /// Asks for a target path and saves one of three things: the original file through
        /// imagelist.SaveFile, the whole displayed bitmap, or the visible crop. For the displayed
        /// variants the chosen filter sets the format and an extension is appended when missing.
        /// </summary>
        private void SaveImage(enumSaveImage saveImage)
        {
            int wresult = 0;

            System.Windows.Forms.SaveFileDialog sfile = new SaveFileDialog();

            // The current image's file name is suggested as the default name.
            string filename = imagelist.GetFileName(imagelist.GetCurrentPosition());
            sfile.FileName = filename;

            if (saveImage == enumSaveImage.Original)
            {
                // For the original only the source format is offered; unknown extensions are
                // offered as JPEG.
                if (myUtility.GetExtension(ref filename) == "tiff")
                {
                    sfile.Filter = "tiff file(*.tiff)|*.tiff";
                    sfile.FilterIndex = 1;
                }
                else if (myUtility.GetExtension(ref filename) == "bmp")
                {
                    sfile.Filter = "bitmap file(*.bmp)|*.bmp";
                    sfile.FilterIndex = 1;
                }
                else if (myUtility.GetExtension(ref filename) == "png")
                {
                    sfile.Filter = "png file(*.png)|*.png";
                    sfile.FilterIndex = 1;
                }
                else
                {
                    sfile.Filter = "jpeg file(*.jpg,*.jpeg,*.jpe)|*.jpg;*.jpeg;*.jpe";
                    sfile.FilterIndex = 1;
                }
            }
            else
            {
                // The displayed image can go to any of four formats; the filter matching the
                // source extension is preselected.
                sfile.Filter = "jpeg file(*.jpg;*.jpeg;*.jpe)|*.jpg|png file(*.png)|*.png|bitmap file(*.bmp)|*.bmp|tiff file(*.tiff)|*.tiff";
                if (myUtility.GetExtension(ref filename) == "tiff")
                {
                    sfile.FilterIndex = 4;
                }
                else if (myUtility.GetExtension(ref filename) == "bmp")
                {
                    sfile.FilterIndex = 3;
                }
                else if (myUtility.GetExtension(ref filename) == "png")
                {
                    sfile.FilterIndex = 2;
                }
                else
                {
                    sfile.FilterIndex = 1;
                }
            }

            //ダイアログのタイトルを指定する
            sfile.Title = "保存先のファイル名を指定して下さい。";
            //ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
            sfile.RestoreDirectory = true;
            //既に存在するファイル名を指定したとき警告する
            sfile.OverwritePrompt = true;
            //存在しないパスが指定されたとき警告を表示する
            sfile.CheckPathExists = true;

            if (sfile.ShowDialog() == DialogResult.OK)
            {
                filename = sfile.FileName;
                ImageFormat wformat = ImageFormat.Jpeg;
                // For the original, filter 1 changes neither the name nor the format. The other
                // indices still append their extension when it is missing.
                if (sfile.FilterIndex == 1 && saveImage != enumSaveImage.Original) // オリジナルは元の拡張子のまま
                {
                    if (myUtility.GetExtension(ref filename) != "jpg")
                    {
                        // The extension is appended only when missing, e.g. "page" becomes
                        // "page.jpg", while "page.jpg" is kept.
                        filename = filename + ".jpg";
                    }
                    wformat = ImageFormat.Jpeg;
                }
                else if (sfile.FilterIndex == 2)
                {
                    if (myUtility.GetExtension(ref filename) != "png")
                    {
                        filename = filename + ".png";
                    }
                    wformat = ImageFormat.Png;
                }
                else if (sfile.FilterIndex == 3)
                {
                    if (myUtility.GetExtension(ref filename) != "bmp")
                    {
                        filename = filename + ".bmp";
                    }
                    wformat = ImageFormat.Bmp;
                }
                else if (sfile.FilterIndex == 4)
                {
                    if (myUtility.GetExtension(ref filename) != "tiff")
                    {
                        filename = filename + ".tiff";
                    }
                    wformat = ImageFormat.Tiff;
                }

                if (saveImage == enumSaveImage.Original)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // SaveFile's return value 0 is treated as success; anything else shows the
                    // failure message.
                    wresult = imagelist.SaveFile(filename, imagelist.GetCurrentPosition());
                    Cursor.Current = Cursors.Default;
                    if (wresult == 0)
                    {
                        MessageBox.Show("保存しました。", "Comic Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("保存に失敗しました。");
                    }
                }
                else if (saveImage == enumSaveImage.View)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Saved at display size, after all layout and effects.
                    pictureView.Image.Save(filename, wformat);
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("保存しました。", "Comic Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (saveImage == enumSaveImage.ViewParts)
                {
                    int pLeft;
                    int pTop;

                    // Same visible-rectangle calculation as the wallpaper command.
                    if (pictureView.Top < Top)
                    {
                        pTop = Top - pictureView.Top;
                    }
                    else
                    {
                        pTop = 0;
                    }
                    int pHeight;
                    if (Height < pictureView.Height)
                    {
                        pHeight = Height;
                    }
                    else
                    {
                        pHeight = this.h;
                    }
                    if (pictureView.Left < Left)
                    {
                        pLeft = Left - pictureView.Left;
                    }
                    else
                    {
                        pLeft = 0;
                    }
                    int pWidth;
                    if (Width < pictureView.Width)
                    {
                        pWidth = Width;
                    }
                    else
                    {
                        pWidth = this.w;
                    }

                    Cursor.Current = Cursors.WaitCursor;

                    // 必要な部分だけだす。
                    Bitmap wbitmapswp = new Bitmap(pWidth, pHeight);
                    Graphics gr = Graphics.FromImage(wbitmapswp);
                    gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    gr.DrawImage(pictureView.Image, new Rectangle(0, 0, pWidth, pHeight),
                        new Rectangle(pLeft, pTop, pWidth, pHeight), GraphicsUnit.Pixel);
                    wbitmapswp.Save(filename, wformat);
                    gr.Dispose();

                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("保存しました。", "Comic Browser", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            //不要になった時点でダイアログを破棄する
            sfile.Dispose();
        }

        public string GetFilterString()
        {
            // Starts from the Susie plugins' pattern list and appends the built-in formats that
            // are missing. Because IndexOf matches substrings, an existing "*.jpeg" also counts as
            // "*.jpe", so "*.jpe;" is not added in that case.
            string wstr = susieIF.GetFilterString();
            if (wstr.IndexOf("*.jpg") < 0)
            {
                wstr = wstr + "*.jpg;";
            }
            if (wstr.IndexOf("*.jpeg") < 0)
            {
                wstr = wstr + "*.jpeg;";
            }
            if (wstr.IndexOf("*.jpe") < 0)
            {
                wstr = wstr + "*.jpe;";
            }
            if (wstr.IndexOf("*.png") < 0)
            {
                wstr = wstr + "*.png;";
            }
            if (wstr.IndexOf("*.bmp") < 0)
            {
                wstr = wstr + "*.bmp;";
            }
            if (wstr.IndexOf("*.tiff") < 0)
            {
                wstr = wstr + "*.tiff;";
            }
            // The plain pattern list is kept for myImageList before it is wrapped into dialog
            // filter syntax.
            imageformats = wstr;
            // Produces two dialog entries: images plus archives, and archives only.
            wstr = "images and archives(*.zip;*.lzh;*.rar;*.gca;" + wstr + ")|*.zip;*.lzh;*.rar;*.gca;" + wstr;
            wstr = wstr + "|archives(*.zip,*.lzh,*.rar,*.gca)|*.zip;*.lzh;*.rar;*.gca";
            return wstr;
        }

        private void bookmarkOpen_Click(object sender, System.EventArgs e)
        {
            // Maps the clicked Open item to its slot number 1..10, where 1 is the newest bookmark.
            int wIndex = 0;
            if (sender == menuBookmark1Open)
            {
                wIndex = 1;
            }
            else if (sender == menuBookmark2Open)
            {
                wIndex = 2;
            }
            else if (sender == menuBookmark3Open)
            {
                wIndex = 3;
            }
            else if (sender == menuBookmark4Open)
            {
                wIndex = 4;
            }
            else if (sender == menuBookmark5Open)
            {
                wIndex = 5;
            }
            else if (sender == menuBookmark6Open)
            {
                wIndex = 6;
            }
            else if (sender == menuBookmark7Open)
            {
                wIndex = 7;
            }
            else if (sender == menuBookmark8Open)
            {
                wIndex = 8;
            }
            else if (sender == menuBookmark9Open)
            {
                wIndex = 9;
            }
            else if (sender == menuBookmark10Open)
            {
                wIndex = 10;
            }
            int count = 0;
            // Counts down from the newest bookmark and calls OpenBookmark with the slot once the
            // count reaches it.
            for (int ii = bookmarks.Count - 1; ii >= 0 || ii >= bookmarks.Count - 11; ii--)
            {
                count++;
                if (count == wIndex)
                {
                    OpenBookmark(wIndex);
                    break;
                }
            }
        }

        private void bookmarkDelete_Click(object sender, System.EventArgs e)
        {
            // Maps the clicked Delete item to its slot, newest first.
            int widx = 0;
            if (sender == menuBookmark1Delete)
            {
                widx = 1;
            }
            else if (sender == menuBookmark2Delete)
            {
                widx = 2;
            }
            else if (sender == menuBookmark3Delete)
            {
                widx = 3;
            }
            else if (sender == menuBookmark4Delete)
            {
                widx = 4;
            }
            else if (sender == menuBookmark5Delete)
            {
                widx = 5;
            }
            else if (sender == menuBookmark6Delete)
            {
                widx = 6;
            }
            else if (sender == menuBookmark7Delete)
            {
                widx = 7;
            }
            else if (sender == menuBookmark8Delete)
            {
                widx = 8;
            }
            else if (sender == menuBookmark9Delete)
            {
                widx = 9;
            }
            else if (sender == menuBookmark10Delete)
            {
                widx = 10;
            }
            int count = 0;
            // Removes the entry at index Count - widx, e.g. slot 1 removes the newest.
            for (int ii = bookmarks.Count - 1; ii >= 0 && ii >= bookmarks.Count - 11; ii--)
            {
                count++;
                if (count == widx)
                {
                    bookmarks.RemoveAt(ii);
                    break;
                }
            }
            // Saves the remaining list; the check mark state is rebuilt at the next popup.
            SaveBookmark();
        }

    }
}
