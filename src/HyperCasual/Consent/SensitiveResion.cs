using System.Collections.Generic;

namespace HyperCasual.Consent
{
    /// <summary>
    /// Two-letter region codes for which the player counts as being in a privacy-sensitive region.
    /// </summary>
    public static class SensitiveResion
    {
        /// <summary>
        /// Codes must be uppercase, since the set uses the default case-sensitive string comparer.
        /// The repeated "GI" entry does no harm, because HashSet.Add ignores an element that is
        /// already present.
        /// </summary>
        private static readonly HashSet<string> SensitiveRegions = new HashSet<string>
        {
            // 各国の政府観光局で公表されている一覧表を元に当社で作成しております。 (2018/01/02)
            "AT", // オーストリア",
            "BE", // ベルギー",
            "BG", // ブルガリア",
            "HR", // クロアチア",
            "CY", // キプロス",
            "CZ", // チェコ",
            "DK", // デンマーク",
            "EE", // エストニア",
            "FI", // フィンランド",
            "FR", // フランス",
            "DE", // ドイツ",
            "GR", // ギリシャ",
            "HU", // ハンガリー",
            "IE", // アイルランド",
            "IT", // イタリア",
            "LV", // ラトビア",
            "LT", // リトアニア",
            "LU", // ルクセンブルク",
            "MT", // マルタ",
            "NL", // オランダ",
            "PL", // ポーランド",
            "PT", // ポルトガル",
            "RO", // ルーマニア",
            "SK", // スロバキア",
            "SI", // スロベニア",
            "ES", // スペイン",
            "SE", // スウェーデン",
            // 「EC委員会が堰任するところの域外第三国を十全な個人data保護体制によって認める」
            // @ref GDPR 英国は 2020年までは EU離脱（BREXIT）してもGDPR域内扱い
            "GB", // グレートブリテン及び北アイルランド連合王国(U.K.)
            // 正式な後継枠組みが発効するまで、その現在の効力により同円滑化協定が発効する日をもって持続しかつ最初の日を含む12か月の開始を過ぎるまでの間、法律上EU加盟国ではない間においてすべてのEUの法律の文脈で第三国として扱われないものとすること。
            "GF", // "フランス領ギアナ",
            "GP", // "グアドループ",
            "MQ", // "マルティニーク",
            "ME", // "モンテネグロ",
            "YT", // "マイヨット ",
            "RE", // "レユニオン",
            "MF", // "サン=マルタン",
            "GI", // "ジブラルタル",
            "AX", // "オーランド島",
            "PM", // "サンピエール島とミクロン島",
            "GL", // "グリーンランド",
            "BL", // "サン・バルテルミー",
            "SX", // "シント・マールテン",
            "AW", // "アルバ",
            "CW", // "キュラソー",
            "WF", // "ワリス・エ・フトゥーナ",
            "PF", // "フランス領ポリネシア",
            "NC", // "ニューカレドニア",
            "TF", // "フランス領南方・南極地域",
            "AI", // "アンギラ",
            "BM", // "バミューダ",
            "IO", // "イギリス領インド洋地域",
            "VG", // "イギリス領ヴァージン諸島",
            "KY", // "ケイマン諸島",
            "FK", // "フォークランド諸島",
            "MS", // "モントセラト",
            "PN", // "ピトケアン諸島",
            "SH", // "セントヘレナ、アセンション及びトリスタンダクーニャ",
            "GS", // "サウスジョージア・サウスサンドウィッチ諸島",
            "TC", // "タークス諸島・カイコス諸島",
            "AD", // "アンドラ (国)",
            "LI", // "リヒテンシュタイン",
            "MC", // "モナコ",
            "SM", // "サンマリノ",
            "VA", // "バチカン市国",
            "JE", // "ジャージー",
            "GG", // "ガーンジー",
            "GI", // "ジブラルタル",
            "NO", // "ノルウェー",
            "IS", // "アイスランド",
            "CH" // "スイス"
        };

        /// <summary>
        /// True only when the region string matches an entry exactly, so "fr" or a null region
        /// gives false.
        /// </summary>
        public static bool IsInSensitiveRegion()
        {
            var region = PreciseLocale.GetRegion();
            return SensitiveRegions.Contains(region);
        }
    }
}
