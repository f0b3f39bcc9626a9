/*
 * A modal settings dialog that loads the viewer's current options from a FormView into its
 * controls, lets the user edit them, and on Update writes each value back to that FormView and
 * stores it through myConfigFile.SetConfigValue. Cancel closes without writing anything, so the
 * FormView keeps its old values. Out-of-range stored numbers fall back to defaults when loaded.
 * The Susie tab lists the plugins already loaded in the given mySusieIF, for viewing only. Two
 * buttons act at once instead of on Update: one puts a shortcut in the user's SendTo folder, and
 * one runs ngen.exe on the executable.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using vbAccelerator.Components.Shell;
using System.IO;
using System.Reflection; 
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.Win32;

namespace ComicBrowser
{
	/// <summary>
	/// 設定画面
	/// </summary>
	public class FormOption : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TabControl tabOption;
        private System.Windows.Forms.TabPage pageGeneral;
        private System.Windows.Forms.TabPage pageSusie;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupInitialize;
        private System.Windows.Forms.GroupBox groupThread;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Read only in the constructor, to fill the plugin list; the dialog never changes it.
        /// </summary>
        private mySusieIF		susieIF;
        /// <summary>
        /// The options object that the constructor reads from and buttonUpdate_Click writes back
        /// to.
        /// </summary>
        private FormView		formView;
        private System.Windows.Forms.TextBox textSusiePluginFolder;
        private System.Windows.Forms.ListView listViewSusiePlugins;
        private System.Windows.Forms.Button buttonFolderRef;
        private System.Windows.Forms.CheckBox checkInitializeEffect;
        private System.Windows.Forms.CheckBox checkInitializeZoomRotate;
        private System.Windows.Forms.NumericUpDown updownCacheCount;
        private System.Windows.Forms.CheckBox checkCacheOn;
        private System.Windows.Forms.NumericUpDown updownScrollUnit;
        private System.Windows.Forms.Button buttonLinkRegister;
        private System.Windows.Forms.TextBox textLinkName;
        private System.Windows.Forms.ToolTip toolTipOption;
        private System.Windows.Forms.NumericUpDown updownContextMenuWait;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown updownPageJumpUnit;
        private System.Windows.Forms.CheckBox checkHavePriorityInner;
        private System.Windows.Forms.GroupBox groupSpeedup;
        private System.Windows.Forms.Button buttonImageCacheRegister;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// The controls are built first because every step below sets a control's value. Each
		/// option is read from FormViewA, checked against the range the dialog allows, and replaced
		/// by a default when it is out of range or empty.
		/// </summary>
		public FormOption(mySusieIF SusieIF, FormView FormViewA)
		{
			InitializeComponent();

			susieIF			= SusieIF;
			formView		= FormViewA;

			/// 拡大縮小・回転の初期化
			if( formView.initializeZoomRotate == true){
				this.checkInitializeZoomRotate.Checked = true;
			}else{
				this.checkInitializeZoomRotate.Checked = false;
			}
			/// エフェクトの初期化
			if( formView.initializeEffect == true){
				this.checkInitializeEffect.Checked = true;
			}else{
				this.checkInitializeEffect.Checked = false;
			}
			/// コンテキスト・メニューの表示までの時間
			float menuWait = formView.contextMenuWait;
			// NumericUpDown throws if Value is set outside its Minimum..Maximum, so a stored wait
			// outside 0.05–1.0 is replaced by 0.2 first. For example, a stored 1.5 is shown as
			// 0.2.
			if(menuWait < 0.05f || 1.0f < menuWait ){
				menuWait = 0.2f;
			}
			this.updownContextMenuWait.Value = (decimal)menuWait;
			/// 移動ページ数
			int unit = formView.pageJumpUnit;
			// A stored page jump outside 1–50 (for example 0) is shown as 10.
			if(unit < 1 || 50 < unit ){
				unit = 10;
			}
			this.updownPageJumpUnit.Value = unit;
			/// 移動単位
			unit = formView.scrollUnit;
			// A stored scroll unit outside 1–100 is shown as 25.
			if(unit < 1 || 100 < unit ){
				unit = 25;
			}
			this.updownScrollUnit.Value = unit;
			/// キャッシュオン
			if( formView.cacheOn == enumCacheOn.on){
				this.checkCacheOn.Checked = true;
			}else{
				this.checkCacheOn.Checked = false;
			}
			/// キャッシュ数
			int cacheCount = formView.cacheCount;
			// The 6–20 bounds match updownCacheCount's Minimum and Maximum, so a stored 4 is shown
			// as 10 and does not throw.
			if(cacheCount < 6 || 20 < cacheCount ){
				cacheCount = 10;
			}
			this.updownCacheCount.Value = cacheCount;
			/// ショートカット名
			string linkName = formView.linkName;
			// Only an empty string is replaced; the default shortcut name is "ComicBrowser".
			if(linkName == ""){ 
				linkName = "ComicBrowser";
			}
			this.textLinkName.Text = linkName;
			/// プラグインフォルダ名
			string pluginFolder = formView.susiePluginFolder;
			if(pluginFolder == ""){ 
				// An empty plugin folder setting is shown as the folder the application started
				// from.
				pluginFolder = System.Windows.Forms.Application.StartupPath;
			}
			this.textSusiePluginFolder.Text = pluginFolder;
			/// 内部デコーダ優先フラグ
			if( formView.havePriority == enumHavePriority.Inner){
				this.checkHavePriorityInner.Checked = true;
			}else{
				this.checkHavePriorityInner.Checked = false;
			}

			/// コントロール初期化(リストビュー)
			this.listViewSusiePlugins.View 						= System.Windows.Forms.View.Details;
			this.listViewSusiePlugins.LabelEdit 				= false;
			this.listViewSusiePlugins.AllowColumnReorder 		= false;
			this.listViewSusiePlugins.CheckBoxes 				= false;
			this.listViewSusiePlugins.FullRowSelect 			= true;
			this.listViewSusiePlugins.GridLines 				= true;
			// Ascending sorting orders the rows by their first column, the plugin file name, and
			// not by load order.
			this.listViewSusiePlugins.Sorting 					= System.Windows.Forms.SortOrder.Ascending;
			// A width of -2 sizes each column to fit its header text.
			this.listViewSusiePlugins.Columns.Add("ファイル名",-2,System.Windows.Forms.HorizontalAlignment.Left);
			this.listViewSusiePlugins.Columns.Add("種類",-2,System.Windows.Forms.HorizontalAlignment.Left);
			this.listViewSusiePlugins.Columns.Add("対応フォーマット",-2,System.Windows.Forms.HorizontalAlignment.Left);
			this.listViewSusiePlugins.Columns.Add("説明",-2,System.Windows.Forms.HorizontalAlignment.Left);

			/// プラグインが読みこまれていればリストビューを初期化する。
			if(susieIF.plugins != null){
				// Rows are built into an array and added in one AddRange call rather than one at a
				// time. Each row holds file name, type, format and description.
				ListViewItem[] addItems = new ListViewItem[susieIF.plugins.Count];
				for(int i = 0; i < susieIF.plugins.Count; i++ ){
					string pluginPath	=  ((mySusieInfo)susieIF.plugins[i]).fileName;
					// Only the file-name part of the plugin's full path is shown.
					string pluginFile   =  myUtility.GetFileName( ref pluginPath );
					// The second argument is an image index; the list view has no image list
					// assigned here.
					addItems[i] = new ListViewItem( pluginFile ,i);
					// isIN selects the type label: "00IN" when it is set, "00AM" otherwise.
					if( ((mySusieInfo)susieIF.plugins[i]).isIN){
						addItems[i].SubItems.Add("00IN");	
					}else{
						addItems[i].SubItems.Add("00AM");
					}
					addItems[i].SubItems.Add(((mySusieInfo)susieIF.plugins[i]).imageFormat);
					addItems[i].SubItems.Add(((mySusieInfo)susieIF.plugins[i]).description );
				}
				this.listViewSusiePlugins.Items.AddRange(addItems);
			}
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components such as the tooltip are released only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.tabOption = new System.Windows.Forms.TabControl();
            this.pageGeneral = new System.Windows.Forms.TabPage();
            this.groupSpeedup = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.buttonImageCacheRegister = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonLinkRegister = new System.Windows.Forms.Button();
            this.textLinkName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupThread = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.updownCacheCount = new System.Windows.Forms.NumericUpDown();
            this.checkCacheOn = new System.Windows.Forms.CheckBox();
            this.groupInitialize = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.updownPageJumpUnit = new System.Windows.Forms.NumericUpDown();
            this.checkInitializeEffect = new System.Windows.Forms.CheckBox();
            this.checkInitializeZoomRotate = new System.Windows.Forms.CheckBox();
            this.updownContextMenuWait = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.updownScrollUnit = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.pageSusie = new System.Windows.Forms.TabPage();
            this.checkHavePriorityInner = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.listViewSusiePlugins = new System.Windows.Forms.ListView();
            this.buttonFolderRef = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textSusiePluginFolder = new System.Windows.Forms.TextBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.toolTipOption = new System.Windows.Forms.ToolTip(this.components);
            this.tabOption.SuspendLayout();
            this.pageGeneral.SuspendLayout();
            this.groupSpeedup.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupThread.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updownCacheCount)).BeginInit();
            this.groupInitialize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updownPageJumpUnit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownContextMenuWait)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownScrollUnit)).BeginInit();
            this.pageSusie.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabOption
            // 
            this.tabOption.Controls.Add(this.pageGeneral);
            this.tabOption.Controls.Add(this.pageSusie);
            this.tabOption.Location = new System.Drawing.Point(0, 0);
            this.tabOption.Name = "tabOption";
            this.tabOption.SelectedIndex = 0;
            this.tabOption.Size = new System.Drawing.Size(544, 320);
            this.tabOption.TabIndex = 0;
            // 
            // pageGeneral
            // 
            this.pageGeneral.Controls.Add(this.groupSpeedup);
            this.pageGeneral.Controls.Add(this.groupBox1);
            this.pageGeneral.Controls.Add(this.groupThread);
            this.pageGeneral.Controls.Add(this.groupInitialize);
            this.pageGeneral.Location = new System.Drawing.Point(4, 21);
            this.pageGeneral.Name = "pageGeneral";
            this.pageGeneral.Size = new System.Drawing.Size(536, 295);
            this.pageGeneral.TabIndex = 0;
            this.pageGeneral.Text = "全般";
            // 
            // groupSpeedup
            // 
            this.groupSpeedup.Controls.Add(this.label7);
            this.groupSpeedup.Controls.Add(this.buttonImageCacheRegister);
            this.groupSpeedup.Location = new System.Drawing.Point(280, 208);
            this.groupSpeedup.Name = "groupSpeedup";
            this.groupSpeedup.Size = new System.Drawing.Size(248, 72);
            this.groupSpeedup.TabIndex = 7;
            this.groupSpeedup.TabStop = false;
            this.groupSpeedup.Text = "高速化設定";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(16, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(152, 40);
            this.label7.TabIndex = 4;
            this.label7.Text = "ネイティブイメージキャッシュに登録して初回起動を高速化 (Ngen.exe)";
            // 
            // buttonImageCacheRegister
            // 
            this.buttonImageCacheRegister.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonImageCacheRegister.Location = new System.Drawing.Point(184, 24);
            this.buttonImageCacheRegister.Name = "buttonImageCacheRegister";
            this.buttonImageCacheRegister.Size = new System.Drawing.Size(48, 22);
            this.buttonImageCacheRegister.TabIndex = 3;
            this.buttonImageCacheRegister.Text = "登録";
            this.buttonImageCacheRegister.Click += new System.EventHandler(this.buttonImageCacheRegister_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonLinkRegister);
            this.groupBox1.Controls.Add(this.textLinkName);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(280, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(248, 88);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ショートカットを「送る」に登録";
            // 
            // buttonLinkRegister
            // 
            this.buttonLinkRegister.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLinkRegister.Location = new System.Drawing.Point(184, 56);
            this.buttonLinkRegister.Name = "buttonLinkRegister";
            this.buttonLinkRegister.Size = new System.Drawing.Size(48, 22);
            this.buttonLinkRegister.TabIndex = 2;
            this.buttonLinkRegister.Text = "登録";
            this.buttonLinkRegister.Click += new System.EventHandler(this.buttonLinkRegister_Click);
            // 
            // textLinkName
            // 
            this.textLinkName.Location = new System.Drawing.Point(96, 24);
            this.textLinkName.Name = "textLinkName";
            this.textLinkName.Size = new System.Drawing.Size(136, 19);
            this.textLinkName.TabIndex = 1;
            this.textLinkName.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "ショートカット名";
            // 
            // groupThread
            // 
            this.groupThread.Controls.Add(this.label6);
            this.groupThread.Controls.Add(this.updownCacheCount);
            this.groupThread.Controls.Add(this.checkCacheOn);
            this.groupThread.Location = new System.Drawing.Point(280, 104);
            this.groupThread.Name = "groupThread";
            this.groupThread.Size = new System.Drawing.Size(248, 96);
            this.groupThread.TabIndex = 5;
            this.groupThread.TabStop = false;
            this.groupThread.Text = "先読みキャッシュ設定";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 56);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(152, 32);
            this.label6.TabIndex = 2;
            this.label6.Text = "先読みページ数\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000（次のオープン時から有効）";
            this.toolTipOption.SetToolTip(this.label6, "6～20の範囲で指定して下さい。大きな値を指定するとその分メモリ負荷・CPU負荷が高くなります");
            // 
            // updownCacheCount
            // 
            this.updownCacheCount.Location = new System.Drawing.Point(184, 56);
            this.updownCacheCount.Maximum = new System.Decimal(new int[] {
                                                                             20,
                                                                             0,
                                                                             0,
                                                                             0});
            this.updownCacheCount.Minimum = new System.Decimal(new int[] {
                                                                             6,
                                                                             0,
                                                                             0,
                                                                             0});
            this.updownCacheCount.Name = "updownCacheCount";
            this.updownCacheCount.Size = new System.Drawing.Size(48, 19);
            this.updownCacheCount.TabIndex = 1;
            this.updownCacheCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.updownCacheCount.Value = new System.Decimal(new int[] {
                                                                           10,
                                                                           0,
                                                                           0,
                                                                           0});
            // 
            // checkCacheOn
            // 
            this.checkCacheOn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkCacheOn.Location = new System.Drawing.Point(16, 24);
            this.checkCacheOn.Name = "checkCacheOn";
            this.checkCacheOn.Size = new System.Drawing.Size(168, 24);
            this.checkCacheOn.TabIndex = 0;
            this.checkCacheOn.Text = "先読みキャッシュを有効にする";
            this.toolTipOption.SetToolTip(this.checkCacheOn, "事前に前後の画像を読み込んでおく事で表示を若干高速化します");
            // 
            // groupInitialize
            // 
            this.groupInitialize.Controls.Add(this.label8);
            this.groupInitialize.Controls.Add(this.updownPageJumpUnit);
            this.groupInitialize.Controls.Add(this.checkInitializeEffect);
            this.groupInitialize.Controls.Add(this.checkInitializeZoomRotate);
            this.groupInitialize.Controls.Add(this.updownContextMenuWait);
            this.groupInitialize.Controls.Add(this.label5);
            this.groupInitialize.Controls.Add(this.updownScrollUnit);
            this.groupInitialize.Controls.Add(this.label4);
            this.groupInitialize.Location = new System.Drawing.Point(8, 8);
            this.groupInitialize.Name = "groupInitialize";
            this.groupInitialize.Size = new System.Drawing.Size(264, 272);
            this.groupInitialize.TabIndex = 4;
            this.groupInitialize.TabStop = false;
            this.groupInitialize.Text = "共通設定";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(16, 152);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(160, 24);
            this.label8.TabIndex = 5;
            this.label8.Text = "ホイールクリック、Ｎキー、Ｂキーでの移動ページ数";
            this.toolTipOption.SetToolTip(this.label8, "1～50の範囲で指定して下さい。");
            // 
            // updownPageJumpUnit
            // 
            this.updownPageJumpUnit.Location = new System.Drawing.Point(192, 152);
            this.updownPageJumpUnit.Maximum = new System.Decimal(new int[] {
                                                                               50,
                                                                               0,
                                                                               0,
                                                                               0});
            this.updownPageJumpUnit.Minimum = new System.Decimal(new int[] {
                                                                               1,
                                                                               0,
                                                                               0,
                                                                               0});
            this.updownPageJumpUnit.Name = "updownPageJumpUnit";
            this.updownPageJumpUnit.Size = new System.Drawing.Size(48, 19);
            this.updownPageJumpUnit.TabIndex = 4;
            this.updownPageJumpUnit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.updownPageJumpUnit.Value = new System.Decimal(new int[] {
                                                                             10,
                                                                             0,
                                                                             0,
                                                                             0});
            // 
            // checkInitializeEffect
            // 
            this.checkInitializeEffect.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkInitializeEffect.Location = new System.Drawing.Point(16, 48);
            this.checkInitializeEffect.Name = "checkInitializeEffect";
            this.checkInitializeEffect.Size = new System.Drawing.Size(216, 24);
            this.checkInitializeEffect.TabIndex = 1;
            this.checkInitializeEffect.Text = "エフェクトをページ毎に初期化する";
            // 
            // checkInitializeZoomRotate
            // 
            this.checkInitializeZoomRotate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkInitializeZoomRotate.Location = new System.Drawing.Point(16, 24);
            this.checkInitializeZoomRotate.Name = "checkInitializeZoomRotate";
            this.checkInitializeZoomRotate.Size = new System.Drawing.Size(216, 24);
            this.checkInitializeZoomRotate.TabIndex = 0;
            this.checkInitializeZoomRotate.Text = "拡大縮小・回転をページ毎に初期化する";
            // 
            // updownContextMenuWait
            // 
            this.updownContextMenuWait.DecimalPlaces = 2;
            this.updownContextMenuWait.Increment = new System.Decimal(new int[] {
                                                                                    5,
                                                                                    0,
                                                                                    0,
                                                                                    131072});
            this.updownContextMenuWait.Location = new System.Drawing.Point(192, 88);
            this.updownContextMenuWait.Maximum = new System.Decimal(new int[] {
                                                                                  10,
                                                                                  0,
                                                                                  0,
                                                                                  65536});
            this.updownContextMenuWait.Minimum = new System.Decimal(new int[] {
                                                                                  5,
                                                                                  0,
                                                                                  0,
                                                                                  131072});
            this.updownContextMenuWait.Name = "updownContextMenuWait";
            this.updownContextMenuWait.Size = new System.Drawing.Size(48, 19);
            this.updownContextMenuWait.TabIndex = 1;
            this.updownContextMenuWait.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.updownContextMenuWait.Value = new System.Decimal(new int[] {
                                                                                2,
                                                                                0,
                                                                                0,
                                                                                65536});
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 122);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(168, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "最小スクロール単位(Pixel単位)";
            this.toolTipOption.SetToolTip(this.label5, "1～100の範囲で指定して下さい。画像をスクロールさせる場合の最小幅を指定します");
            // 
            // updownScrollUnit
            // 
            this.updownScrollUnit.Increment = new System.Decimal(new int[] {
                                                                               5,
                                                                               0,
                                                                               0,
                                                                               0});
            this.updownScrollUnit.Location = new System.Drawing.Point(192, 120);
            this.updownScrollUnit.Minimum = new System.Decimal(new int[] {
                                                                             1,
                                                                             0,
                                                                             0,
                                                                             0});
            this.updownScrollUnit.Name = "updownScrollUnit";
            this.updownScrollUnit.Size = new System.Drawing.Size(48, 19);
            this.updownScrollUnit.TabIndex = 3;
            this.updownScrollUnit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.updownScrollUnit.Value = new System.Decimal(new int[] {
                                                                           1,
                                                                           0,
                                                                           0,
                                                                           0});
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(152, 24);
            this.label4.TabIndex = 0;
            this.label4.Text = "コンテキストメニューを表示するまでの待ち時間（0.05秒単位）";
            this.toolTipOption.SetToolTip(this.label4, "0.05～1.00の範囲で指定して下さい。マウスの右ボタンを押してからコンテキストメニ" +
                "ューが表示されるまでの待機時間を指定します");
            // 
            // pageSusie
            // 
            this.pageSusie.Controls.Add(this.checkHavePriorityInner);
            this.pageSusie.Controls.Add(this.label2);
            this.pageSusie.Controls.Add(this.listViewSusiePlugins);
            this.pageSusie.Controls.Add(this.buttonFolderRef);
            this.pageSusie.Controls.Add(this.label1);
            this.pageSusie.Controls.Add(this.textSusiePluginFolder);
            this.pageSusie.Location = new System.Drawing.Point(4, 21);
            this.pageSusie.Name = "pageSusie";
            this.pageSusie.Size = new System.Drawing.Size(536, 295);
            this.pageSusie.TabIndex = 1;
            this.pageSusie.Text = "Susieプラグイン";
            // 
            // checkHavePriorityInner
            // 
            this.checkHavePriorityInner.Location = new System.Drawing.Point(16, 256);
            this.checkHavePriorityInner.Name = "checkHavePriorityInner";
            this.checkHavePriorityInner.Size = new System.Drawing.Size(304, 24);
            this.checkHavePriorityInner.TabIndex = 5;
            this.checkHavePriorityInner.Text = "内部デコーダを優先させる(Jpeg, Png, Bmp, Tiffのみ）";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(168, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "現在使用中のプラグイン一覧";
            this.toolTipOption.SetToolTip(this.label2, "プラグインフォルダを変更した場合は、再起動しないと一覧が更新されません");
            // 
            // listViewSusiePlugins
            // 
            this.listViewSusiePlugins.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewSusiePlugins.Location = new System.Drawing.Point(8, 88);
            this.listViewSusiePlugins.Name = "listViewSusiePlugins";
            this.listViewSusiePlugins.Size = new System.Drawing.Size(512, 160);
            this.listViewSusiePlugins.TabIndex = 3;
            // 
            // buttonFolderRef
            // 
            this.buttonFolderRef.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFolderRef.Location = new System.Drawing.Point(496, 40);
            this.buttonFolderRef.Name = "buttonFolderRef";
            this.buttonFolderRef.Size = new System.Drawing.Size(26, 19);
            this.buttonFolderRef.TabIndex = 2;
            this.buttonFolderRef.Text = "...";
            this.buttonFolderRef.Click += new System.EventHandler(this.buttonFolderRef_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "プラグインフォルダ（再起動後有効）";
            // 
            // textSusiePluginFolder
            // 
            this.textSusiePluginFolder.Location = new System.Drawing.Point(8, 40);
            this.textSusiePluginFolder.Name = "textSusiePluginFolder";
            this.textSusiePluginFolder.Size = new System.Drawing.Size(488, 19);
            this.textSusiePluginFolder.TabIndex = 0;
            this.textSusiePluginFolder.Text = "";
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonUpdate.Location = new System.Drawing.Point(336, 328);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(96, 24);
            this.buttonUpdate.TabIndex = 1;
            this.buttonUpdate.Text = "更新";
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(440, 328);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(96, 24);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // toolTipOption
            // 
            this.toolTipOption.AutoPopDelay = 5000;
            this.toolTipOption.InitialDelay = 1000;
            this.toolTipOption.ReshowDelay = 100;
            // 
            // FormOption
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(546, 360);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.tabOption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOption";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "詳細設定";
            this.tabOption.ResumeLayout(false);
            this.pageGeneral.ResumeLayout(false);
            this.groupSpeedup.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupThread.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.updownCacheCount)).EndInit();
            this.groupInitialize.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.updownPageJumpUnit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownContextMenuWait)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownScrollUnit)).EndInit();
            this.pageSusie.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Returns Cancel to the caller of ShowDialog, and nothing is written to the FormView
			// or the config.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void buttonFolderRef_Click(object sender, System.EventArgs e)
		{			
			FolderBrowserDialog folderRef	= new FolderBrowserDialog();
			folderRef.Description			= "Susieプラグインが存在するフォルダを指定してください。";
			folderRef.RootFolder			= System.Environment.SpecialFolder.Desktop;
			// The dialog opens at the folder currently typed in the text box.
			folderRef.SelectedPath			= this.textSusiePluginFolder.Text;
			folderRef.ShowNewFolderButton	= true;
	
			DialogResult fRes = folderRef.ShowDialog(this);
			// The text box changes only when the user confirms with OK.
			if(fRes == DialogResult.OK ){
				this.textSusiePluginFolder.Text = folderRef.SelectedPath;
			}
		}

		/// <summary>
		/// Each option is applied in two places: the FormView field and the config entry. Check
		/// boxes are stored as "1" or "0", numbers as their ToString text.
		/// </summary>
		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			string settingValue;
			
			if( this.checkInitializeZoomRotate.Checked == true ){
				settingValue   = "1";
				formView.initializeZoomRotate = true;
			}else{
				settingValue   = "0";
				formView.initializeZoomRotate = false;
			}
			myConfigFile.SetConfigValue("initializeZoomRotate",settingValue);
			if( this.checkInitializeEffect.Checked == true ){
				settingValue   = "1";
				formView.initializeEffect = true;
			}else{
				settingValue   = "0";
				formView.initializeEffect = false;
			}
			myConfigFile.SetConfigValue("initializeEffect",settingValue);

			float menuWait = (float)this.updownContextMenuWait.Value;
			formView.contextMenuWait = menuWait ;
			myConfigFile.SetConfigValue("contextMenuWait",menuWait.ToString());

			int unit = (int)this.updownScrollUnit.Value;
			formView.scrollUnit = unit;
			myConfigFile.SetConfigValue("scrollUnit",unit.ToString());

			unit = (int)this.updownPageJumpUnit.Value;
			// Page jump and cache count write the config before the FormView field, unlike the
			// settings above; both run before the dialog closes, so the end state is the same.
			myConfigFile.SetConfigValue("pageJumpUnit",unit.ToString());
			formView.pageJumpUnit = unit;

			if( this.checkCacheOn.Checked == true ){
				settingValue   = "1";
				formView.paramCacheOn = enumCacheOn.on;
			}else{
				settingValue   = "0";
				formView.paramCacheOn = enumCacheOn.off;
			}
			myConfigFile.SetConfigValue("cacheOn",settingValue);		
			int cacheCount = (int)this.updownCacheCount.Value;
			myConfigFile.SetConfigValue("cacheCount",cacheCount.ToString());
			formView.cacheCount = cacheCount;

			myConfigFile.SetConfigValue("linkName",this.textLinkName.Text);
			formView.linkName = this.textLinkName.Text;
		
			if( this.textSusiePluginFolder.Text == null){
				settingValue    = "";
			}else{
				settingValue    = this.textSusiePluginFolder.Text;
				// One trailing backslash is removed when the path is longer than one character.
				// For example, "C:\Plugins\" is stored as "C:\Plugins", while a lone "\" is kept.
				if(1 < settingValue.Length){
					if(settingValue.Substring(settingValue.Length -1,1) == "\\"){
						settingValue    = settingValue.Substring(0,settingValue.Length-1);
					}
				}
			}
			myConfigFile.SetConfigValue("susiePluginFolder",settingValue);
			formView.susiePluginFolder = settingValue;

			if( this.checkHavePriorityInner.Checked == true ){
				// This flag is stored inverted compared with the check boxes above: Inner is saved
				// as "0" and Susie as "1".
				settingValue   = "0";
				formView.havePriority = enumHavePriority.Inner;
			}else{
				settingValue   = "1";
				formView.havePriority = enumHavePriority.Susie;
			}
			myConfigFile.SetConfigValue("havePriority",settingValue);
			
			// Setting OK lets the caller of ShowDialog know that the FormView was updated.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// 「送る」へショートカットを登録する
		/// </summary>
		private void buttonLinkRegister_Click(object sender, System.EventArgs e)
		{
			// An empty name is refused, so no shortcut named ".lnk" is created.
			if(this.textLinkName.Text == ""){
				MessageBox.Show("ショートカット名を入力して下さい。","Comic Browser",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}

			ShellLink myShellLink	= new ShellLink();
			string targetFileName	= Path.Combine(this.GetAppPath(), "ComicBrowser.exe");
			
			// The shortcut goes in the user's SendTo folder; an existing shortcut with the same
			// name is written over by Save.
			myShellLink.ShortCutFile = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.SendTo), 
				this.textLinkName.Text + ".lnk");

			myShellLink.Target		 = targetFileName;
			myShellLink.Arguments    = "";
			myShellLink.Description  = "Comic Browser";
			// The icon is taken from the executable itself, using its first icon.
			myShellLink.IconPath     = targetFileName;
			myShellLink.IconIndex    = 0;
			myShellLink.Save();
			myShellLink = null;

			MessageBox.Show("登録しました。","Comic Browser",MessageBoxButtons.OK,MessageBoxIcon.Information);

		}

		/// <summary>
		/// アプリケーションのパスを取得する
		/// </summary>
		private string GetAppPath()
		{
			// The directory comes from the running assembly's file location, not from the working
			// directory, so it is the same however the program was started.
			FileInfo appFileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
			return appFileInfo.DirectoryName;
		}

		/// <summary>
		/// ネイティブイメージキャッシュにComicBrowserを登録する
		/// </summary>
		private void buttonImageCacheRegister_Click(object sender, System.EventArgs e)
		{
			ProcessStartInfo psi	= new ProcessStartInfo();
			// ngen.exe is taken from the directory of the runtime currently running this program.
			psi.FileName            = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "ngen.exe");
			psi.RedirectStandardInput = false;
			psi.RedirectStandardOutput= true;
			// UseShellExecute must be false for standard output to be redirected.
			psi.UseShellExecute      = false;
			psi.CreateNoWindow		= true;

			string targetFileName	= Path.Combine(this.GetAppPath(), "ComicBrowser.exe");
			string results			= null;
			
			// The first run removes any existing native image named ComicBrowser before the second
			// run installs a new one.
			psi.Arguments			="/delete /nologo \"ComicBrowser\"";
			Process p             	= Process.Start(psi);
			// Output is read to the end before WaitForExit; waiting first can hang once the pipe
			// buffer fills.
			results					= p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			p.Dispose();

			psi.Arguments			="/nologo \"" + targetFileName + "\"";
			p             			= Process.Start(psi);
			// The first run's output is overwritten, so only the install run decides the result.
			results					= p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			p.Dispose();

			// Success is judged only by whether the install run's output contains "ComicBrowser";
			// the exit code is not checked.
			if(0 <= results.IndexOf("ComicBrowser")){
				MessageBox.Show("ネイティブイメージキャッシュへの登録に成功しました。","Comic Browser",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}else{
				MessageBox.Show("ネイティブイメージキャッシュへの登録に失敗しました。");
				return;
			}
		}
	}
}
