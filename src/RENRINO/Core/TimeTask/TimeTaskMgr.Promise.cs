/*
 * Wraps DelayInvoke calls in promises, passing each promise's resolve as the callback so it
 * settles when that call fires.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Core.TimeTask
{
    public partial class TimeTask
    {
        public static Promise.Promise WaitFrame()
        {
            return new Promise.Promise((resolve) => DelayInvoke(resolve));
        }

        public static Promise.Promise WaitSeconds(float delaySecond)
        {
            // Zero or negative gives 0, and fractions truncate, e.g. 1.5 s gives 1500 ms and
            // 0.0004 s gives 0.
            uint delayMillisecond = delaySecond > 0 ? (uint)(delaySecond * 1000) : 0;

            return new Promise.Promise((resolve) => DelayInvoke(delayMillisecond, resolve));
        }

        public static Promise.Promise WaitMillisecond(uint delayMillisecond)
        {
            return new Promise.Promise((resolve) => DelayInvoke(delayMillisecond, resolve));
        }
    }
}
