using Peldaria;

namespace Jalvezo.Common {
    /// <summary>
    /// プラットフォーム種別取得クラス
    /// </summary>
    public static class PlatformTypeResolver
    {
        /// <summary>
        /// アセットバンドル（暗号化前）のプラットフォーム種別取得
        /// </summary>
        /// <returns></returns>
        public static PlatformType GetAssetBundlePlatformType()
        {
#if UNITY_EDITOR
            return PlatformType.android;
#else
#if UNITY_ANDROID
			return PlatformType.android;
#elif UNITY_IPHONE
			return PlatformType.ios;
#elif UNITY_STANDLONE_OSX || UNITY_STANDLONE_WIN
			return PlatformType.editor;
#else
			return PlatformType.android;
#endif
#endif
        }
        
        /// <summary>
		/// サウンドバンクのプラットフォーム種別取得
		/// </summary>
		/// <returns></returns>
		public static PlatformType GetSoundBankPlatformType()
        {
#if UNITY_EDITOR
            return PlatformType.android;
#else
#if UNITY_ANDROID
			return PlatformType.android;
#elif UNITY_IPHONE
			return PlatformType.ios;
#else
			return PlatformType.android;
#endif
#endif
        }

        /// <summary>
        /// プラットフォーム種別プレフィックス取得
        /// </summary>
		public static string GetAssetBundlePlatformPrefix()
        {
#if UNITY_EDITOR
            return "Android";
#else
#if UNITY_ANDROID
			return "Android";
#elif UNITY_IPHONE
			return "iOS";
#elif UNITY_STANDLONE_OSX || UNITY_STANDLONE_WIN
			return "Editor";
#else
			return "Android";
#endif
#endif
        }

        /// <summary>
        /// サウンドバンクのプラットフォーム種別プレフィックス取得
        /// </summary>
        public static string GetSoundBankPlatformPrefix()
        {
#if UNITY_EDITOR
            return "Android";
#else
#if UNITY_ANDROID
			return "Android";
#elif UNITY_IPHONE
			return "iOS";
#else
			return "Android";
#endif
#endif
        }

        /// <summary>
        /// プラットフォーム種別からURL用の文字を取得。
        /// 
        /// 対象：
        ///  ○ android
        ///  ○ ios
        ///  × editor（存在しない）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string Camelize(PlatformType type)
        {
            switch (type)
            {
                case PlatformType.android:
                    return "Android";
                case PlatformType.ios:
                    return "iOS";
            }

            return null;
        }
    }
}
