/*
 * Wraps the SDK's callback-based init in a Promise. On success it logs the returned ids, stores
 * DeviceID in the config and then resolves. On failure it rejects with an exception that carries
 * the error code and message.
 */
namespace RENRINO.Unity.SDK
{
    using ByteDance.Union;
    using LightGameSDK;
    using System;
    using UnityEngine;
    using RENRINO.Core.Promise;


    public class OhayooInit : ABS_Init
    {
        public override Promise Init() {
            return new Promise((resolve, reject) => {
                LGSDKCore.Init(initSuccess =>
                {
                    Debug.Log($"deviceID = {initSuccess.DeviceID}--installID =  {initSuccess.InstallID}--ssID = {initSuccess.SsID}--userUniqueID={initSuccess.UserUniqueID}");
                    // The id is stored before resolve, so continuations of the promise can already
                    // read it.
                    OhayooConfig.Config.SetDeviceId(initSuccess.DeviceID);
                    resolve();
                }, (errorCode, errorMessage) => {
                    var msg = $"Init Fail errCode = {errorCode}, errMessage = {errorMessage}";
                    reject(new Exception(msg));
                });
            });
        }
    }
}
