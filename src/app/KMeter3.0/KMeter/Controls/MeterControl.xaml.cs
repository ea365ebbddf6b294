/*
 * A single round gauge that shows one measurement, chosen by the control's name, as a needle angle
 * and an integer from 0 to 100. updateColor draws the dial from the shared MainWindow.setInfo
 * colours. getValueInit picks the data source and starts a one-second dispatcher timer, and each
 * tick passes getValue's result to setValue. Processor, committed memory, disk and network
 * readings come from performance counters. Physical memory comes from ComputerInfo and keystrokes
 * from MainWindow.keybordUse. Network rates are written back into the shared NetworkInfo array and
 * scaled against a running maximum, setInfo.netMax.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

using Microsoft.VisualBasic.Devices;

namespace KMeter.Controls
{
    /// <summary>
    /// MeterControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MeterControl : UserControl
    {
        /// <summary>
        /// 0 means the gauge is hidden. 1 to 6 select processor, physical memory, committed memory,
        /// disk, keyboard and network as handled in getValue.
        /// </summary>
        private int meterType;                              // メーター種類（MainWindow.mName の番号）
        private PerformanceCounter counter;                 // CPU・仮想メモリ・ディスク
        private PerformanceCounter[] netReceivedCounters;   // ネットワーク：受信
        private PerformanceCounter[] netSentCounters;       // ネットワーク：送信
        private DispatcherTimer timer;

        public MeterControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 値（0～100）を針の角度にする
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>角度（真上が0度）</returns>
        private static double valueToAngle(double value)
        {
            // The value is clamped to 0–100 and mapped onto a 270° sweep. For example, 0 → −135°,
            // 50 → 0° (straight up) and 100 → 135°.
            return -135 + Math.Max(0, Math.Min(100, value)) * 2.7;
        }


        /// <summary>
        /// 設定のカラーでメーターを描画する
        /// </summary>
        public void updateColor()
        {
            MainWindow.settingsInfo info = MainWindow.setInfo;

            // Clearing first lets the method be called again after a colour change without
            // stacking duplicate shapes.
            canvasScale.Children.Clear();

            // 外円・枠
            Ellipse outside = new Ellipse();
            outside.Width = 98;
            outside.Height = 98;
            outside.Fill = new SolidColorBrush(info.colorBackgroundOutside);
            outside.Stroke = new SolidColorBrush(info.colorBorder);
            outside.StrokeThickness = 2;
            // A 98-wide circle placed at 1 spans 1 to 99, so it is centred on (50,50) like the
            // ticks.
            Canvas.SetLeft(outside, 1);
            Canvas.SetTop(outside, 1);
            canvasScale.Children.Add(outside);

            // 内円
            Ellipse inside = new Ellipse();
            inside.Width = 84;
            inside.Height = 84;
            inside.Fill = new SolidColorBrush(info.colorBackgroundInside);
            // The 84-wide circle placed at 8 spans 8 to 92, also centred on (50,50).
            Canvas.SetLeft(inside, 8);
            Canvas.SetTop(inside, 8);
            canvasScale.Children.Add(inside);

            // 目盛・数字（上部は赤）
            for (int val = 0; val <= 100; val += 10)
            {
                // Ticks at 80, 90 and 100 use the red colour.
                Brush brush = new SolidColorBrush(val >= 80 ? info.colorScaleRed : info.colorScaleWhite);
                double rad = valueToAngle(val) * Math.PI / 180;
                // Every 20 gets a long 7-unit tick and a number. The steps in between get a 4-unit
                // tick.
                double length = (val % 20 == 0) ? 7 : 4;

                Line tick = new Line();
                // Ticks run inward from radius 40 around (50,50). For example, val 0 at −135°
                // starts at about (21.7, 78.3), lower left.
                tick.X1 = 50 + 40 * Math.Sin(rad);
                tick.Y1 = 50 - 40 * Math.Cos(rad);
                tick.X2 = 50 + (40 - length) * Math.Sin(rad);
                tick.Y2 = 50 - (40 - length) * Math.Cos(rad);
                tick.Stroke = brush;
                tick.StrokeThickness = 1.5;
                canvasScale.Children.Add(tick);

                if (val % 20 == 0)
                {
                    TextBlock number = new TextBlock();
                    number.Text = val.ToString();
                    number.FontSize = 8;
                    number.Width = 20;
                    number.TextAlignment = TextAlignment.Center;
                    number.Foreground = brush;
                    // Labels sit at radius 26. Subtracting half the 20-unit width, and 6
                    // vertically, centres the text on that point.
                    Canvas.SetLeft(number, 50 + 26 * Math.Sin(rad) - 10);
                    Canvas.SetTop(number, 50 - 26 * Math.Cos(rad) - 6);
                    canvasScale.Children.Add(number);
                }
            }

            modeText.Foreground = new SolidColorBrush(info.colorMode);
            valueText.Foreground = new SolidColorBrush(info.colorScaleValue);
            needle.Fill = new SolidColorBrush(info.colorNeedle);
            shaft.Fill = new SolidColorBrush(info.colorShaft);
        }


        /// <summary>
        /// 値の初回取得（計測元を開いて1秒ごとの更新を始める）
        /// </summary>
        public void getValueInit()
        {
            // 前回の計測を止める
            if (timer != null)
            {
                // Stopping the old timer prevents two timers from driving the same needle after a
                // reinitialisation.
                timer.Stop();
                timer = null;
            }
            if (counter != null)
            {
                counter.Dispose();
                counter = null;
            }
            netReceivedCounters = null;
            netSentCounters = null;

            // meter1 ～ meter6 の番号から種類を取得する
            int index = Convert.ToInt32(this.Name.Substring("meter".Length)) - 1;
            // For example, a control named "meter3" gives index 2.
            meterType = MainWindow.setInfo.meterType[index];
            if (meterType == 0)
            {
                // 非表示
                return;
            }

            switch (meterType)
            {
                // Types 2 and 5 need no counter because getValue reads ComputerInfo and
                // MainWindow.keybordUse directly.
                case 1:
                    counter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                    break;

                case 3:
                    counter = new PerformanceCounter("Memory", "% Committed Bytes In Use");
                    break;

                case 4:
                    counter = new PerformanceCounter("PhysicalDisk", "% Disk Time", "_Total");
                    break;

                case 6:
                    NetworkInfo[] netInf = MainWindow.setInfo.netInf;
                    if (netInf != null)
                    {
                        // One received counter and one sent counter are made per entry,
                        // index-aligned with netInf. getNetworkValue relies on this alignment.
                        netReceivedCounters = new PerformanceCounter[netInf.Length];
                        netSentCounters = new PerformanceCounter[netInf.Length];
                        for (int i = 0; i < netInf.Length; i++)
                        {
                            netReceivedCounters[i] = new PerformanceCounter("Network Interface", "Bytes Received/sec", netInf[i].instanceName);
                            netSentCounters[i] = new PerformanceCounter("Network Interface", "Bytes Sent/sec", netInf[i].instanceName);
                        }
                    }
                    break;
            }

            // 初回の値
            setValue(getValue());

            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            // DispatcherTimer ticks run on the UI thread, so setValue can update the controls
            // directly.
            timer.Tick += (sender, e) => setValue(getValue());
            timer.Start();
        }


        /// <summary>
        /// 計測元から現在値を取得する
        /// </summary>
        /// <returns>使用率（0～100）</returns>
        private float getValue()
        {
            switch (meterType)
            {
                case 1:
                case 3:
                    return counter.NextValue();

                case 2:
                    ComputerInfo ci = new ComputerInfo();
                    // For example, with 16 GB total and 4 GB available, 100 − 4·100/16 = 75.
                    return (float)(100.0 - ci.AvailablePhysicalMemory * 100.0 / ci.TotalPhysicalMemory);

                case 4:
                    // % Disk Time can exceed 100, so it is capped here.
                    return Math.Min(counter.NextValue(), 100);

                case 5:
                    // 前回からのキー入力量を読み、戻す
                    int keyValue = MainWindow.keybordUse;
                    // Resetting the shared count makes each reading the number of keystrokes since
                    // the previous tick. setValue clamps counts above 100.
                    MainWindow.keybordUse = 0;
                    return keyValue;

                case 6:
                    return getNetworkValue();
            }
            // This covers types that have no data source, such as 0.
            return 0;
        }


        /// <summary>
        /// ネットワーク使用率（これまでの最大値に対する送受信量）
        /// </summary>
        /// <returns>使用率（0～100）</returns>
        private float getNetworkValue()
        {
            NetworkInfo[] netInf = MainWindow.setInfo.netInf;
            if (netInf == null || netReceivedCounters == null)
            {
                return 0;
            }

            float total = 0;
            for (int i = 0; i < netInf.Length; i++)
            {
                // The latest rates are stored on the shared NetworkInfo objects so other code can
                // read the per-interface values.
                netInf[i].bytesReceived = netReceivedCounters[i].NextValue();
                netInf[i].bytesSent = netSentCounters[i].NextValue();
                total += netInf[i].bytesReceived + netInf[i].bytesSent;
            }

            // netMax only ever grows, so a new peak reads 100 and later traffic is measured
            // relative to that peak.
            if (total > MainWindow.setInfo.netMax)
            {
                MainWindow.setInfo.netMax = total;
            }
            // For example, 500 bytes/s against a netMax of 2000 gives 25.
            return total / MainWindow.setInfo.netMax * 100;
        }


        /// <summary>
        /// 針と数値を更新する
        /// </summary>
        /// <param name="value">値（0～100）</param>
        private void setValue(float value)
        {
            double angle = valueToAngle(value);
            rotateNeedle.Angle = angle;
            // The needle and both shadows share one angle so they move together.
            rotateShadow1.Angle = angle;
            rotateShadow2.Angle = angle;
            // The displayed text is clamped like the needle and rounded with Math.Round's default
            // banker's rounding, so 42.6 → 43, 42.5 → 42 and 123.4 → 100.
            valueText.Content = ((int)Math.Round(Math.Max(0, Math.Min(100, value)))).ToString();
        }
    }
}
