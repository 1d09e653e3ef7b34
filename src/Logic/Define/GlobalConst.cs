/*
 * Holds prefab paths and two UI colours; each colour property parses its hex string again on every
 * read.
 */
using UnityEngine;

namespace Logic.Define
{
    public static class GlobalConst
    {
        // 预制件路径配置
        public const string PREFAB_URL_WIN_BUILD_PART = "prefabs/WindowItems/WinBuild_Part";
        public const string PREFAB_URL_WIN_TOP_TIP = "prefabs/WindowItems/WinTop_Tip";
        
        // 颜色配置        
        public static Color ColorOfRed
        {
            get
            {
                // With #FF1E1E the channels come out as r = 1 and g = b = 30/255, about 0.118.
                ColorUtility.TryParseHtmlString(ColorOfRedStr, out var colorOfRed);
                return colorOfRed;
            }
        }
        public static Color ColorOfGreen
        {
            get
            {
                ColorUtility.TryParseHtmlString(ColorOfGreenStr, out var colorOfGreen);
                return colorOfGreen;
            }
        }

        public const string ColorOfRedStr = "#FF1E1E";
        public const string ColorOfGreenStr = "#28FFAC";
    }
}
