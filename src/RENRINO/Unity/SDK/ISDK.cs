using System;
using RENRINO.Core.Promise;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RENRINO.Unity.SDK
{
    /// <summary>
    /// 横竖屏幕
    /// </summary>
    public enum EnumAdOrientation
    {
        /// <summary>
        /// Values start at 1; a default 0 matches no member.
        /// </summary>
        Vertical = 1,
        Horizontal = 2,
    }

    /// <summary>
    /// 性别
    /// </summary>
    public enum EnumGender
    {
        /// <summary>
        /// 0 is the default and means gender not provided.
        /// </summary>
        eNone = 0,
        eMan = 1,
        eWoman = 2,
    }

    /// <summary>
    /// 所有sdk的公共基接口
    /// </summary>
    public interface ISDK
    {
        /// <summary>
        /// 获取设备唯一识别符
        /// </summary>
        string DeviceID { get; }

        /// <summary>
        /// banner广告
        /// </summary>
        public interface IBannerAd
        {
            /// <summary>
            /// 加载广告
            /// </summary>
            void Load();

            /// <summary>
            /// 播放广告
            /// </summary>
            void Show();

            /// <summary>
            /// 隐藏广告
            /// </summary>
            void Hide();

            /// <summary>
            /// 取得Banner广告功能的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// Each feature is exposed by a package interface; SDK code detects features by
                /// casting the active SDK to these.
                /// </summary>
                IBannerAd BannerAd { get; }
            }

            /// <summary>
            /// 取得Banner广告功能的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TBannerAd> : IPackage where TBannerAd : IBannerAd
            {
                /// <summary>
                /// Hides the base property with a typed one; implementers must provide both,
                /// usually returning the same object.
                /// </summary>
                new TBannerAd BannerAd { get; }
            }
        }

        /// <summary>
        /// 事件接口
        /// </summary>
        public interface IEvent : ISDK
        {
            /// <summary>
            /// 注册画面切换前处理
            /// </summary>
            /// <param name="cb"></param>
            void OnBeforeShow(Action cb);

            /// <summary>
            /// 取消注册画面切换前处理
            /// </summary>
            /// <param name="cb"></param>
            void OffBeforeShow(Action cb);

            /// <summary>
            /// 注册画面显示回调
            /// </summary>
            /// <param name="cb"></param>
            void OnShow(Action cb);

            /// <summary>
            /// 取消注册画面显示回调
            /// </summary>
            /// <param name="cb"></param>
            void OffShow(Action cb);

            /// <summary>
            /// 注册画面隐藏回调
            /// </summary>
            /// <param name="cb"></param>
            void OnHide(Action cb);

            /// <summary>
            /// 取消注册画面隐藏回调
            /// </summary>
            /// <param name="cb"></param>
            void OffHide(Action cb);

            /// <summary>
            /// 注册退出处理
            /// </summary>
            /// <param name="cb"></param>
            void OnExit(Action cb);
        }

        /// <summary>
        /// 存放一些SDK必定会用到的逻辑
        /// </summary>
        public interface IInit
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 初始化SDK
            /// SDK会在这个方法进行需要初始化的操作
            /// 例如:抖音SDK使用前, 必须初始化
            /// 注意:异步操作
            /// </summary>
            RENRINO.Core.Promise.Promise Init();

            /// <summary>
            /// 取得SDK初始化的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// SDK.CreateSDK calls Init on this object right after the config is imported.
                /// </summary>
                IInit Init { get; }
            }

            /// <summary>
            /// 取SDK初始化能使用的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TInit> : IPackage where TInit : IInit
            {
                new TInit Init { get; }
            }
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 存放一些SDK必定会用到的逻辑
        /// </summary>
        public interface ILogin
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 登入接口
            /// 注意：异步操作
            /// </summary>
            /// <returns>返回Login结果.To ANE 平台返回OpenId；其他平台返回code值</returns>
            RENRINO.Core.Promise.Promise<string> Login();

            /// <summary>
            /// ANE 平台调用Login返回OpenId 
            /// 需要调用 UserData 获取用户昵称信息
            /// 其他平台WEB模式下返回用户昵称信息
            /// </summary>
            /// <returns>返回Login用户信息</returns>
            RENRINO.Core.Promise.Promise<User.Data> UserData();

            /// <summary>
            /// 取得SDK登入能使用的的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// SDK.Login and SDK.UserData reach login only through this property.
                /// </summary>
                ILogin Login { get; }
            }

            /// <summary>
            /// 取得SDK登入能使用的的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TLogin> : IPackage where TLogin : ILogin
            {
                new TLogin Login { get; }
            }
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 移动接口
        /// </summary>
        public interface IMobile : ISDK
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 退出游戏
            /// </summary>
            void ExitGame();

            /// <summary>
            /// 重启游戏
            /// </summary>
            void RestartGame();

            /// <summary>
            /// 手机震动
            /// </summary>
            void VibrateShort();

            /// <summary>
            /// 手机震动
            /// </summary>
            void VibrateLong();

            /// <summary>
            /// 复制文本到剪贴板
            /// </summary>
            void CopyTextToClipboard();

            /// <summary>
            /// 获取设备型号 
            /// </summary>
            /// <returns></returns>
            string GetDeviceModel();
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 隐私政策服务接口（在SDK初始化前进行询问弹窗）
        /// </summary>
        public interface IPrivacyPolicy
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 取得隐私政策设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// Has no members yet; the package only marks that a privacy service exists.
                /// </summary>
                IPrivacyPolicy PrivacyPolicy { get; }
            }

            /// <summary>
            /// 取得隐私政策设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TPrivacyPolicy> : IPackage where TPrivacyPolicy : IPrivacyPolicy
            {
                new TPrivacyPolicy PrivacyPolicy { get; }
            }
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 实名认证服务接口
        /// </summary>
        public interface IRealName
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 检测实名认证
            /// </summary>
            RENRINO.Core.Promise.Promise<User.EnumRealNameResult> CheckRealName();

            /// <summary>
            /// 取得实名认证能使用的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// The simulated implementation always resolves as adult.
                /// </summary>
                IRealName RealName { get; }
            }

            /// <summary>
            /// 取得实名认证能使用的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TRealName> : IPackage where TRealName : IRealName
            {
                new TRealName RealName { get; }
            }
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 上报服务接口
        /// </summary>
        public interface IReport
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 上报用户注册数据
            /// </summary>
            /// <param name="openId"></param>
            /// <param name="userName"></param>
            void ReportUserRegister(string openId, string userName);

            /// <summary>
            /// 上报用户登入数据
            /// </summary>
            /// <param name="openId"></param>
            /// <param name="userName"></param>
            /// <param name="timeStamp"></param>
            void ReportUserLogin(string openId, string userName, long timeStamp);

            /// <summary>
            /// 上报用户登出数据
            /// </summary>
            /// <param name="timeStamp"></param>
            void ReportUserLogout(long timeStamp);

            /// <summary>
            /// 上报游戏流程信息
            /// </summary>
            /// <param name="procedureKey"></param>
            /// <param name="procedureValue"></param>
            void ReportGameEnterProcedure(int procedureKey, string procedureValue);

            /// <summary>
            /// 上报自定义事件数据
            /// 参数说明请查阅各平台具体文档
            /// </summary>
            void ReportCustomEvent(string eventId);

            /// <summary>
            /// 上报自定义事件数据
            /// 参数说明请查阅各平台具体文档
            /// </summary>
            void ReportCustomEvent(string eventId, string dataJson);

            /// <summary>
            /// 取得Report能使用的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// Report calls return nothing, so failures cannot be seen by callers.
                /// </summary>
                IReport Report { get; }
            }

            /// <summary>
            /// 取得Report能使用的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TReport> : IPackage where TReport : IReport
            {
                new TReport Report { get; }
            }
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 分享服务接口
        /// </summary>
        public interface IShare
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 分享游戏
            /// </summary>
            void Share();

            /// <summary>
            /// 取得SDK分享能使用的的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                IShare Share { get; }
            }

            /// <summary>
            /// 取得SDK分享能使用的的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TShare> : IPackage where TShare : IShare
            {
                new TShare Share { get; }
            }
            //---------------- 公有方法 ---------------- END
        }

        /// <summary>
        /// 广告服务接口
        /// </summary>
        public interface IVideoAd
        {
            //---------------- 公有方法 ---------------- START
            /// <summary>
            /// 异步回调广告的唯一ID,用于匹配
            /// </summary>
            string Uuid { get; }

            /// <summary>
            /// Setters only; implementations store these and call them as load progresses.
            /// </summary>
            Action OnLoad { set; }

            Action OnLoadSuccess { set; }

            /// <summary>
            /// Load failure gives an int code and a message.
            /// </summary>
            Action<int, string> OnLoadFail { set; }

            /// <summary>
            /// 加载广告.
            /// </summary>
            void Load();

            /// <summary>
            /// 播放广告
            /// </summary>
            void Show(Param.AD.Video param);

            /// <summary>
            /// Platform-specific ad data that a Video parameter carries to Show.
            /// </summary>
            public interface IData { }

            /// <summary>
            /// 取得SDK激励视频广告能使用的的设施
            /// </summary>
            public interface IPackage : ISDK
            {
                /// <summary>
                /// Named RewardVideoAd though the interface is IVideoAd; callers use this name.
                /// </summary>
                IVideoAd RewardVideoAd { get; }
            }

            /// <summary>
            /// 取得SDK激励视频广告能使用的的设施
            /// 可自定义类型返回
            /// </summary>
            public interface IPackage<TVideoAd> : IPackage where TVideoAd : IVideoAd
            {
                new TVideoAd RewardVideoAd { get; }
            }
            //---------------- 公有方法 ---------------- END
        }
    }
}
