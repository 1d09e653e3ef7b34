/*
 * Estimates the current Unix time in milliseconds by anchoring a server or device time to Unity's
 * realtime clock at sync and adding the realtime elapsed since on each read. Millisecond and
 * Second count from zero until SyncTimeStamp has been awaited.
 */
using System;
using System.Collections.Generic;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.Http;
using UnityEngine;

namespace RENRINO.Unity.Project.TimeStamp
{
    public class TimeStamp
    {
        private class RQ_NetTimeStamp
        {
            public string api = "mtop.common.getTimestamp";
        }

        private class RS_NetTimeStamp
        {
            public class Data
            {
                public string t;
            }

            public string api;
            public string v;
            public List<string> ret;
            public Data data;
        }

        /// <summary>
        /// Example: anchor 1,000,000 ms, synced at realtime 10.0 s, read at 12.5 s gives 1,002,500.
        /// </summary>
        public long Millisecond =>
            (long)(mLaunchMillisecond + (Time.realtimeSinceStartupAsDouble - mLaunchRunTime) * 1000d);

        public int Second => (int)(Millisecond / 1000);

        private double mLaunchRunTime = 0;
        private double mLaunchMillisecond = 0;

        public async Promise<bool> SyncTimeStamp()
        {
            mLaunchMillisecond = await SyncNetTimeStamp();
            // A failed fetch or parse yields 0, so any non-positive result falls back to the
            // device clock.
            var isNetSynced = 0 < mLaunchMillisecond;
            if (!isNetSynced) mLaunchMillisecond = SyncLocalTimeStamp();
            mLaunchRunTime = Time.realtimeSinceStartupAsDouble;

            return isNetSynced;
        }

        private async Promise<double> SyncNetTimeStamp()
        {

            var launchRunTime = Time.realtimeSinceStartupAsDouble;
            var rsTimeStamp = await Http.Http.Get<RS_NetTimeStamp>(
                "https://api.m.taobao.com/rest/api3.do", new RQ_NetTimeStamp());
            var endRunTime = Time.realtimeSinceStartupAsDouble;

            try
            {
                var serverMillisecond = long.Parse(rsTimeStamp.data.t);
                // Half the measured round trip is added, assuming the server stamped midway; a 400
                // ms round trip adds 200 ms.
                return Math.Max(0, serverMillisecond + (endRunTime - launchRunTime) * 1000d / 2);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return 0;
            }
        }

        private double SyncLocalTimeStamp()
        {
            return DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }
    }
}
