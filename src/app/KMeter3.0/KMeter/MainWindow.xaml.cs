/*
 * Hosts up to six meter controls in a borderless window and manages everything around them: the
 * tray icon and its menu, a global keyboard hook that feeds a 0–100 counter, and the XML settings
 * file that holds window position, display options, meter order, colours and an encoded license
 * value. Options live in the static setInfo struct, which every method here reads or writes. On
 * Loaded, loadSettings fills setInfo, setNetworkInfo lists the network interface instances, and
 * ReflectionSettings lays out and colours the meters. Changes made through the menus or the
 * settings dialog go back through ReflectionSettings, and saveSettings writes them out.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Drawing;

using System.Windows.Forms;

using MessageBox = System.Windows.MessageBox;

namespace KMeter
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Upper bound on how many meters can be shown. It sizes meterType and limits the layout
        /// count in adjustmentWinSize.
        /// </summary>
        static public int maxMeters = 6;
        /// <summary>
        /// Long display names indexed by meter type number. Index 0 is empty and stands for "no
        /// meter", and types 1 to 6 follow the same order as strMode.
        /// </summary>
        static public string[] mName = new string[] {
                "",
                "CPU使用率",
                "物理メモリ使用率",
                "仮想メモリ使用率",
                "ディスクアクセス率",
                "キーボード使用頻度",
                "ネットワーク使用率" };
        /// <summary>
        /// Short labels written into each meter's modeText, indexed by the type number stored in
        /// setInfo.meterType. An unused slot (type 0) gets the empty label.
        /// </summary>
        static string[] strMode = new string[] {
                "",
                "CPU",
                "Mem",
                "VMem",
                "Disk",
                "Key",
                "Net" };

        /// <summary>
        /// Two built-in colour palettes: def1* and def2*, one colour per meter part. In this file
        /// only the def1 set is used, as the fallback whenever no valid colour block is loaded, and
        /// it is paired with colorType 1.
        /// </summary>
        public static System.Windows.Media.Color def1ColorNeedle = System.Windows.Media.Color.FromRgb(255, 0, 0);
        public static System.Windows.Media.Color def2ColorNeedle = System.Windows.Media.Color.FromRgb(224, 0, 0);
        public static System.Windows.Media.Color def1ColorShaft = System.Windows.Media.Color.FromRgb(112, 112, 112);
        public static System.Windows.Media.Color def2ColorShaft = System.Windows.Media.Color.FromRgb(48, 80, 48);
        public static System.Windows.Media.Color def1ColorBackgroundInside = System.Windows.Media.Color.FromRgb(102, 102, 102);
        public static System.Windows.Media.Color def2ColorBackgroundInside = System.Windows.Media.Color.FromRgb(48, 48, 112);
        public static System.Windows.Media.Color def1ColorBackgroundOutside = System.Windows.Media.Color.FromRgb(34, 34, 34);
        public static System.Windows.Media.Color def2ColorBackgroundOutside = System.Windows.Media.Color.FromRgb(16, 16, 16);
        public static System.Windows.Media.Color def1ColorMode = System.Windows.Media.Color.FromRgb(176, 176, 176);
        public static System.Windows.Media.Color def2ColorMode = System.Windows.Media.Color.FromRgb(48, 160, 48);
        public static System.Windows.Media.Color def1ColorScaleWhite = System.Windows.Media.Color.FromRgb(160, 160, 160);
        public static System.Windows.Media.Color def2ColorScaleWhite = System.Windows.Media.Color.FromRgb(32, 224, 32);
        public static System.Windows.Media.Color def1ColorScaleRed = System.Windows.Media.Color.FromRgb(240, 16, 16);
        public static System.Windows.Media.Color def2ColorScaleRed = System.Windows.Media.Color.FromRgb(255, 48, 0);
        public static System.Windows.Media.Color def1ColorScaleValue = System.Windows.Media.Color.FromRgb(240, 240, 240);
        public static System.Windows.Media.Color def2ColorScaleValue = System.Windows.Media.Color.FromRgb(64, 240, 64);
        public static System.Windows.Media.Color def1ColorBorder = System.Windows.Media.Color.FromRgb(85, 85, 85);
        public static System.Windows.Media.Color def2ColorBorder = System.Windows.Media.Color.FromRgb(64, 80, 64);

        /// <summary>
        /// Keyboard activity level, kept between 0 and 100 by keyHookProc. It is public static, so
        /// there is one value for the whole process.
        /// </summary>
        public static int keybordUse = 0;

        /// <summary>
        /// Assembly title, filled in by setNetworkInfo and used as the caption of its warning
        /// boxes.
        /// </summary>
        string aplTitle;

        /// <summary>
        /// All user options in one value type. It is held in the static setInfo and is written out
        /// and read back by saveSettings and loadSettings.
        /// </summary>
        public struct settingsInfo
        {
            public bool topmost;                // 最前面に表示
            public bool needleShadow;           // メーター針の影
            public double opacity;              // 不透明度
            /// <summary>
            /// Scale factor applied to gridBase. loadSettings clamps it to 0.5–4.0, and
            /// adjustmentWinSize may shrink it further to fit the primary screen.
            /// </summary>
            public double size;                 // 表示サイズ
            /// <summary>
            /// When true, moving the mouse over the window shows it fully opaque for about three
            /// seconds (see mainWindow_MouseMove).
            /// </summary>
            public bool opacityCancel;          // 不透明のカーソルキャンセル
            /// <summary>
            /// Meter type per slot, read from index 0 upward. The first 0 ends the list, so entries
            /// after a zero are neither shown nor saved.
            /// </summary>
            public int[] meterType;             // メーター種類
            /// <summary>
            /// True lays the meters out in a row, false stacks them in a column.
            /// </summary>
            public bool horizontal;             // メーター横並び
            public int colorType;               // カラー設定
            public System.Windows.Media.Color colorNeedle;           // カラー：メーター針
            public System.Windows.Media.Color colorShaft;            // カラー：メーター針・シャフト
            public System.Windows.Media.Color colorBackgroundInside; // カラー：メーター背景・内側
            public System.Windows.Media.Color colorBackgroundOutside;// カラー：メーター背景・外側
            public System.Windows.Media.Color colorMode;                 // カラー：文字モード
            public System.Windows.Media.Color colorScaleWhite;       // カラー：メーター文字
            public System.Windows.Media.Color colorScaleRed;         // カラー：メーター文字・赤
            public System.Windows.Media.Color colorScaleValue;       // カラー：メーター数値
            public System.Windows.Media.Color colorBorder;               // カラー：メーター枠
            /// <summary>
            /// Plain license value kept in memory. In the file it exists only in the form produced
            /// by ClassEncrypt, keyed with the computer name, and null means none.
            /// </summary>
            public String licenseKey;           // ライセンスキー
            /// <summary>
            /// One entry per instance of the "Network Interface" performance category, rebuilt by
            /// setNetworkInfo on each load. It stays null if that category is not found.
            /// </summary>
            public NetworkInfo[] netInf;        // ネットワーク情報
            public float netMax;                // ネットワーク使用量・最大値
        }

        // ショートカット起動時の動きを考慮し、パスを直接指定
        string settingFile = Assembly.GetExecutingAssembly().Location + ".config";

        /// <summary>
        /// Single shared options instance. Because it is static, changes made through the settings
        /// dialog or the menus take effect here directly and are applied by ReflectionSettings.
        /// </summary>
        public static settingsInfo setInfo;

        NotifyIcon _notifyIcon;
        /// <summary>
        /// Kept so the settings menu item can tell whether a dialog is already loaded and avoid
        /// opening a second one.
        /// </summary>
        SettingWindow settingWindow;

        private static KeyboardHook keyHook;
        private System.Windows.Forms.ToolStripMenuItem topmostItem;

        /// <summary>
        /// Seconds left before the configured opacity is restored. MouseMove resets it to 3 and
        /// MyTimerMethod counts it down.
        /// </summary>
        private int opacityTimerCount;
        /// <summary>
        /// One-second timer that runs only while the opacity override is active. It is started in
        /// MouseMove and stopped in MyTimerMethod.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// Builds the window, the keyboard hook, the tray icon with its context menu, and the
        /// opacity timer. Settings are not read here: that happens in mainWindow_Loaded, once the
        /// named XAML elements are ready.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Sized one larger than maxMeters. The extra slot is never written in this file and so
            // stays 0, which ends any scan of the list.
            setInfo.meterType = new int[maxMeters + 1];
            // Default upper bound for network usage. Nothing in this file reads it back from or
            // writes it to the settings file, so it is this value on every start.
            setInfo.netMax = 100000.0f;

            // 表示のタスクバー表示を設定
            this.ShowInTaskbar = false;

            // キーボードフック
            keyHook = new KeyboardHook();
            // Every hooked key event raises keyHookProc, which raises the keyboard meter level.
            keyHook.KeyboardHooked += new KeyboardHookedEventHandler(keyHookProc);

            // システムトレイ
            _notifyIcon = new NotifyIcon();
            _notifyIcon.Text = "KMeter";
            System.Reflection.Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The tray icon image is read from a resource embedded in the executing assembly, so
            // it needs no separate file beside the program.
            _notifyIcon.Icon = new Icon(myAssembly.GetManifestResourceStream("KMeter.KMeter.ico"));
            _notifyIcon.Visible = true;

            // Tray menu, in order: always-on-top toggle, options, separator, reset settings, reset
            // position, separator, exit.
            System.Windows.Forms.ContextMenuStrip cms = new System.Windows.Forms.ContextMenuStrip();

            this.topmostItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topmostItem.Text = "常に手前に表示(&T)";
            cms.Items.Add(this.topmostItem);
            topmostItem.Click += new EventHandler(topmostItem_Click);

            System.Windows.Forms.ToolStripMenuItem settingsItem = new System.Windows.Forms.ToolStripMenuItem();
            settingsItem.Text = "オプション設定(&O)";
            cms.Items.Add(settingsItem);
            settingsItem.Click += new EventHandler(settingsItem_Click);

            ToolStripSeparator toolSep1 = new ToolStripSeparator();
            cms.Items.Add(toolSep1);

            System.Windows.Forms.ToolStripMenuItem settingClearItm = new System.Windows.Forms.ToolStripMenuItem();
            settingClearItm.Text = "設定を初期化する(&C)";
            cms.Items.Add(settingClearItm);
            settingClearItm.Click += new EventHandler(settingClearItm_Click);

            System.Windows.Forms.ToolStripMenuItem defSizeItm = new System.Windows.Forms.ToolStripMenuItem();
            defSizeItm.Text = "表示位置を元に戻す(&D)";
            cms.Items.Add(defSizeItm);
            defSizeItm.Click += new EventHandler(defSizeItem_Click);

            ToolStripSeparator toolSep2 = new ToolStripSeparator();
            cms.Items.Add(toolSep2);

            System.Windows.Forms.ToolStripMenuItem exitItem = new System.Windows.Forms.ToolStripMenuItem();
            exitItem.Text = "終了(&X)";
            cms.Items.Add(exitItem);
            exitItem.Click += new EventHandler(exitItem_Click);

            // The tray menu and the window's own context menu items share the same handlers, so
            // both stay in step with setInfo.
            _notifyIcon.ContextMenuStrip = cms;
            _notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(_notifyIcon_MouseClick);

            // メニュー：常に手前に表示
            this.topmostMenuItem.Click += (sender, e) => this.topmostItem_Click(sender, e);
            // メニュー：オプション設定                      
            this.settingMeterMenuItem.Click += (sender, e) => this.settingsItem_Click(sender, e);
            // メニュー：終了                                    
            this.exitMeterMenuItem.Click += (sender, e) => this.exitItem_Click(sender, e);

            // Created stopped: it only starts when the mouse moves over the window with
            // opacityCancel enabled.
            timer = new System.Windows.Threading.DispatcherTimer();
            // 間隔を1秒(0:0:1に指定
            timer.Interval = new TimeSpan(0, 0, 1);
            // 実行するメソッドの登録
            timer.Tick += new EventHandler(MyTimerMethod);
        }

        /// <summary>
        /// Scans every performance counter category for "Network Interface" and builds
        /// setInfo.netInf from that category's instance names, each starting with zeros. If the
        /// category is missing or its instances cannot be read, it warns the user and leaves netInf
        /// as it was.
        /// </summary>
        void setNetworkInfo()
        {
            AssemblyTitleAttribute asmTitle = System.Attribute.GetCustomAttribute(
                Assembly.GetExecutingAssembly(),
                typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            // Must be set before either warning below, since it becomes their caption.
            aplTitle = asmTitle.Title;

            PerformanceCounterCategory[] pcc = PerformanceCounterCategory.GetCategories();
            bool	findFlg = false;
            foreach (PerformanceCounterCategory myCategory in pcc)
            {
                try
                {
                    // Only this category is used. Its instance names identify the network adapters
                    // the meters can read.
                    if (myCategory.CategoryName == "Network Interface")
                    {
                        string[] instanceNames = myCategory.GetInstanceNames();
                        int		max = instanceNames.Length;
                        // Replaces any earlier array, so after a match netInf holds exactly the
                        // current instances. With no adapters, it is an empty array.
                        setInfo.netInf = new NetworkInfo[max];
                        for (int stc=0; stc<max; stc++)
                        {
                            setInfo.netInf[stc] = new NetworkInfo(instanceNames[stc], 0, 0);
                        }

                        // Set only after the whole array is built. If GetInstanceNames throws, the
                        // flag stays false and the user sees this warning and then the one below.
                        findFlg = true;                        
                    }
                }
                catch (InvalidOperationException exOao)
                {
                    MessageBox.Show(
                        @"Network Interface(InstanceName)の情報を取得できませんでした。" + "\n" +
                        @"ネットワーク使用率の値は取得できません。" + "\n\n" +
                        exOao.Message,
                        aplTitle, MessageBoxButton.OK,
                        MessageBoxImage.Warning,
                        MessageBoxResult.OK);
                }
            }

            // Covers both an absent category and a category whose instances could not be read.
            if (findFlg == false)
            {
                MessageBox.Show(
                    @"Network Interface(InstanceName)の情報を取得できませんでした。" + "\n" +
                    @"ネットワーク使用率の値は取得できません。",
                    aplTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Each hooked key event raises the keyboard level by 3, capped at 100. Example: from 94,
        /// one key gives 97, the next 100, and the next stays at 100.
        /// </summary>
        private void keyHookProc(object sender, KeyboardHookedEventArgs e)
        {
            keybordUse += 3;
            if (keybordUse > 100)
            {
                keybordUse = 100;
            }
        }

        /// <summary>
        /// Reapplies the saved always-on-top choice before the context menu opens.
        /// </summary>
        private void Window_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //常に最前面には非表示
            Topmost = setInfo.topmost;
        }

        /// <summary>
        /// Reapplies the saved topmost state and then lets the user drag the borderless window.
        /// DragMove returns when the button is released.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //常に最前面には非表示
            Topmost = setInfo.topmost;
            //ウィンドウのドラッグによる移動 
            this.DragMove();
        }

        /// <summary>
        /// Saving on button release stores the position reached by a drag. Any exception is
        /// swallowed so a failed save never interrupts the user.
        /// </summary>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                saveSettings();
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Saves options and position on close, then removes the tray icon. Errors are swallowed so
        /// closing always proceeds.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                saveSettings();
                _notifyIcon.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills setInfo and the window position from App.settingFile, or from built-in defaults if
        /// the file does not exist. Every value passes through Convert in the current culture,
        /// matching how saveSettings writes them.
        /// </summary>
        private void loadSettings()
        {
            // A missing element or attribute throws a NullReferenceException that reaches the
            // outer catch. That shows a message, and the values read before the failure stay in
            // place.
            if (File.Exists(App.settingFile))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(App.settingFile);
                    //ルート要素を取得する
                    XmlElement root = xmlDoc.DocumentElement;

                    // window
                    XmlNode child = root.GetElementsByTagName("window")[0];
                    // Position is restored before ReflectionSettings runs, so the window appears
                    // where it was last saved.
                    mainWindow.Left = Convert.ToDouble(child.Attributes["left"].Value);
                    mainWindow.Top = Convert.ToDouble(child.Attributes["top"].Value);
                    printPos(this.meterGrid);

                    // option
                    XmlElement optionElement = (XmlElement)root.GetElementsByTagName("option")[0];

                    // option - view
                    XmlNode child2 = optionElement.GetElementsByTagName("view")[0];
                    setInfo.topmost = Convert.ToBoolean(child2.Attributes["topmost"].Value);
                    setInfo.needleShadow = Convert.ToBoolean(child2.Attributes["needleShadow"].Value);
                    setInfo.opacity = Convert.ToDouble(child2.Attributes["opacity"].Value);
                    setInfo.opacityCancel = Convert.ToBoolean(child2.Attributes["opacityCancel"].Value);
                    setInfo.size = Convert.ToDouble(child2.Attributes["size"].Value);

                    // Opacity is clamped to 0.3–1.0, so a value edited by hand cannot make the
                    // window invisible. Example: 0.1 becomes 0.3.
                    if (setInfo.opacity < 0.3)
                    {
                        setInfo.opacity = 0.3;
                    }
                    else if (setInfo.opacity > 1.0)
                    {
                        setInfo.opacity = 1.0;
                    }

                    // Size is clamped to 0.5–4.0. adjustmentWinSize may lower it further to fit
                    // the screen.
                    if (setInfo.size < 0.5)
                    {
                        setInfo.size = 0.5;
                    }
                    else if (setInfo.size > 4.0)
                    {
                        setInfo.size = 4.0;
                    }

                    // option - mode
                    XmlNode child3 = optionElement.GetElementsByTagName("mode")[0];
                    // The order attribute is a comma list of type numbers. Example: "1,3" gives
                    // slots 0 and 1 the values 1 and 3, and slots 2–5 get 0. Tokens past the sixth
                    // are ignored.
                    String	strOrder = child3.Attributes["order"].Value;
                    String[] token = strOrder.Split(',');
                    for (int cnt=0; cnt<maxMeters; cnt++)
                    {
                        if (token.Length >= cnt+1)
                        {
                            // A token that is not an integer throws here, and the outer catch
                            // reports it.
                            setInfo.meterType[cnt] = Convert.ToInt32(token[cnt]);
                        }
                        else
                        {
                            setInfo.meterType[cnt] = 0;
                        }
                    }
                    
                    setInfo.horizontal = Convert.ToBoolean(child3.Attributes["horizontal"].Value);

                    // option - color
                    try
                    {
                        // The colour block has its own try. If the element or any attribute is
                        // missing or malformed, every colour reverts to the def1 palette,
                        // including colours already parsed above.
                        XmlNode child4 = optionElement.GetElementsByTagName("color")[0];
                        setInfo.colorType = Convert.ToInt32(child4.Attributes["type"].Value);

                        // Colours are stored as HTML strings such as "#FF0000". ColorTranslator
                        // parses them, and only R, G and B are kept, so alpha is always opaque.
                        System.Drawing.Color iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["needle"].Value);
                        setInfo.colorNeedle = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);

                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["shaft"].Value);
                        setInfo.colorShaft = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);

                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["backIn"].Value);
                        setInfo.colorBackgroundInside = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);
                        
                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["backOut"].Value);
                        setInfo.colorBackgroundOutside = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);
                        
                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["mode"].Value);
                        setInfo.colorMode = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);
    
                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["scaleWhite"].Value);
                        setInfo.colorScaleWhite = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);
                        
                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["scaleRed"].Value);
                        setInfo.colorScaleRed = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);
                        
                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["scaleValue"].Value);
                        setInfo.colorScaleValue = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);

                        iColor = System.Drawing.ColorTranslator.FromHtml(child4.Attributes["border"].Value);
                        setInfo.colorBorder = System.Windows.Media.Color.FromRgb(iColor.R, iColor.G, iColor.B);
                    }
                    catch (System.Exception)
                    {
                        setInfo.colorType = 1;
                        setInfo.colorNeedle = def1ColorNeedle;
                        setInfo.colorShaft = def1ColorShaft;
                        setInfo.colorBackgroundInside = def1ColorBackgroundInside;
                        setInfo.colorBackgroundOutside = def1ColorBackgroundOutside;
                        setInfo.colorMode = def1ColorMode;
                        setInfo.colorScaleWhite = def1ColorScaleWhite;
                        setInfo.colorScaleRed = def1ColorScaleRed;
                        setInfo.colorScaleValue = def1ColorScaleValue;
                        setInfo.colorBorder = def1ColorBorder;
                    }

                    // license
                    setInfo.licenseKey = null;
                    // The license element is optional. A missing node, attribute or decoding
                    // failure leaves licenseKey null without any message.
                    try
                    {
                        XmlNode child5 = optionElement.GetElementsByTagName("license")[0];
                        
                        if (child5 != null)
                        {
                            String cipherStr = child5.Attributes["cipherKey"].Value;
                            String computerName = System.Environment.GetEnvironmentVariable("COMPUTERNAME");

                            // The stored value is decoded with the COMPUTERNAME environment
                            // variable as the second argument. saveSettings encodes with the same
                            // variable, so reading it on a machine with a different name does not
                            // give the same result.
                            setInfo.licenseKey = ClassEncrypt.DecryptString(cipherStr, computerName);
                        }
                    }
                    catch (System.Exception exDef)
                    {
                    }

                }
                catch (System.Exception exE1)
                {
                    // Any failure in the required parts ends loading here with the message and
                    // stack trace. Settings read before the failure remain applied.
                    MessageBox.Show("設定の読み込みに失敗しました。\n\n(" + exE1.Message + ")\n\n" + exE1.StackTrace);
                }
            }
            else
            {
                // Defaults when no file exists: top-left position, fully opaque, scale 1, not
                // topmost, no needle shadow.
                mainWindow.Left = 0;
                mainWindow.Top = 0;
                printPos(this.meterGrid);

                setInfo.topmost = false;
                setInfo.needleShadow = false;
                setInfo.opacity = 1.0f;
                setInfo.opacityCancel = false;
                setInfo.size = 1.0f;

                // A single meter of type 1 (the first entry in strMode); the zeros leave the other
                // five slots empty.
                setInfo.meterType[0] = 1;
                setInfo.meterType[1] = 0;
                setInfo.meterType[2] = 0;
                setInfo.meterType[3] = 0;
                setInfo.meterType[4] = 0;
                setInfo.meterType[5] = 0;

                setInfo.horizontal = false;
                        
                setInfo.colorType = 1;
                setInfo.colorNeedle = def1ColorNeedle;
                setInfo.colorShaft = def1ColorShaft;
                setInfo.colorBackgroundInside = def1ColorBackgroundInside;
                setInfo.colorBackgroundOutside = def1ColorBackgroundOutside;
                setInfo.colorMode = def1ColorMode;
                setInfo.colorScaleWhite = def1ColorScaleWhite;
                setInfo.colorScaleRed = def1ColorScaleRed;
                setInfo.colorScaleValue = def1ColorScaleValue;
                setInfo.colorBorder = def1ColorBorder;

                setInfo.licenseKey = null;
            }
        }

        /// <summary>
        /// Writes the whole setInfo and the window position to App.settingFile as XML, replacing
        /// the file. It does nothing when App.saveFlg is false, and reports any failure in a
        /// message box instead of throwing.
        /// </summary>
        private void saveSettings()
        {
            // App.saveFlg controls whether anything is written at all, so every caller can call
            // this unconditionally.
            if (App.saveFlg == false)
            {
                return;
            }

            // Resulting layout: a settings element holding window(left, top) and option, where
            // option holds view, mode, color and, only when a license is set, license.
            try
            {
                //XmlDocumentオブジェクトの作成
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

                //ルート要素を作成する
                System.Xml.XmlElement root = doc.CreateElement("settings");
                doc.AppendChild(root);

                // 子要素を作成する:window
                System.Xml.XmlElement element1 = doc.CreateElement("window");
                System.Xml.XmlAttribute attrElem1_1 = doc.CreateAttribute("left");
                attrElem1_1.Value = mainWindow.Left.ToString();
                element1.Attributes.Append(attrElem1_1);
                System.Xml.XmlAttribute attrElem1_2 = doc.CreateAttribute("top");
                attrElem1_2.Value = mainWindow.Top.ToString();
                element1.Attributes.Append(attrElem1_2);
                root.AppendChild(element1);

                // 子要素を作成する:option
                System.Xml.XmlElement element2 = doc.CreateElement("option");
                root.AppendChild(element2);

                // 孫要素を作成する:view
                System.Xml.XmlElement element2_1 = doc.CreateElement("view");
                System.Xml.XmlAttribute attrElem2_1_1 = doc.CreateAttribute("topmost");
                attrElem2_1_1.Value = setInfo.topmost.ToString();
                element2_1.Attributes.Append(attrElem2_1_1);
                System.Xml.XmlAttribute attrElem2_1_2 = doc.CreateAttribute("needleShadow");
                attrElem2_1_2.Value = setInfo.needleShadow.ToString();
                element2_1.Attributes.Append(attrElem2_1_2);
                System.Xml.XmlAttribute attrElem2_1_3 = doc.CreateAttribute("opacity");
                // Opacity and size are written as they stand. Clamping happens only on load.
                attrElem2_1_3.Value = setInfo.opacity.ToString();
                element2_1.Attributes.Append(attrElem2_1_3);
                System.Xml.XmlAttribute attrElem2_1_4 = doc.CreateAttribute("size");
                attrElem2_1_4.Value = setInfo.size.ToString();
                element2_1.Attributes.Append(attrElem2_1_4);
                System.Xml.XmlAttribute attrElem2_1_5 = doc.CreateAttribute("opacityCancel");
                attrElem2_1_5.Value = setInfo.opacityCancel.ToString();
                element2_1.Attributes.Append(attrElem2_1_5);
                element2.AppendChild(element2_1);

                // 孫要素を作成する:meter
                System.Xml.XmlElement element2_2 = doc.CreateElement("mode");

                // Starts as null so that string concatenation produces just the appended text.
                String strOrder = null;
                try
                {
                    // Writes each type until the first non-positive one. Example: {1,3,0,...}
                    // builds "1,3,", then the trailing comma is removed to give "1,3".
                    for (int cnt=0; cnt<=5; cnt++)
                    {
                        if (setInfo.meterType[cnt] <= 0)
                        {
                            break;
                        }

                        strOrder += setInfo.meterType[cnt].ToString() + ",";
                    }

                    // If slot 0 is already 0, strOrder is still null here, so this throws and the
                    // catch stores "1".
                    strOrder = strOrder.Substring(0, strOrder.Length-1);
                }
                catch (System.Exception exOrder)
                {
                    // Fallback order: a single meter of type 1, the same as the no-file default.
                    strOrder = "1";
                }

                System.Xml.XmlAttribute attrElem2_2_1 = doc.CreateAttribute("order");
                attrElem2_2_1.Value = strOrder;
                element2_2.Attributes.Append(attrElem2_2_1);
                System.Xml.XmlAttribute attrElem2_2_2 = doc.CreateAttribute("horizontal");
                attrElem2_2_2.Value = setInfo.horizontal.ToString();
                element2_2.Attributes.Append(attrElem2_2_2);
                element2.AppendChild(element2_2);

                // 孫要素を作成する:color
                System.Xml.XmlElement element2_3 = doc.CreateElement("color");
                System.Xml.XmlAttribute attrElem2_3_1 = doc.CreateAttribute("type");
                attrElem2_3_1.Value = setInfo.colorType.ToString();
                element2_3.Attributes.Append(attrElem2_3_1);
                System.Xml.XmlAttribute attrElem2_3_2 = doc.CreateAttribute("needle");
                // Written as #RRGGBB with two uppercase hex digits per channel, which
                // ColorTranslator.FromHtml parses back. Example: (255, 0, 0) becomes "#FF0000".
                // Alpha is not stored.
                attrElem2_3_2.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorNeedle.R, setInfo.colorNeedle.G, setInfo.colorNeedle.B);
                element2_3.Attributes.Append(attrElem2_3_2);
                System.Xml.XmlAttribute attrElem2_3_3 = doc.CreateAttribute("shaft");
                attrElem2_3_3.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorShaft.R, setInfo.colorShaft.G, setInfo.colorShaft.B);
                element2_3.Attributes.Append(attrElem2_3_3);
                System.Xml.XmlAttribute attrElem2_3_4 = doc.CreateAttribute("backIn");
                attrElem2_3_4.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorBackgroundInside.R, setInfo.colorBackgroundInside.G, setInfo.colorBackgroundInside.B);
                element2_3.Attributes.Append(attrElem2_3_4);
                System.Xml.XmlAttribute attrElem2_3_5 = doc.CreateAttribute("backOut");
                attrElem2_3_5.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorBackgroundOutside.R, setInfo.colorBackgroundOutside.G, setInfo.colorBackgroundOutside.B);
                element2_3.Attributes.Append(attrElem2_3_5);
                System.Xml.XmlAttribute attrElem2_3_6 = doc.CreateAttribute("mode");
                attrElem2_3_6.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorMode.R, setInfo.colorMode.G, setInfo.colorMode.B);
                element2_3.Attributes.Append(attrElem2_3_6);
                System.Xml.XmlAttribute attrElem2_3_7 = doc.CreateAttribute("scaleWhite");
                attrElem2_3_7.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorScaleWhite.R, setInfo.colorScaleWhite.G, setInfo.colorScaleWhite.B);
                element2_3.Attributes.Append(attrElem2_3_7);
                System.Xml.XmlAttribute attrElem2_3_8 = doc.CreateAttribute("scaleRed");
                attrElem2_3_8.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorScaleRed.R, setInfo.colorScaleRed.G, setInfo.colorScaleRed.B);
                element2_3.Attributes.Append(attrElem2_3_8);
                System.Xml.XmlAttribute attrElem2_3_9 = doc.CreateAttribute("scaleValue");
                attrElem2_3_9.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorScaleValue.R, setInfo.colorScaleValue.G, setInfo.colorScaleValue.B);
                element2_3.Attributes.Append(attrElem2_3_9);
                System.Xml.XmlAttribute attrElem2_3_10 = doc.CreateAttribute("border");
                attrElem2_3_10.Value = string.Format("#{0:X2}{1:X2}{2:X2}", setInfo.colorBorder.R, setInfo.colorBorder.G, setInfo.colorBorder.B); 
                element2_3.Attributes.Append(attrElem2_3_10);
                element2.AppendChild(element2_3);

                // 孫要素を作成する:license
                try
                {
                    // The element is written only when a license value exists. Failures inside
                    // this block are swallowed, so the rest of the file is still saved without it.
                    if (setInfo.licenseKey != null)
                    {
                        System.Xml.XmlElement element2_4 = doc.CreateElement("license");
                        System.Xml.XmlAttribute attrElem2_4_1 = doc.CreateAttribute("cipherKey");

                        // Encoded with the current COMPUTERNAME, the same value loadSettings
                        // passes when decoding.
                        String computerName = System.Environment.GetEnvironmentVariable("COMPUTERNAME");
                        String strCipherKey = ClassEncrypt.EncryptString(setInfo.licenseKey, computerName);

                        attrElem2_4_1.Value = strCipherKey;
                        element2_4.Attributes.Append(attrElem2_4_1);

                        System.Xml.XmlAttribute attrElem2_4_2 = doc.CreateAttribute("computerName");
                        attrElem2_4_2.Value = computerName;
                        element2_4.Attributes.Append(attrElem2_4_2);

                        System.Xml.XmlAttribute attrElem2_4_3 = doc.CreateAttribute("userName");
                        attrElem2_4_3.Value = System.Environment.UserName;
                        element2_4.Attributes.Append(attrElem2_4_3);

                        element2.AppendChild(element2_4);
                    }
                }
                catch
                {
                }

                //XMLファイルに保存する
                doc.Save(App.settingFile);
            }
            catch (System.Exception exE1)
            {
                // Reports the failure with message and stack trace. The file is not written, since
                // Save is the last step inside the try.
                MessageBox.Show("設定の保存に失敗しました。\n\n(" + exE1.Message + ")\n\n" + exE1.StackTrace);
            }
        }

        /// <summary>
        /// Order matters: options must be in setInfo and netInf must be built before
        /// ReflectionSettings sizes, colours and first reads the meters.
        /// </summary>
        private void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            loadSettings();
            setNetworkInfo();
            ReflectionSettings();
        }

        /// <summary>
        /// Pushes the current setInfo onto the window and all six meters. Called on load and again
        /// after the settings dialog closes.
        /// </summary>
        private void ReflectionSettings()
        {
            // Runs first because it may reduce setInfo.size to fit the screen, and the reduced
            // value is the one applied to gridBase below.
            adjustmentWinSize();

            // 拡大率の変更
            gridBase.ScaleX = setInfo.size;
            // Uniform scaling of the grid. The window's own size was already multiplied by the
            // same factor in adjustmentWinSize.
            gridBase.ScaleY = setInfo.size;

            // 不透明度
            this.Opacity = setInfo.opacity;

            // 常時表示
            this.Topmost = setInfo.topmost;
            // Keeps the tray check mark and the window menu check in step with the setting.
            topmostItem.Checked = setInfo.topmost;
            topmostMenuItem.IsChecked = setInfo.topmost;

            // カラー
            meter1.updateColor();
            // All six meters are updated, including hidden ones, so a meter revealed later already
            // has the current colours.
            meter2.updateColor();
            meter3.updateColor();
            meter4.updateColor();
            meter5.updateColor();
            meter6.updateColor();
            
            // 指針影
            if (setInfo.needleShadow == true)
            {
                // Both shadow panels on every meter follow the single needleShadow flag.
                meter1.canvasPanelShadow2.Visibility = Visibility.Visible;
                meter1.canvasPanelShadow1.Visibility = Visibility.Visible;
                meter2.canvasPanelShadow2.Visibility = Visibility.Visible;
                meter2.canvasPanelShadow1.Visibility = Visibility.Visible;
                meter3.canvasPanelShadow2.Visibility = Visibility.Visible;
                meter3.canvasPanelShadow1.Visibility = Visibility.Visible;
                meter4.canvasPanelShadow2.Visibility = Visibility.Visible;
                meter4.canvasPanelShadow1.Visibility = Visibility.Visible;
                meter5.canvasPanelShadow2.Visibility = Visibility.Visible;
                meter5.canvasPanelShadow1.Visibility = Visibility.Visible;
                meter6.canvasPanelShadow2.Visibility = Visibility.Visible;
                meter6.canvasPanelShadow1.Visibility = Visibility.Visible;
            }
            else
            {
                meter1.canvasPanelShadow2.Visibility = Visibility.Hidden;
                meter1.canvasPanelShadow1.Visibility = Visibility.Hidden;
                meter2.canvasPanelShadow2.Visibility = Visibility.Hidden;
                meter2.canvasPanelShadow1.Visibility = Visibility.Hidden;
                meter3.canvasPanelShadow2.Visibility = Visibility.Hidden;
                meter3.canvasPanelShadow1.Visibility = Visibility.Hidden;
                meter4.canvasPanelShadow2.Visibility = Visibility.Hidden;
                meter4.canvasPanelShadow1.Visibility = Visibility.Hidden;
                meter5.canvasPanelShadow2.Visibility = Visibility.Hidden;
                meter5.canvasPanelShadow1.Visibility = Visibility.Hidden;
                meter6.canvasPanelShadow2.Visibility = Visibility.Hidden;
                meter6.canvasPanelShadow1.Visibility = Visibility.Hidden;
            }

            // 値の初回取得
            meter1.getValueInit();
            // Each meter takes its first reading, including hidden ones.
            meter2.getValueInit();
            meter3.getValueInit();
            meter4.getValueInit();
            meter5.getValueInit();
            meter6.getValueInit();
        }

        /// <summary>
        /// Works out how many meters to show, positions them in a row or column, sizes the window,
        /// and shrinks setInfo.size if the meters would exceed the primary screen. Finally it
        /// writes each meter's short label.
        /// </summary>
        void adjustmentWinSize()
        {
            // 要素：メーター種類を更新する
            if (setInfo.meterType[0] == 0)
            {
                // At least one meter is always shown: an empty slot 0 becomes type 1.
                setInfo.meterType[0] = 1;
            }

            // 数値：メーター数を更新する
            int meterCnt = 0;
            // Counts leading non-zero entries. Example: {1,5,0,2,...} gives meterCnt 2, and the 2
            // after the zero is ignored.
            for (meterCnt = 0; meterCnt < maxMeters; meterCnt++)
            {
                if (setInfo.meterType[meterCnt] == 0)
                {
                    break;
                }
            }

            // 画面サイズを変更する
            meterGrid.Width = meterCnt * 100;

            // 配置位置を調整する
            switch (meterCnt)
            {
                // meterCnt is always 1 to 6 here, because slot 0 is forced non-zero above and the
                // loop stops at maxMeters.
                default:
                    break;

                case 1:
                    meter1.Visibility = Visibility.Visible;
                    meter2.Visibility = Visibility.Hidden;
                    meter3.Visibility = Visibility.Hidden;
                    meter4.Visibility = Visibility.Hidden;
                    meter5.Visibility = Visibility.Hidden;
                    meter6.Visibility = Visibility.Hidden;

                    meter1.Margin = new Thickness(0, 0, 0, 0);
                    break;

                // Margins come in steps of 100 and mirror each other around the middle. In a row,
                // left and right differ by 100 per neighbour. In a column, top and bottom do the
                // same, and the right margin is (meterCnt − 1) × 100 for every meter.
                case 2:
                    meter1.Visibility = Visibility.Visible;
                    meter2.Visibility = Visibility.Visible;
                    meter3.Visibility = Visibility.Hidden;
                    meter4.Visibility = Visibility.Hidden;
                    meter5.Visibility = Visibility.Hidden;
                    meter6.Visibility = Visibility.Hidden;

                    if (setInfo.horizontal == true)
                    {
                        meter1.Margin = new Thickness(0, 0, 100, 0);
                        meter2.Margin = new Thickness(100, 0, 0, 0);
                    }
                    else
                    {
                        meter1.Margin = new Thickness(0, 0, 100, 100);
                        meter2.Margin = new Thickness(0, 100, 100, 0);
                    }
                    break;

                case 3:
                    meter1.Visibility = Visibility.Visible;
                    meter2.Visibility = Visibility.Visible;
                    meter3.Visibility = Visibility.Visible;
                    meter4.Visibility = Visibility.Hidden;
                    meter5.Visibility = Visibility.Hidden;
                    meter6.Visibility = Visibility.Hidden;

                    if (setInfo.horizontal == true)
                    {
                        meter1.Margin = new Thickness(0, 0, 200, 0);
                        meter2.Margin = new Thickness(0, 0, 0, 0);
                        meter3.Margin = new Thickness(200, 0, 0, 0);
                    }
                    else
                    {
                        meter1.Margin = new Thickness(0, 0, 200, 200);
                        meter2.Margin = new Thickness(0, 0, 200, 0);
                        meter3.Margin = new Thickness(0, 200, 200, 0);
                    }
                    break;

                case 4:
                    meter1.Visibility = Visibility.Visible;
                    meter2.Visibility = Visibility.Visible;
                    meter3.Visibility = Visibility.Visible;
                    meter4.Visibility = Visibility.Visible;
                    meter5.Visibility = Visibility.Hidden;
                    meter6.Visibility = Visibility.Hidden;

                    if (setInfo.horizontal == true)
                    {
                        meter1.Margin = new Thickness(0, 0, 300, 0);
                        meter2.Margin = new Thickness(0, 0, 100, 0);
                        meter3.Margin = new Thickness(100, 0, 0, 0);
                        meter4.Margin = new Thickness(300, 0, 0, 0);
                    }
                    else
                    {
                        meter1.Margin = new Thickness(0, 0, 300, 300);
                        meter2.Margin = new Thickness(0, 0, 300, 100);
                        meter3.Margin = new Thickness(0, 100, 300, 0);
                        meter4.Margin = new Thickness(0, 300, 300, 0);
                    }
                    break;

                case 5:
                    meter1.Visibility = Visibility.Visible;
                    meter2.Visibility = Visibility.Visible;
                    meter3.Visibility = Visibility.Visible;
                    meter4.Visibility = Visibility.Visible;
                    meter5.Visibility = Visibility.Visible;
                    meter6.Visibility = Visibility.Hidden;

                    if (setInfo.horizontal == true)
                    {
                        meter1.Margin = new Thickness(0, 0, 400, 0);
                        meter2.Margin = new Thickness(0, 0, 200, 0);
                        meter3.Margin = new Thickness(0, 0, 0, 0);
                        meter4.Margin = new Thickness(200, 0, 0, 0);
                        meter5.Margin = new Thickness(400, 0, 0, 0);
                    }
                    else
                    {
                        meter1.Margin = new Thickness(0, 0, 400, 400);
                        meter2.Margin = new Thickness(0, 0, 400, 200);
                        meter3.Margin = new Thickness(0, 0, 400, 0);
                        meter4.Margin = new Thickness(0, 200, 400, 0);
                        meter5.Margin = new Thickness(0, 400, 400, 0);
                    }
                    break;

                case 6:
                    meter1.Visibility = Visibility.Visible;
                    meter2.Visibility = Visibility.Visible;
                    meter3.Visibility = Visibility.Visible;
                    meter4.Visibility = Visibility.Visible;
                    meter5.Visibility = Visibility.Visible;
                    meter6.Visibility = Visibility.Visible;

                    if (setInfo.horizontal == true)
                    {
                        meter1.Margin = new Thickness(0, 0, 500, 0);
                        meter2.Margin = new Thickness(0, 0, 300, 0);
                        meter3.Margin = new Thickness(0, 0, 100, 0);
                        meter4.Margin = new Thickness(100, 0, 0, 0);
                        meter5.Margin = new Thickness(300, 0, 0, 0);
                        meter6.Margin = new Thickness(500, 0, 0, 0);
                    }
                    else
                    {
                        meter1.Margin = new Thickness(0, 0, 500, 500);
                        meter2.Margin = new Thickness(0, 0, 500, 300);
                        meter3.Margin = new Thickness(0, 0, 500, 100);
                        meter4.Margin = new Thickness(0, 100, 500, 0);
                        meter5.Margin = new Thickness(0, 300, 500, 0);
                        meter6.Margin = new Thickness(0, 500, 500, 0);
                    }
                    break;
            }

            // Only the primary screen is used as the limit, whichever monitor the window sits on.
            double iDispHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            double iDispWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            if (setInfo.horizontal == true)
            {
                // Example: meter width 100, size 4 and 6 meters need 2400. On a 1920-wide screen,
                // size becomes 1920 / 6 / 100 = 3.2, and the row is exactly 1920 wide.
                double iAllMeterSize = meter1.Width * setInfo.size * meterCnt;
                if (iDispWidth < iAllMeterSize)
                {
                    // This changes setInfo.size itself, so the reduced scale is also what
                    // saveSettings stores next.
                    setInfo.size = iDispWidth / meterCnt / meter1.Width;
                    iAllMeterSize = meter1.Width * setInfo.size * meterCnt;
                }
                this.Height = meter1.Height * setInfo.size;
                this.Width = iAllMeterSize;
            }
            else
            {
                // Same fit for a column, using height. Example: meter height 100, size 3 and 4
                // meters need 1200. On a 1080-high screen, size becomes 2.7.
                double iAllMeterSize = meter1.Height * setInfo.size * meterCnt;
                if (iDispHeight < iAllMeterSize)
                {
                    setInfo.size = iDispHeight / meterCnt / meter1.Height;
                    iAllMeterSize = meter1.Height * setInfo.size * meterCnt;
                }
                this.Height = iAllMeterSize;
                this.Width = meter1.Width * setInfo.size;
            }

            // Type numbers index strMode directly, so slot values must be 0–6. A 0 gives an empty
            // label on the hidden meter.
            meter1.modeText.Content = strMode[setInfo.meterType[0]];
            meter2.modeText.Content = strMode[setInfo.meterType[1]];
            meter3.modeText.Content = strMode[setInfo.meterType[2]];
            meter4.modeText.Content = strMode[setInfo.meterType[3]];
            meter5.modeText.Content = strMode[setInfo.meterType[4]];
            meter6.modeText.Content = strMode[setInfo.meterType[5]];
        }

        /// <summary>
        /// Appends one line to debug.log in the current working directory using Shift_JIS encoding.
        /// It goes through Console by redirecting standard output to that file first.
        /// </summary>
        void wLog(String msg)
        {
            System.Text.Encoding sjisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");
            System.IO.StreamWriter sw = new StreamWriter("debug.log", true, sjisEnc);
            Console.SetOut(sw);
            Console.WriteLine(msg);
            sw.Dispose();
        }

        /// <summary>
        /// Tray clicks do nothing here. The context menu is opened by NotifyIcon itself on right
        /// click.
        /// </summary>
        private void _notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }
        
        /// <summary>
        /// Opens the settings dialog modally, then reapplies and saves the settings once it closes.
        /// No second dialog is created while one is loaded.
        /// </summary>
        private void settingsItem_Click(object sender, EventArgs e)
        {
            if (settingWindow == null || settingWindow.IsLoaded == false)
            {
                settingWindow = new SettingWindow(this);
                // ShowDialog blocks until the dialog closes, so ReflectionSettings runs with
                // whatever the dialog left in setInfo.
                settingWindow.ShowDialog();

                ReflectionSettings();

                try
                {
                    saveSettings();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// After confirmation, shuts the application down and sets App.settingDeleteFlg. A stored
        /// license gets the stronger warning icon and a note that it must be entered again.
        /// </summary>
        private void settingClearItm_Click(object sender, EventArgs e)
        {
            try
            {
                MessageBoxResult result;

                if (setInfo.licenseKey != null)
                {
                    result = MessageBox.Show(
                            "KMeterの設定を初期の状態に戻します。\n今すぐKMeterを再起動しても" +
                            "宜しいですか？\n\n" +
                            "※ライセンスキーもクリアされるため、再入力が必要となります。",
                            "KMeter",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Warning
                            );
                }
                else
                {
                    result = MessageBox.Show(
                            "KMeterの設定を初期の状態に戻します。\n今すぐKMeterを再起動しても" +
                            "宜しいですか？",
                            "KMeter",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question
                            );
                }

                // Only Yes acts. No leaves everything unchanged.
                if (result == MessageBoxResult.Yes)
                {
                    App.Current.Shutdown();

                    App.settingDeleteFlg = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the window to the screen's top-left corner. It is not saved here: the next
        /// mouse-up, settings dialog or close writes it.
        /// </summary>
        private void defSizeItem_Click(object sender, EventArgs e)
        {
            //位置をリセット
            this.Left = 0;
            this.Top = 0;
        }

        /// <summary>
        /// Toggles always-on-top and updates the window, the tray check and the window menu check
        /// together. The new value is saved by the next saveSettings call.
        /// </summary>
        private void topmostItem_Click(object sender, EventArgs e)
        {
            setInfo.topmost = !setInfo.topmost;

            Topmost = setInfo.topmost;
            topmostItem.Checked = setInfo.topmost;
            topmostMenuItem.IsChecked = setInfo.topmost;
        }

        /// <summary>
        /// Shutdown closes the window, so Window_Closing still saves settings and disposes the tray
        /// icon.
        /// </summary>
        private void exitItem_Click(object sender, EventArgs e)
        {
            try
            {
                App.Current.Shutdown();
            }
            catch
            {
            }
        }

        public void printPos(UIElement el)
        {
            double left = Canvas.GetLeft(el);
            double top = Canvas.GetTop(el);
        }

        /// <summary>
        /// Runs once a second while the opacity override is active. When the countdown reaches
        /// zero, it restores the configured opacity and stops itself.
        /// </summary>
        private void MyTimerMethod(object sender, EventArgs e)
        {
            opacityTimerCount--;
            if (opacityTimerCount <= 0)
            {
                this.Opacity = setInfo.opacity;
                timer.Stop();
            }
        }

        /// <summary>
        /// With opacityCancel on, each mouse move shows the window fully opaque and restarts a
        /// three-tick countdown. Example: the last move sets 3, and the ticks bring it to 2, 1, 0,
        /// so opacity returns about three seconds after the mouse stops.
        /// </summary>
        private void mainWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (setInfo.opacityCancel == true)
            {
                // The timer is started only if it is idle, so repeated moves never reset its
                // phase. They only refill the count.
                if (timer.IsEnabled == false)
                {
                    this.Opacity = 1;
                    timer.Start();
                }
                opacityTimerCount = 3;
            }
        }
    }
}
