namespace KMeter
{
    /// <summary>
    /// ネットワークインターフェースの情報
    /// </summary>
    public class NetworkInfo
    {
        public string instanceName;     // インスタンス名（Network Interface）
        public float bytesReceived;     // 受信バイト数/秒（最終値）
        public float bytesSent;         // 送信バイト数/秒（最終値）

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_instanceName">インスタンス名</param>
        /// <param name="_bytesReceived">受信バイト数/秒</param>
        /// <param name="_bytesSent">送信バイト数/秒</param>
        public NetworkInfo(string _instanceName, float _bytesReceived, float _bytesSent)
        {
            instanceName = _instanceName;
            bytesReceived = _bytesReceived;
            bytesSent = _bytesSent;
        }
    }
}
