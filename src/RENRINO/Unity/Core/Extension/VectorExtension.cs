/*
 * Converts 2D and 3D vectors between System.Numerics and UnityEngine by copying float components
 * one to one, so a round trip gives back the same numbers.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Numerics;

/// <summary>
/// Extension方法
/// 提供对常用Unity类型的扩展方法，简化常见操作。
/// 根据需求可进行扩充。
/// </summary>
namespace RENRINO.Unity.Core.Extension
{
    /// <summary>
    /// Both imported namespaces define Vector2 and Vector3, so every type here is fully qualified
    /// to avoid ambiguous names.
    /// </summary>
    public static class VectorExtension
    {
        public static UnityEngine.Vector2 ToUnityVector(this System.Numerics.Vector2 vector2)
        {
            return new UnityEngine.Vector2(vector2.X, vector2.Y);
        }

        public static System.Numerics.Vector2 ToSystemVector(this UnityEngine.Vector2 vector2)
        {
            return new System.Numerics.Vector2(vector2.x, vector2.y);
        }

        public static UnityEngine.Vector3 ToUnityVector(this System.Numerics.Vector3 vector3)
        {
            return new UnityEngine.Vector3(vector3.X, vector3.Y, vector3.Z);
        }

        public static System.Numerics.Vector3 ToSystemVector(this UnityEngine.Vector3 vector3)
        {
            return new System.Numerics.Vector3(vector3.x, vector3.y, vector3.z);
        }
    }
}
