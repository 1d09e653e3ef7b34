/*
 * Checks real-name status through the SDK's LGRealNameService and returns it as a Promise of
 * User.EnumRealNameResult. A device that is already certified resolves at once from its adult
 * flag. An uncertified device leaves the promise pending until the SDK calls one of the global
 * real-name callbacks that CheckRealName installs.
 */
using RENRINO.Core.Promise;
using ByteDance.Union;
using UnityEngine;

namespace RENRINO.Unity.SDK
{
    public class OhayooRealName : ABS_RealName, ISDK.IRealName
    {
        public OhayooRealName() : base()
        {
            // When the SDK invokes its anti-addiction callback, the app quits.
            LGAbsRealName.AntiAddictionCallback = Application.Quit;
        }

        public override Promise<User.EnumRealNameResult> CheckRealName()
        {
            return new Promise<User.EnumRealNameResult>(resolve =>
            {
                User.EnumRealNameResult status = User.EnumRealNameResult.Default;
                Singeton<LGRealNameService>.Instance.CheckDeviceRealName((isAdult, isCertification) =>
                {                    
                    // Not yet certified: the result comes from a later real-name step, so the
                    // handlers are stored on LGAbsRealName and replace any set by an earlier call.
                    if (!isCertification)
                    {
                        LGAbsRealName.GlobalRealNameSuccessCallback = (isRealNamePass, rewardInfo) =>
                        {
                            resolve(isRealNamePass ? User.EnumRealNameResult.Pass : User.EnumRealNameResult.Fail);
                        };
                        LGAbsRealName.GlobalRealNameFailCallback = (code, msg) =>
                        {
                            resolve(User.EnumRealNameResult.Default);
                        };
                    }
                    else
                    {
                        if (isAdult)
                        {
                            status = User.EnumRealNameResult.Pass;
                        }
                        else
                        {
                            status = User.EnumRealNameResult.Fail;
                        }
                        resolve(status);
                    }
                }, (code, msg) =>
                {
                    // Resolves with status, which is still Default unless the success path already
                    // set it.
                    resolve(status);
                });
            });
        }
    }
}
