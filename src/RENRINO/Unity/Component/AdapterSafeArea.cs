/*
 * Holds a shared registry of Adapter components and supplies the safe rectangle they inset
 * against. Adapters add themselves on Awake and remove themselves on destroy. Setting
 * CustomOffsetHeight or CustomOffsetWidth clamps the value to ±15 and, if it changed, re-runs
 * UpdateModelAdapter on every registered adapter. GetSafeArea returns Screen.safeArea in the
 * editor and on non-Android platforms, and on Android it defers to the nested Android class, whose
 * static constructor picks one strategy from the SDK level. The lower-SDK strategy derives a notch
 * height from per-vendor system calls and caches the resulting rect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Component
{
    internal class AdapterSafeArea
    {
        private static bool sIsCheckkAndoridSDK = false;
        private static int sAndoridNoticeHeight = -1;
        private static float sCustomOffsetHeight = 0;
        private static float sCustomOffsetWidth = 0;
        /// <summary>
        /// The set is static, so it spans every scene. Being a HashSet, it keeps a component
        /// registered only once even if it is added twice.
        /// </summary>
        private static HashSet<Adapter> sAdapterSet = new HashSet<Adapter>();
        /// <summary>
        /// Bounds shared by both custom offset setters. Values outside them are clamped, not
        /// rejected.
        /// </summary>
        public const float CustomOffsetHeightMin = -15;
        public const float CustomOffsetHeightMax = 15;
        public const float CustomOffsetWidthMin = -15;
        public const float CustomOffsetWidthMax = 15;

        /// <summary>
        /// 提供给外部调用，自定义安全区域高度
        /// </summary>
        public static float CustomOffsetHeight
        {
            set
            {
                // The value is clamped first and then compared. E.g. setting 20 stores 15; setting
                // 20 again clamps to 15, matches the stored value and returns without touching the
                // adapters.
                var newValue = Math.Max(CustomOffsetHeightMin, Math.Min(CustomOffsetHeightMax, value));
                if (newValue == sCustomOffsetHeight) return;

                sCustomOffsetHeight = newValue;
                // Each adapter rebuilds its offsets from its recorded originals, so the new value
                // replaces the old one rather than adding to it.
                UpdateAllModelAdapter();
            }
            get
            {
                return sCustomOffsetHeight;
            }
        }

        /// <summary>
        /// 提供给外部调用，自定义安全区域宽度
        /// </summary>
        public static float CustomOffsetWidth
        {
            set
            {
                var newValue = Math.Max(CustomOffsetWidthMin, Math.Min(CustomOffsetWidthMax, value));
                if (newValue == sCustomOffsetWidth) return;

                sCustomOffsetWidth = newValue;
                // Works like the height setter. The width offset is added to both the left and the
                // right gap.
                UpdateAllModelAdapter();
            }
            get
            {
                return sCustomOffsetWidth;
            }
        }
        /// <summary>
        /// 添加了Adaper的物体添加时提供，用于整体自动调节
        /// </summary>
        /// <param name="adapter"></param>
        public static void AddAdapter(Adapter adapter)
        {
            sAdapterSet.Add(adapter);
        }

        /// <summary>
        /// 添加了Adaper的物体销毁时提供，用于整体自动调节
        /// </summary>
        /// <param name="adapter"></param>
        public static void RemoveAdapter(Adapter adapter)
        {
            sAdapterSet.Remove(adapter);
        }

        /// <summary>
        /// 当整体安全区域发生变化时，更新所有都物体的适配
        /// </summary>
        private static void UpdateAllModelAdapter()
        {
            // Runs only when a custom offset setter actually changes its value.
            foreach (var adapter in sAdapterSet)
            {
                // Each update reads GetSafeArea afresh, so on Android every adapter goes through
                // the chosen strategy.
                adapter?.UpdateModelAdapter();
            }
        }

        /// <summary>
        /// 不同机型获取安全区域
        /// </summary>
        public static Rect GetSafeArea()
        {
            // The editor check comes first, so in the editor the Java bridge is never reached.
            if (Application.isEditor)
            {
                return Screen.safeArea;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // The first access here runs the Android static constructor, which fixes the
                // strategy for the rest of the process.
                return Android.SafeArea;
            }
            else
            {
                return Screen.safeArea;
            }
        }

        /// <summary>
        /// Android安全区域计算
        /// </summary>
        abstract class Android
        {
            private static Rect mSafeArea;
            private static IAndroidAdapter mAndroidAdapter;

            /// <summary>
            /// 当前的Activity
            /// </summary>
            private static AndroidJavaObject Activity
            {
                get
                {
                    // Creates new bridge objects on every read. Only the lower-SDK vendor lookups
                    // use this property.
                    AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    return activity;
                }
            }

            /// <summary>
            /// The static constructor runs once on first access to SafeArea. SDK_INT 28 or above means
            /// Android P or later uses Screen.safeArea, and below 28 uses vendor lookups. If
            /// the query fails, the code falls back to Screen.safeArea.
            /// </summary>
            static Android()
            {
                mSafeArea = Rect.zero;
                try
                {
                    // Build.VERSION is a nested Java class, so the bridge name joins it to its
                    // outer class with '$'.
                    AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
                    int sdkInt = version.GetStatic<int>("SDK_INT");
                    if (sdkInt >= 28)
                    {
                        mAndroidAdapter = new P();
                    }
                    else
                    {
                        mAndroidAdapter = new O();
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError($"Android安全区域错误:{ex.Message}, 转换为Unity安全区域");
                    mAndroidAdapter = new P();
                }

            }

            /// <summary>
            /// Each read calls the strategy again. The upper-SDK strategy logs and returns
            /// Screen.safeArea every time, while the lower-SDK strategy computes its rect once and
            /// afterwards returns the cached copy.
            /// </summary>
            public static Rect SafeArea { get => mAndroidAdapter.UpdateSafeArea(); }

            /// <summary>
            /// Android P 及以上，使用Unity安全区域
            /// </summary>
            private class P : IAndroidAdapter
            {
                public Rect UpdateSafeArea()
                {
                    Debug.Log(string.Format("获取 Android P 安全区域:{0}", Screen.safeArea));
                    return Screen.safeArea;
                }
            }

            /// <summary>
            /// Android P 以下，按厂商获取刘海高度
            /// </summary>
            private class O : IAndroidAdapter
            {
                private Rect mRect = Rect.zero;

                public Rect UpdateSafeArea()
                {
                    // Rect.zero marks "not computed yet". Once a rect is set, the vendor lookups
                    // are not repeated.
                    if (mRect != Rect.zero)
                    {
                        return new Rect(mRect);
                    }

                    // Matching is a case-insensitive substring test on the model string, checked
                    // in a fixed order. A model that matches none leaves the notch height at 0,
                    // which gives the full screen.
                    string deviceModel = SystemInfo.deviceModel;
                    int notchHeight = 0;
                    if (deviceModel.ToUpper().Contains("HUAWEI"))
                    {
                        notchHeight = GetHuaWeiNotchHeight();
                    }
                    else if (deviceModel.ToUpper().Contains("XIAOMI"))
                    {
                        notchHeight = GetXiaoMiNotchHeight();
                    }
                    else if (deviceModel.ToUpper().Contains("OPPO"))
                    {
                        notchHeight = GetOppoNotchHeight();
                    }
                    else if (deviceModel.ToUpper().Contains("VIVO"))
                    {
                        notchHeight = GetVivoNotchHeight();
                    }

                    // The notch is cut from a different edge per orientation. Portrait trims the
                    // top, upside-down trims the bottom by starting y at the notch height, and the
                    // two landscape cases trim the width. E.g. portrait 1080×2340 with a 90-pixel
                    // notch gives (0, 0, 1080, 2250). Any other orientation value leaves mRect at
                    // zero, so the whole lookup runs again on the next call.
                    switch (Screen.orientation)
                    {
                        case ScreenOrientation.Portrait:
                            mRect = new Rect(0, 0, Screen.width, Screen.height - notchHeight);
                            break;
                        case ScreenOrientation.PortraitUpsideDown:
                            mRect = new Rect(0, notchHeight, Screen.width, Screen.height - notchHeight);
                            break;
                        case ScreenOrientation.LandscapeLeft:
                            // In landscape, Screen.width and Screen.height already follow the
                            // orientation, so the notch comes off the width.
                            mRect = new Rect(notchHeight, 0, Screen.width - notchHeight, Screen.height);
                            break;
                        case ScreenOrientation.LandscapeRight:
                            mRect = new Rect(0, 0, Screen.width - notchHeight, Screen.height);
                            break;
                    }
                    return new Rect(mRect);
                }

                /// <summary>
                /// 华为刘海高度
                /// </summary>
                private int GetHuaWeiNotchHeight()
                {
                    try
                    {
                        int notchHeight = 0;
                        AndroidJavaObject notchSizeUtil = new AndroidJavaClass("com.huawei.android.util.HwNotchSizeUtil");
                        bool hasNotch = notchSizeUtil.Call<bool>("hasNotchInScreen");
                        if (hasNotch)
                        {
                            // The vendor call returns a size array, and its second element is
                            // taken as the notch height.
                            int[] notchSize = notchSizeUtil.Call<int[]>("getNotchSize");
                            notchHeight = notchSize[1];
                        }
                        Debug.Log(string.Format("获取华为刘海高度:{0}", notchHeight));
                        return notchHeight;
                    }
                    catch (Exception ex)
                    {
                        // Any failure in a vendor lookup is rethrown as a plain Exception that
                        // carries the original. It propagates out of UpdateSafeArea and
                        // GetSafeArea to the caller.
                        throw new Exception(string.Format("华为获取刘海区域错误:{0}", ex));
                    }
                }

                /// <summary>
                /// 小米刘海高度
                /// </summary>
                private int GetXiaoMiNotchHeight()
                {
                    int notchHeight = 0;
                    try
                    {
                        AndroidJavaObject systemProperties = new AndroidJavaClass("android.os.SystemProperties");
                        // Reads a system property through the Java bridge. The resource lookup
                        // below runs only when the property value is not "1".
                        string notch = systemProperties.Call<string>("get", "ro.miui.notch");
                        if (notch != "1")
                        {
                            AndroidJavaObject resources = Activity.Call<AndroidJavaObject>("getResources");
                            // getIdentifier returns 0 when the resource does not exist, which
                            // leaves the height at 0.
                            int resourceId = resources.Call<int>("getIdentifier", "notch_height", "dimen", "android");
                            if (resourceId > 0)
                            {
                                notchHeight = resources.Call<int>("getDimensionPixelSize", resourceId);
                            }
                        }
                        Debug.Log(string.Format("获取小米刘海高度:{0}", notchHeight));
                        return notchHeight;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("小米获取刘海区域错误:{0}", ex));
                    }
                }

                /// <summary>
                /// Oppo刘海高度
                /// </summary>
                private int GetOppoNotchHeight()
                {
                    try
                    {
                        int notchHeight = 0;
                        AndroidJavaObject packageManager = Activity.Call<AndroidJavaObject>("getPackageManager");
                        // Only the presence of a system feature is checked. When it is present, a
                        // fixed height is returned rather than a measured one.
                        bool hasNotch = packageManager.Call<bool>("hasSystemFeature", "com.oppo.feature.screen.heteromorphism");
                        if (hasNotch)
                        {
                            notchHeight = 80;
                        }
                        Debug.Log(string.Format("获取Oppo刘海高度:{0}", notchHeight));
                        return notchHeight;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Oppo获取刘海区域错误:{0}", ex));
                    }
                }

                /// <summary>
                /// Vivo刘海高度
                /// </summary>
                private int GetVivoNotchHeight()
                {
                    try
                    {
                        int notchHeight = 0;
                        int notchFeature = 32;
                        AndroidJavaObject ftFeature = new AndroidJavaClass("android.util.FtFeature");
                        // Queries a feature flag. When the feature is supported, a fixed height is
                        // returned.
                        bool hasNotch = ftFeature.Call<bool>("isFeatureSupport", notchFeature);
                        if (hasNotch)
                        {
                            notchHeight = 32;
                        }
                        Debug.Log(string.Format("获取Vivo刘海高度:{0}", notchHeight));
                        return notchHeight;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Vivo获取刘海区域错误:{0}", ex));
                    }
                }
            }
        }

        /// <summary>
        /// Android安全区域获取接口
        /// </summary>
        private interface IAndroidAdapter
        {
            /// <summary>
            /// Implemented by P and O. Both return a rect in screen pixels with a bottom-left
            /// origin, in the same layout as Screen.safeArea.
            /// </summary>
            Rect UpdateSafeArea();
        }
    }
}
