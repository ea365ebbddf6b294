/*
 * Settings dialog for the meter window, working on the shared static MainWindow.setInfo object.
 * The constructor copies setInfo into the controls on the display, mode, colour, licence and
 * version tabs. Edits stay only in the controls until okButton_Click writes them all back and
 * closes; Cancel closes without writing. Shown meters are moved between a candidate list and a
 * shown list, and an unlicensed install is capped at two shown meters. The dialog also creates or
 * removes a Startup-folder shortcut, validates and stores a licence key, and can request a full
 * settings reset with an application shutdown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;

using System.Globalization;

using System.Xml.Schema;

using System.Security.Cryptography;

using System.Text;


using System.IO.Compression;

namespace KMeter
{
    /// <summary>
    /// SettingWindow.xaml の相互運用ロジック
    /// </summary>
    public partial class SettingWindow : Window
    {
        /// <summary>
        /// When true, OK pins the meter grid of the main window to the canvas origin before saving
        /// the other settings.
        /// </summary>
        bool isSyokika = false;

        /// <summary>
        /// Owning main window, passed to the constructor; used only to reach meterGrid and printPos
        /// when isSyokika is set.
        /// </summary>
        private MainWindow mw;

        /// <summary>
        /// Assembly title, used both as the shortcut file name and as the caption of the startup
        /// message boxes.
        /// </summary>
        string aplTitle;
        string exeFile;
        /// <summary>
        /// Path of the temporary JScript that creates the startup shortcut; it is written, run and
        /// deleted inside startUpCheckChanged.
        /// </summary>
        string jsFile;
        /// <summary>
        /// Full path of the Startup-folder shortcut; its existence is the only test of whether
        /// startup registration is on.
        /// </summary>
        string lnkFile;

        /// <summary>
        /// Stays false while the constructor fills the controls, so the Checked event raised when
        /// checkBoxStartUp is first set does not register or delete the shortcut.
        /// </summary>
        private bool settingWinLoadedFlg = false;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SettingWindow(MainWindow _mw)
        {
            // Must run first: it creates every control referenced below and hooks up the handlers,
            // which can already fire while the values are being assigned.
            InitializeComponent();

            mw = _mw;

            // 表示タブ
            checkBoxTopMost.IsChecked = MainWindow.setInfo.topmost;
            checkBoxNeedleShadow.IsChecked = MainWindow.setInfo.needleShadow;
            sliderOpacity.Value = MainWindow.setInfo.opacity;
            sliderSize.Value = MainWindow.setInfo.size;
            checkBoxOpacityCancel.IsChecked = MainWindow.setInfo.opacityCancel;

            // Both lists are rebuilt from setInfo, so anything the XAML put in them is discarded.
            ListBoxMeasurementItem.Items.Clear();
            ListBoxViewItem.Items.Clear();

            // meterType is read as a zero-terminated list of indexes into mName, in display order.
            // For example, {3, 1, 0, ...} shows mName[3] and then mName[1], and the first 0 stops
            // the scan.
            for (int i = 0; i < MainWindow.maxMeters; i++)
            {
                if (MainWindow.setInfo.meterType[i] == 0)
                {
                    break;
                }
                ListBoxViewItem.Items.Add(MainWindow.mName[MainWindow.setInfo.meterType[i]]);
            }
            // Builds the candidate list from indexes 1 to maxMeters, skipping any name already
            // shown, so each meter name appears in exactly one of the two lists. Index 0 is never
            // offered.
            for (int i = 1; i <= MainWindow.maxMeters; i++)
            {
                bool flg = false;
                for (int j = 0; j < ListBoxViewItem.Items.Count; j++)
                {
                    if (ListBoxViewItem.Items[j].ToString() == MainWindow.mName[i])
                    {
                        flg = true;
                    }
                }
                if (flg == false)
                {
                    ListBoxMeasurementItem.Items.Add(MainWindow.mName[i]);
                }
            }
            // Applies the unlicensed two-meter cap to the freshly filled lists.
            showNoLicenseJudgment();

            // モードタブ
            if (MainWindow.setInfo.horizontal)
            {
                radioButtonTransverse.IsChecked = true;
            }
            else
            {
                radioButtonLengthwise.IsChecked = true;
            }

            // カラータブ
            switch (MainWindow.setInfo.colorType)
            {
                // Maps colorType 1, 2 and 3 to the Normal, Illumination and Custom radios; any
                // other value falls back to Normal. Checking Normal or Illumination runs its
                // Checked handler, which paints preset colours onto the buttons, so the saved
                // colours must be assigned after this switch.
                case 1:
                    RadioButtonColorNormal.IsChecked = true;
                    break;

                case 2:
                    RadioButtonColorIllumination.IsChecked = true;
                    break;

                case 3:
                    RadioButtonColorCustom.IsChecked = true;
                    break;

                default:
                    RadioButtonColorNormal.IsChecked = true;
                    break;
            }
            // Each colour button shows its setting as the Background. In Custom mode
            // okButton_Click reads these backgrounds back as the values to save.
            buttonColorNeedle.Background = new SolidColorBrush(MainWindow.setInfo.colorNeedle);
            // The text colour is the bitwise complement of each RGB channel, which keeps the label
            // readable on its background. For example, (32, 64, 200) becomes (223, 191, 55);
            // FromRgb makes the result fully opaque.
            buttonColorNeedle.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorNeedle.R), (byte)~(MainWindow.setInfo.colorNeedle.G), (byte)~(MainWindow.setInfo.colorNeedle.B)));
            buttonColorShaft.Background = new SolidColorBrush(MainWindow.setInfo.colorShaft);
            buttonColorShaft.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorShaft.R), (byte)~(MainWindow.setInfo.colorShaft.G), (byte)~(MainWindow.setInfo.colorShaft.B)));
            buttonColorBackgroundInside.Background = new SolidColorBrush(MainWindow.setInfo.colorBackgroundInside);
            buttonColorBackgroundInside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorBackgroundInside.R), (byte)~(MainWindow.setInfo.colorBackgroundInside.G), (byte)~(MainWindow.setInfo.colorBackgroundInside.B)));
            buttonColorBackgroundOutside.Background = new SolidColorBrush(MainWindow.setInfo.colorBackgroundOutside);
            buttonColorBackgroundOutside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorBackgroundOutside.R), (byte)~(MainWindow.setInfo.colorBackgroundOutside.G), (byte)~(MainWindow.setInfo.colorBackgroundOutside.B)));
            buttonColorMode.Background = new SolidColorBrush(MainWindow.setInfo.colorMode);
            buttonColorMode.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorMode.R), (byte)~(MainWindow.setInfo.colorMode.G), (byte)~(MainWindow.setInfo.colorMode.B)));
            buttonColorScaleWhite.Background = new SolidColorBrush(MainWindow.setInfo.colorScaleWhite);
            buttonColorScaleWhite.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorScaleWhite.R), (byte)~(MainWindow.setInfo.colorScaleWhite.G), (byte)~(MainWindow.setInfo.colorScaleWhite.B)));
            buttonColorScaleRed.Background = new SolidColorBrush(MainWindow.setInfo.colorScaleRed);
            buttonColorScaleRed.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorScaleRed.R), (byte)~(MainWindow.setInfo.colorScaleRed.G), (byte)~(MainWindow.setInfo.colorScaleRed.B)));
            buttonColorScaleValue.Background = new SolidColorBrush(MainWindow.setInfo.colorScaleValue);
            buttonColorScaleValue.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorScaleValue.R), (byte)~(MainWindow.setInfo.colorScaleValue.G), (byte)~(MainWindow.setInfo.colorScaleValue.B)));
            buttonColorBorder.Background = new SolidColorBrush(MainWindow.setInfo.colorBorder);
            buttonColorBorder.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.setInfo.colorBorder.R), (byte)~(MainWindow.setInfo.colorBorder.G), (byte)~(MainWindow.setInfo.colorBorder.B)));

            // ライセンスタブ
            if (MainWindow.setInfo.licenseKey != null)
            {
                // An already registered key is shown masked and locked, and registration cannot be
                // repeated. A null key leaves the box editable.
                licensekeyPasswordBox.Password = MainWindow.setInfo.licenseKey;
                licensekeyPasswordBox.IsEnabled = false;
                LicenseRegistButton.IsEnabled = false;
            }

            // Versionタブ
            labelProductName.Content = Application.ResourceAssembly.GetName().Name;
            // The null-conditional operator appends nothing if the assembly has no version.
            labelVersion.Content = "バージョン : " + Application.ResourceAssembly.GetName().Version?.ToString();

            // Reads the title from the assembly's AssemblyTitleAttribute; it is used below for the
            // shortcut name.
            AssemblyTitleAttribute attribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            aplTitle = attribute.Title;
            string AssemblyFileName = Application.ResourceAssembly.CodeBase;
            exeFile = Path.GetFileName(AssemblyFileName);
            // No separator is added, so this path is only correct if App.localAppFolder already
            // ends with one.
            jsFile = App.localAppFolder + @"addStartup.js";

            string SpecialPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
            // This name must match the one the generated JScript saves in startUpCheckChanged,
            // because both registration success and the checkbox state are decided by checking
            // this file.
            lnkFile = SpecialPath + "\\" + aplTitle + ".lnk";
            // Setting IsChecked here raises Checked or Unchecked, but startUpCheckChanged returns
            // at once because settingWinLoadedFlg is still false.
            checkBoxStartUp.IsChecked = File.Exists(lnkFile);

            // From here on, toggling the startup checkbox really creates or deletes the shortcut.
            settingWinLoadedFlg = true;
        }


        /// <summary>
        /// OKボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // 初期化された時
            if (isSyokika)
            {
                // メーター座標を左上へ固定
                Canvas.SetLeft(mw.meterGrid, 0d);
                // The position is reset only on this path, and printPos is called with the grid
                // after it has moved to the origin.
                Canvas.SetTop(mw.meterGrid, 0d);
                mw.printPos(mw.meterGrid);
            }

            // 表示タブ
            if ((bool)checkBoxTopMost.IsChecked)
            {
                // The (bool) casts assume two-state checkboxes; a null IsChecked would throw
                // InvalidOperationException.
                MainWindow.setInfo.topmost = true;
            }
            else
            {
                MainWindow.setInfo.topmost = false;
            }
            if ((bool)checkBoxNeedleShadow.IsChecked)
            {
                MainWindow.setInfo.needleShadow = true;
            }
            else
            {
                MainWindow.setInfo.needleShadow = false;
            }
            // Slider values are stored unchanged, so their allowed ranges come from the Minimum
            // and Maximum set on the sliders.
            MainWindow.setInfo.opacity = sliderOpacity.Value;
            MainWindow.setInfo.size = sliderSize.Value;
            if ((bool)checkBoxOpacityCancel.IsChecked)
            {
                MainWindow.setInfo.opacityCancel = true;
            }
            else
            {
                MainWindow.setInfo.opacityCancel = false;
            }
            // Rewrites meterType from the shown list. Slot i gets the mName index whose text
            // equals item i. Slots past the end of the list get 0, which keeps the zero terminator
            // the constructor relies on. meterType must therefore have at least mName.Length
            // entries.
            for (int i = 0; i < MainWindow.mName.Length; i++)
            {
                int j = 0;
                if (i < ListBoxViewItem.Items.Count)
                {
                    for (int k = 0; k < MainWindow.mName.Length; k++)
                    {
                        // Matching is done by display text. If two mName entries had the same
                        // text, the later index would win. Example: shown list ("B", "A") with
                        // mName[1]="A" and mName[2]="B" gives meterType {2, 1, 0, ...}.
                        if (ListBoxViewItem.Items[i].ToString() == MainWindow.mName[k])
                        {
                            j = k;
                        }
                    }
                }
                MainWindow.setInfo.meterType[i] = j;
            }


            // モードタブ
            if ((bool)radioButtonTransverse.IsChecked)
            {
                MainWindow.setInfo.horizontal = true;
            }
            else
            {
                MainWindow.setInfo.horizontal = false;
            }


            // カラータブ
            if ((bool)RadioButtonColorNormal.IsChecked)
            {
                // The Normal and Illumination presets overwrite every stored colour with the def1
                // or def2 constants, so custom colours saved earlier are lost when a preset is
                // confirmed.
                MainWindow.setInfo.colorType = 1;

                MainWindow.setInfo.colorNeedle = MainWindow.def1ColorNeedle;
                MainWindow.setInfo.colorShaft = MainWindow.def1ColorShaft;
                MainWindow.setInfo.colorBackgroundInside = MainWindow.def1ColorBackgroundInside;
                MainWindow.setInfo.colorBackgroundOutside = MainWindow.def1ColorBackgroundOutside;
                MainWindow.setInfo.colorMode = MainWindow.def1ColorMode;
                MainWindow.setInfo.colorScaleWhite = MainWindow.def1ColorScaleWhite;
                MainWindow.setInfo.colorScaleRed = MainWindow.def1ColorScaleRed;
                MainWindow.setInfo.colorScaleValue = MainWindow.def1ColorScaleValue;
                MainWindow.setInfo.colorBorder = MainWindow.def1ColorBorder;
            }
            else if ((bool)RadioButtonColorIllumination.IsChecked)
            {
                MainWindow.setInfo.colorType = 2;

                MainWindow.setInfo.colorNeedle = MainWindow.def2ColorNeedle;
                MainWindow.setInfo.colorShaft = MainWindow.def2ColorShaft;
                MainWindow.setInfo.colorBackgroundInside = MainWindow.def2ColorBackgroundInside;
                MainWindow.setInfo.colorBackgroundOutside = MainWindow.def2ColorBackgroundOutside;
                MainWindow.setInfo.colorMode = MainWindow.def2ColorMode;
                MainWindow.setInfo.colorScaleWhite = MainWindow.def2ColorScaleWhite;
                MainWindow.setInfo.colorScaleRed = MainWindow.def2ColorScaleRed;
                MainWindow.setInfo.colorScaleValue = MainWindow.def2ColorScaleValue;
                MainWindow.setInfo.colorBorder = MainWindow.def2ColorBorder;
            }
            else if ((bool)RadioButtonColorCustom.IsChecked)
            {
                // The cast works because every assignment in this class sets these backgrounds to
                // a SolidColorBrush.
                MainWindow.setInfo.colorType = 3;

                MainWindow.setInfo.colorNeedle = ((SolidColorBrush)buttonColorNeedle.Background).Color;
                MainWindow.setInfo.colorShaft = ((SolidColorBrush)buttonColorShaft.Background).Color;
                MainWindow.setInfo.colorBackgroundInside = ((SolidColorBrush)buttonColorBackgroundInside.Background).Color;
                MainWindow.setInfo.colorBackgroundOutside = ((SolidColorBrush)buttonColorBackgroundOutside.Background).Color;
                MainWindow.setInfo.colorMode = ((SolidColorBrush)buttonColorMode.Background).Color;
                MainWindow.setInfo.colorScaleWhite = ((SolidColorBrush)buttonColorScaleWhite.Background).Color;
                MainWindow.setInfo.colorScaleRed = ((SolidColorBrush)buttonColorScaleRed.Background).Color;
                MainWindow.setInfo.colorScaleValue = ((SolidColorBrush)buttonColorScaleValue.Background).Color;
                MainWindow.setInfo.colorBorder = ((SolidColorBrush)buttonColorBorder.Background).Color;
            }


            // OK is also invoked with null arguments from licence registration, so it always ends
            // by closing the dialog.
            Close();
        }


        /// <summary>
        /// キャンセルボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written to setInfo, so all edits made in the controls are dropped. A
            // startup shortcut created or deleted via the checkbox stays as it is, because that
            // change took effect immediately.
            Close();
        }


        /// <summary>
        /// HPリンク
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hpHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Starts the hyperlink's absolute URI as a process target, with the ProcessStartInfo
            // defaults for everything else.
            Process.Start(new ProcessStartInfo(hpHyperlink.NavigateUri.AbsoluteUri));
        }


        /// <summary>
        /// 設定ウインドウが閉じられる時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


        /// <summary>
        /// 数値確認関数
        /// </summary>
        /// <param name="stTarget">文字列</param>
        /// <returns>数値ならtrue</returns>
        public static bool IsNumeric(string stTarget)
        {
            double num;
            // NumberStyles.Any accepts signs, thousands separators, currency symbols and
            // exponents. The null provider means the current culture's formats apply. The parsed
            // value is thrown away; only success matters.
            return double.TryParse(stTarget, System.Globalization.NumberStyles.Any, null, out num);
        }


        /// <summary>
        /// よく使うMenuItemのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// スタートアップのチェック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxStartUp_Checked(object sender, RoutedEventArgs e)
        {
            // Both Checked and Unchecked go to the same routine, which reads IsChecked itself to
            // decide between registering and removing.
            startUpCheckChanged();
        }


        /// <summary>
        /// スタートアップのチェック解除時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxStartUp_Unchecked(object sender, RoutedEventArgs e)
        {
            startUpCheckChanged();
        }


        /// <summary>
        /// メーター追加ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonItemAdd_Click(object sender, RoutedEventArgs e)
        {
            // Only the newly added items end up selected in the shown list.
            ListBoxViewItem.SelectedItems.Clear();
            // Selected candidates are appended in selection order, as strings, at the end of the
            // shown list.
            for (int i = 0; i < ListBoxMeasurementItem.SelectedItems.Count; i++)
            {
                ListBoxViewItem.Items.Add(ListBoxMeasurementItem.SelectedItems[i].ToString());
                ListBoxViewItem.SelectedItems.Add(ListBoxViewItem.Items[ListBoxViewItem.Items.Count - 1]);
            }
            // Removal walks backwards because each Remove also drops the item from SelectedItems;
            // a forward index would skip entries.
            for (int i = ListBoxMeasurementItem.SelectedItems.Count - 1; i >= 0; i--)
            {
                ListBoxMeasurementItem.Items.Remove(ListBoxMeasurementItem.SelectedItems[i]);
            }
        }


        /// <summary>
        /// メーター削除ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonItemRemove_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the add handler. Removed meters are appended to the end of the candidate
            // list, not put back in mName order.
            ListBoxMeasurementItem.SelectedItems.Clear();
            for (int i = 0; i < ListBoxViewItem.SelectedItems.Count; i++)
            {
                ListBoxMeasurementItem.Items.Add(ListBoxViewItem.SelectedItems[i].ToString());
                ListBoxMeasurementItem.SelectedItems.Add(ListBoxMeasurementItem.Items[ListBoxMeasurementItem.Items.Count - 1]);
            }
            for (int i = ListBoxViewItem.SelectedItems.Count - 1; i >= 0; i--)
            {
                ListBoxViewItem.Items.Remove(ListBoxViewItem.SelectedItems[i]);
            }

            // Dropping below two shown meters can lift the unlicensed cap, so the add button's
            // state is re-evaluated.
            showNoLicenseJudgment();
        }


        /// <summary>
        /// メーター候補の項目選択時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxMeasurementItem_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Add is enabled only while a candidate is selected. The licence check below may
            // disable it again, so the order of these two steps matters.
            ButtonItemAdd.IsEnabled = false;
            if (ListBoxMeasurementItem.SelectedItems.Count > 0)
            {
                ButtonItemAdd.IsEnabled = true;
            }

            showNoLicenseJudgment();
        }


        /// <summary>
        /// ライセンス未登録の案内を表示するか判断して表示する
        /// </summary>
        private void showNoLicenseJudgment()
        {
            // The hint label is hidden by default and shown again only when the cap applies.
            this.NoLicenseLabel.Visibility = Visibility.Hidden;
            // The cap applies with no stored licence key and two or more shown meters. For
            // example, with one shown meter an unlicensed user can still add; with two, Add is
            // disabled and turns red.
            if (MainWindow.setInfo.licenseKey == null && ListBoxViewItem.Items.Count >= 2)
            {
                this.ButtonItemAdd.IsEnabled = false;
                this.NoLicenseLabel.Visibility = Visibility.Visible;
                this.ButtonItemAdd.Foreground = Brushes.Red;
            }
            else
            {
                // Otherwise the colour only follows the enabled state already set by the selection
                // handler.
                if (ButtonItemAdd.IsEnabled)
                {
                    this.ButtonItemAdd.Foreground = Brushes.Black;
                }
                else
                {
                    this.ButtonItemAdd.Foreground = Brushes.DarkGray;
                }
            }
        }


        /// <summary>
        /// 表示するメーター項目を選択した時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxViewItem_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ButtonItemRemove.IsEnabled = false;
            // Remove needs more than one shown meter, at least one selected item, and at least one
            // item left unselected, so the shown list can never become empty. For example, with 3
            // items and all 3 selected, Remove stays disabled.
            if (ListBoxViewItem.Items.Count > 1 && ListBoxViewItem.SelectedItems.Count > 0 && ListBoxViewItem.Items.Count > ListBoxViewItem.SelectedItems.Count)
            {
                ButtonItemRemove.IsEnabled = true;
            }

            ButtonUp.IsEnabled = false;
            ButtonDown.IsEnabled = false;
            // Moving up or down needs exactly one selected item. Up is blocked on the first item
            // and Down on the last, which keeps the index arithmetic in the move handlers in
            // range.
            if (ListBoxViewItem.Items.Count > 1 && ListBoxViewItem.SelectedItems.Count == 1)
            {
                if (ListBoxViewItem.SelectedItems[0] != ListBoxViewItem.Items[0])
                {
                    ButtonUp.IsEnabled = true;
                }
                if (ListBoxViewItem.SelectedItems[0] != ListBoxViewItem.Items[ListBoxViewItem.Items.Count - 1])
                {
                    ButtonDown.IsEnabled = true;
                }
            }
        }


        /// <summary>
        /// デフォルトメーター設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDefaultValue_Click(object sender, RoutedEventArgs e)
        {
            // Resets the selection to only mName[1], offering indexes 2 to maxMeters as
            // candidates, then reapplies the licence cap.
            ListBoxViewItem.Items.Clear();
            ListBoxViewItem.Items.Add(MainWindow.mName[1]);
            ListBoxMeasurementItem.Items.Clear();
            for (int i = 2; i <= MainWindow.maxMeters; i++)
            {
                ListBoxMeasurementItem.Items.Add(MainWindow.mName[i]);
            }

            showNoLicenseJudgment();
        }


        /// <summary>
        /// 選択した表示メーターを上にあげるボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            // Relies on ButtonUp being enabled only when a single item is selected and it is not
            // the first, so i - 1 is at least 0.
            int i = ListBoxViewItem.SelectedIndex;
            Object temp = ListBoxViewItem.Items[i];
            ListBoxViewItem.Items[i] = ListBoxViewItem.Items[i - 1];
            ListBoxViewItem.Items[i - 1] = temp;
            // Re-selecting the moved item raises SelectionChanged, which recomputes the Up, Down
            // and Remove buttons for the new position.
            ListBoxViewItem.SelectedIndex = i - 1;
        }


        /// <summary>
        /// 選択した表示メーターを下げるボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            // Relies on ButtonDown being disabled for the last item, so i + 1 stays within Items.
            int i = ListBoxViewItem.SelectedIndex;
            Object temp = ListBoxViewItem.Items[i];
            ListBoxViewItem.Items[i] = ListBoxViewItem.Items[i + 1];
            ListBoxViewItem.Items[i + 1] = temp;
            ListBoxViewItem.SelectedIndex = i + 1;
        }


        /// <summary>
        /// 通常色モード選択時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonColorNormal_Checked(object sender, RoutedEventArgs e)
        {
            // Only previews the def1 preset on the buttons; setInfo is written in okButton_Click.
            // Custom colours shown on the buttons are overwritten.
            buttonColorNeedle.Background = new SolidColorBrush(MainWindow.def1ColorNeedle);
            buttonColorNeedle.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorNeedle.R), (byte)~(MainWindow.def1ColorNeedle.G), (byte)~(MainWindow.def1ColorNeedle.B)));
            buttonColorShaft.Background = new SolidColorBrush(MainWindow.def1ColorShaft);
            buttonColorShaft.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorShaft.R), (byte)~(MainWindow.def1ColorShaft.G), (byte)~(MainWindow.def1ColorShaft.B)));
            buttonColorBackgroundInside.Background = new SolidColorBrush(MainWindow.def1ColorBackgroundInside);
            buttonColorBackgroundInside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorBackgroundInside.R), (byte)~(MainWindow.def1ColorBackgroundInside.G), (byte)~(MainWindow.def1ColorBackgroundInside.B)));
            buttonColorBackgroundOutside.Background = new SolidColorBrush(MainWindow.def1ColorBackgroundOutside);
            buttonColorBackgroundOutside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorBackgroundOutside.R), (byte)~(MainWindow.def1ColorBackgroundOutside.G), (byte)~(MainWindow.def1ColorBackgroundOutside.B)));
            buttonColorMode.Background = new SolidColorBrush(MainWindow.def1ColorMode);
            buttonColorMode.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorMode.R), (byte)~(MainWindow.def1ColorMode.G), (byte)~(MainWindow.def1ColorMode.B)));
            buttonColorScaleWhite.Background = new SolidColorBrush(MainWindow.def1ColorScaleWhite);
            buttonColorScaleWhite.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorScaleWhite.R), (byte)~(MainWindow.def1ColorScaleWhite.G), (byte)~(MainWindow.def1ColorScaleWhite.B)));
            buttonColorScaleRed.Background = new SolidColorBrush(MainWindow.def1ColorScaleRed);
            buttonColorScaleRed.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorScaleRed.R), (byte)~(MainWindow.def1ColorScaleRed.G), (byte)~(MainWindow.def1ColorScaleRed.B)));
            buttonColorScaleValue.Background = new SolidColorBrush(MainWindow.def1ColorScaleValue);
            buttonColorScaleValue.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorScaleValue.R), (byte)~(MainWindow.def1ColorScaleValue.G), (byte)~(MainWindow.def1ColorScaleValue.B)));
            buttonColorBorder.Background = new SolidColorBrush(MainWindow.def1ColorBorder);
            buttonColorBorder.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def1ColorBorder.R), (byte)~(MainWindow.def1ColorBorder.G), (byte)~(MainWindow.def1ColorBorder.B)));
        }


        /// <summary>
        /// 照明色モード選択時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonColorIllumination_Checked(object sender, RoutedEventArgs e)
        {
            // Same preview as the Normal handler, using the def2 preset.
            buttonColorNeedle.Background = new SolidColorBrush(MainWindow.def2ColorNeedle);
            buttonColorNeedle.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorNeedle.R), (byte)~(MainWindow.def2ColorNeedle.G), (byte)~(MainWindow.def2ColorNeedle.B)));
            buttonColorShaft.Background = new SolidColorBrush(MainWindow.def2ColorShaft);
            buttonColorShaft.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorShaft.R), (byte)~(MainWindow.def2ColorShaft.G), (byte)~(MainWindow.def2ColorShaft.B)));
            buttonColorBackgroundInside.Background = new SolidColorBrush(MainWindow.def2ColorBackgroundInside);
            buttonColorBackgroundInside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorBackgroundInside.R), (byte)~(MainWindow.def2ColorBackgroundInside.G), (byte)~(MainWindow.def2ColorBackgroundInside.B)));
            buttonColorBackgroundOutside.Background = new SolidColorBrush(MainWindow.def2ColorBackgroundOutside);
            buttonColorBackgroundOutside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorBackgroundOutside.R), (byte)~(MainWindow.def2ColorBackgroundOutside.G), (byte)~(MainWindow.def2ColorBackgroundOutside.B)));
            buttonColorMode.Background = new SolidColorBrush(MainWindow.def2ColorMode);
            buttonColorMode.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorMode.R), (byte)~(MainWindow.def2ColorMode.G), (byte)~(MainWindow.def2ColorMode.B)));
            buttonColorScaleWhite.Background = new SolidColorBrush(MainWindow.def2ColorScaleWhite);
            buttonColorScaleWhite.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorScaleWhite.R), (byte)~(MainWindow.def2ColorScaleWhite.G), (byte)~(MainWindow.def2ColorScaleWhite.B)));
            buttonColorScaleRed.Background = new SolidColorBrush(MainWindow.def2ColorScaleRed);
            buttonColorScaleRed.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorScaleRed.R), (byte)~(MainWindow.def2ColorScaleRed.G), (byte)~(MainWindow.def2ColorScaleRed.B)));
            buttonColorScaleValue.Background = new SolidColorBrush(MainWindow.def2ColorScaleValue);
            buttonColorScaleValue.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorScaleValue.R), (byte)~(MainWindow.def2ColorScaleValue.G), (byte)~(MainWindow.def2ColorScaleValue.B)));
            buttonColorBorder.Background = new SolidColorBrush(MainWindow.def2ColorBorder);
            buttonColorBorder.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(MainWindow.def2ColorBorder.R), (byte)~(MainWindow.def2ColorBorder.G), (byte)~(MainWindow.def2ColorBorder.B)));
        }


        /// <summary>
        /// 針カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorNeedle_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms colour picker. Only an OK result changes anything.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Picking any colour switches to Custom mode, so OK saves the button backgrounds
                // rather than a preset. No handler resets the buttons when Custom is checked.
                RadioButtonColorCustom.IsChecked = true;
                // Converts the System.Drawing colour to a WPF colour channel by channel, alpha
                // included.
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorNeedle.Background = new SolidColorBrush(c);
                // The text uses the same complementary colour as the other colour buttons.
                buttonColorNeedle.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 軸カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorShaft_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow as the needle button, applied to the shaft colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorShaft.Background = new SolidColorBrush(c);
                buttonColorShaft.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 背景内円カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorBackgroundInside_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the inner background colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorBackgroundInside.Background = new SolidColorBrush(c);
                buttonColorBackgroundInside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 背景外円カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorBackgroundOutside_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the outer background colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorBackgroundOutside.Background = new SolidColorBrush(c);
                buttonColorBackgroundOutside.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// モード文字カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorMode_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the mode text colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorMode.Background = new SolidColorBrush(c);
                buttonColorMode.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 白目盛カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorScaleWhite_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the white scale colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorScaleWhite.Background = new SolidColorBrush(c);
                buttonColorScaleWhite.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 赤目盛カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorScaleRed_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the red scale colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorScaleRed.Background = new SolidColorBrush(c);
                buttonColorScaleRed.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 値カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorScaleValue_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the value text colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorScaleValue.Background = new SolidColorBrush(c);
                buttonColorScaleValue.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// 枠線カラーの設定ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColorBorder_Click(object sender, RoutedEventArgs e)
        {
            // Same picker flow, applied to the border colour.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RadioButtonColorCustom.IsChecked = true;
                Color c = Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B);
                buttonColorBorder.Background = new SolidColorBrush(c);
                buttonColorBorder.Foreground = new SolidColorBrush(Color.FromRgb((byte)~(c.R), (byte)~(c.G), (byte)~(c.B)));
            }
        }


        /// <summary>
        /// スタートアップの登録&解除処理
        /// </summary>
        private void startUpCheckChanged()
        {
            // Skips the work while the constructor is still setting the initial checkbox state.
            if (!this.settingWinLoadedFlg)
            {
                return;
            }

            if ((bool)this.checkBoxStartUp.IsChecked)
            {
                //登録
                try
                {
                    // The script is written in Shift_JIS, overwriting any previous copy, so that a
                    // Japanese application title in the shortcut name survives the trip through
                    // cscript.
                    using (StreamWriter sw = new StreamWriter(this.jsFile, false, Encoding.GetEncoding("shift_jis")))
                    {
                        sw.WriteLine("ws = WScript.CreateObject('WScript.Shell');");
                        // The C# literal "\\\\" becomes "\\" in the script, which JScript reads as
                        // one backslash. The shortcut path is the Startup folder plus the
                        // application title plus ".lnk", matching lnkFile.
                        sw.WriteLine("ln = ws.SpecialFolders('Startup') + '\\\\' + '" + this.aplTitle + ".lnk';");
                        sw.WriteLine("sc = ws.CreateShortcut(ln);");
                        // The target is KMeter.exe in the script's current directory. The child
                        // process inherits that directory from this process because no
                        // WorkingDirectory is set.
                        sw.WriteLine("sc.TargetPath = ('\"' + ws.CurrentDirectory + '\\\\KMeter.exe\"');");
                        sw.WriteLine("sc.Save();");
                    }

                    if (File.Exists(this.jsFile))
                    {
                        Process process = new Process();
                        process.StartInfo.FileName = "cscript";
                        // //e:jscript forces the JScript engine whatever the file extension is
                        // associated with.
                        process.StartInfo.Arguments = "//e:jscript \"" + this.jsFile + "\"";
                        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        process.Start();
                        // Waits at most 10 seconds. The script is deleted afterwards even if
                        // cscript has not finished by then.
                        process.WaitForExit(10000);

                        File.Delete(this.jsFile);
                    }

                    // Success is judged only by whether the shortcut now exists, not by cscript's
                    // exit code.
                    if (File.Exists(this.lnkFile))
                    {
                        MessageBox.Show("スタートアップに登録しました。", this.aplTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("スタートアップへの登録に失敗しました。", this.aplTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("スタートアップへの登録に失敗しました。(" + e.Message + ")", this.aplTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                // Unchecking does nothing if no shortcut exists.
                if (File.Exists(this.lnkFile))
                {
                    //解除
                    try
                    {
                        // Only an IOException is caught here; other exceptions from the delete
                        // propagate out of the handler.
                        File.Delete(this.lnkFile);
                        MessageBox.Show("スタートアップから削除しました。" + "\n\nアプリケーションを再起動してください。", this.aplTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (IOException e)
                    {
                        MessageBox.Show("スタートアップからの削除に失敗しました。" + "\n\n" + e.Message, this.aplTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            // Re-syncs the checkbox with the real file. If this flips the state, the matching
            // event calls back here, finds nothing to change, and stops. For example, a failed
            // registration unchecks the box, and since no shortcut exists the Unchecked path does
            // nothing.
            this.checkBoxStartUp.IsChecked = File.Exists(this.lnkFile);
        }


        /// <summary>
        /// 設定初期化ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult messageBoxResult;
                // With a stored key, the warning also says the key will be cleared and must be
                // entered again.
                if (MainWindow.setInfo.licenseKey != null)
                {
                    messageBoxResult = MessageBox.Show("KMeterの設定を初期の状態に戻します。\n今すぐKMeterを再起動しても宜しいですか？\n\n※ライセンスキーもクリアされるため、再入力が必要となります。", "KMeter", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }
                else
                {
                    messageBoxResult = MessageBox.Show("KMeterの設定を初期の状態に戻します。\n今すぐKMeterを再起動しても宜しいですか？", "KMeter", MessageBoxButton.YesNo, MessageBoxImage.Question);
                }
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    // On Yes, the application is asked to shut down and App.settingDeleteFlg is
                    // set. No setting is changed here directly. Any exception in this handler is
                    // swallowed.
                    App.Current.Shutdown();
                    App.settingDeleteFlg = true;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// ライセンス登録ボタンのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Surrounding whitespace is removed from the typed key before it is checked.
            string licenseKey = licensekeyPasswordBox.Password.ToString().Trim();
            if (licenseKey != null)
            {
                // The assembly name is passed to ClassEncrypt.DecryptString as the second
                // argument.
                string publicKey = Application.ResourceAssembly.GetName().Name;
                try
                {
                    // The decrypted result is discarded. The key counts as valid exactly when this
                    // call does not throw.
                    ClassEncrypt.DecryptString(licenseKey, publicKey);
                    // The key is held in setInfo right away; the okButton_Click call below also
                    // writes every other tab's pending edits.
                    MainWindow.setInfo.licenseKey = licenseKey;

                    licensekeyPasswordBox.IsEnabled = false;
                    LicenseRegistButton.IsEnabled = false;
                    MessageBox.Show("ライセンス登録に成功しました。\n\n※ライセンスキーは再発行できないため大切に保管しておいてください。", "KMeter", MessageBoxButton.OK, MessageBoxImage.Information);

                    // Saves everything and closes the dialog, as if OK had been pressed.
                    okButton_Click(null, null);
                }
                catch (Exception)
                {
                    // Any exception counts as a wrong key, and the stored key is cleared.
                    MainWindow.setInfo.licenseKey = null;
                    MessageBox.Show("ライセンス登録に失敗しました。\nライセンスキーが誤っています。", "KMeter", MessageBoxButton.OK, MessageBoxImage.Error);
                    // Blocks the UI thread for 3 seconds after the error box, then closes the
                    // dialog without saving any other edits.
                    System.Threading.Thread.Sleep(3000);
                    Close();
                }
            }
        }


        /// <summary>
        /// ライセンス未登録の案内ラベルが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoLicenseLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the unlicensed hint jumps straight to the licence tab.
            tabItemLicense.IsSelected = true;
        }

    }
}
