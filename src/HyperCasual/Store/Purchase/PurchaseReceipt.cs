namespace HyperCasual.Store.Purchase
{
	/// <summary>
	/// <see cref="UnityIAP Manual:Receipt validation"/>
	/// </summary>
	/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPValidatingReceipts.html"/>
    public class UnityReceipt
    {
		/// <summary>
		/// Android : "GooglePlay"
		/// iOS : "AppleAppStore"
		/// </summary>
        public string Store;
        public string TransactionID;
        /// <summary>
        /// Store-specific; for GooglePlay it holds JSON with json and signature fields, as
        /// GooglePayload mirrors.
        /// </summary>
        public string Payload;
    }
	/// <summary>
	/// <see cref="UnityIAP Manual:Receipt validation"/>
	/// </summary>
	/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPValidatingReceipts.html"/>
    public class GooglePayload
    {
        public string json;
        public string signature;
    }
}
