/*
 * Adds nothing to ABS_Login; all of its behaviour comes from that base class.
 */
using RENRINO.Core.Util;
using ByteDance.Union;
using UnityEngine;

namespace RENRINO.Unity.SDK
{
    public class OhayooLogin : ABS_Login
    {
    }
}
