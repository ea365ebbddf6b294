/*
 * Keeps the per-user settings folder and settings file path, and a pair of static flags that
 * control saving. Startup makes sure the folder exists and turns saving on. Exit turns saving off
 * and, if a settings reset was requested, deletes the file and launches the program again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace KMeter
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        // ユーザーごとの保存フォルダ（末尾は区切り文字）
        public static string localAppFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KMeter") + Path.DirectorySeparatorChar;

        // 設定ファイル
        public static string settingFile = localAppFolder + "KMeter.xml";

        // 設定の保存可否（起動中のみ保存する）
        public static bool saveFlg = false;

        // 終了時に設定ファイルを削除して再起動する
        public static bool settingDeleteFlg = false;


        /// <summary>
        /// 起動時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // CreateDirectory does nothing if the folder already exists, so this is safe on every
            // launch and guarantees settingFile can be written.
            Directory.CreateDirectory(localAppFolder);
            // Saving is enabled only after the folder exists, so no save is attempted before there
            // is a place to write.
            saveFlg = true;
        }


        /// <summary>
        /// 終了時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // 終了処理後の保存を止める
            saveFlg = false;

            // 設定の初期化：設定ファイルを削除して再起動
            if (settingDeleteFlg)
            {
                // File.Delete does not throw when the file is missing. The newly started process
                // then begins from defaults.
                File.Delete(settingFile);
                Process.Start(Assembly.GetExecutingAssembly().Location);
            }
        }
    }
}
