/*
 * A homing bullet. It launches at the attacker's facing turned 45 degrees to a random side. Each
 * Update moves it along its current heading and turns it toward the receiver by a blend factor
 * that grows as the lifetime drains. Update and both impact tests read Receiver.Position, so a
 * receiver must stay set. Destroy plays an effect at the last position.
 */
using Game;
using UnityEngine;
using System;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.SDK;
using static GameFrameWork;
using ExcelTable;

namespace Bullet
{
    public class TrackBullet : Bullet
    {
        Vector3 mPosition = Vector3.zero;
        Quaternion mRotation = Quaternion.identity;

        protected override void InitEmitData()
        {
            // Random.value is below 0.5 about half the time, so the bullet veers left or right
            // with even odds.
            var angle = Attacker.Rotation.eulerAngles.z + (UnityEngine.Random.value < 0.5f ? -45 : 45);
            mPosition = Attacker.EmitPosition;
            mRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        protected override void InitView()
        {
            View?.DoMove(mPosition);
            View?.DoRotation(mRotation);
        }

        public override void Destroy()
        {
            base.Destroy();

            // Runs after base.Destroy, which leaves mPosition as it was, so the effect appears
            // where the bullet ended.
            EffectMgr.Instance.PlayBulletDestroyEffect(mPosition);
        }

        public override void Update(float dt)
        {
            if (IsDestroy) return;

            base.Update(dt);

            var dis = Receiver.Position - mPosition;
            var len = dis.magnitude;
            var targetDirection = dis / len;
            double targetAngle = Vector2.SignedAngle(Vector3.up, targetDirection);
            var rotationTarget = Quaternion.AngleAxis((float)targetAngle, Vector3.forward);

            // Adding 90 turns the sprite's up-based z angle into the angle used by cos and sin; z
            // = 0 gives 90 degrees and a move of (0,1).
            targetAngle = mRotation.eulerAngles.z + 90;
            var move = new Vector3((float)Math.Cos(targetAngle * Mathf.Deg2Rad),
                (float)Math.Sin(targetAngle * Mathf.Deg2Rad), 0);


            mPosition += move * (dt * TdBullet.moveSpeed);
            // The factor is ((1 - p/3) / 30)^0.7, applied per Update call: about 0.093 at p = 0
            // and about 0.070 at p = 1.
            mRotation = Quaternion.Lerp(mRotation, rotationTarget,
                (float)Math.Pow((1f - LifeProgress / 3f) / 30f, 0.7));

            View?.DoMove(mPosition);
            View?.DoRotation(mRotation);
        }

        public override bool IsAutoDestroy()
        {
            // The null check comes first, so the other two tests never run on a null receiver.
            return Receiver == null || Receiver.IsDestroy || LifeProgress <= 0;
        }

        public override bool IsImpact()
        {
            // The hit sound plays on every call that finds the bullet in range.
            var isImpact = (Receiver.Position - mPosition).sqrMagnitude <= TdBullet.hitSqrRange;

            if (isImpact)
            {
                FrameWork.AudioMgr.PlayEffect(TC_audio.TrackBulletHit);
            }

            return isImpact;
        }

        public override bool IsImpactDestroy()
        {
            // The same test as IsImpact, without its sound.
            return (Receiver.Position - mPosition).sqrMagnitude <= TdBullet.hitSqrRange;
        }
    }
}
