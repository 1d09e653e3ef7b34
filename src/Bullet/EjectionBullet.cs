/*
 * A straight-line bullet. On emit it aims from the attacker's emit point at the receiver's
 * position and then keeps that fixed direction at moveSpeed. Each IsImpact call looks for the
 * closest receiver other than the attacker's battleship and counts a hit within hitSqrRange. It
 * expires once its lifetime reaches zero.
 */
using ExcelTable;
using Game;
using UnityEngine;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.SDK;
using static GameFrameWork;

namespace Bullet
{
    public class EjectionBullet : Bullet
    {
        public override void Emit()
        {
            base.Emit();
            FrameWork.AudioMgr.PlayEffect(TC_audio.EmitEjectionBullet);
        }

        Vector3 mDirection = Vector3.zero;
        Vector3 mPosition = Vector3.zero;
        Quaternion mRotation = Quaternion.identity;


        int mBattleshipAttackerId;
        protected override void InitEmitData()
        {
            var targetPos = Receiver.Position;
            var sourcePos = Attacker.EmitPosition;
            Vector3 dis = targetPos - sourcePos;
            Vector3 dir = dis.normalized;
            // The 2D signed angle from up to the direction, applied about z, turns the sprite's up
            // axis along the path; a direction of (1,0) gives -90 degrees.
            Quaternion rotation =
                Quaternion.AngleAxis(Vector2.SignedAngle(Vector3.up, dir), Vector3.forward);

            mDirection = dir;
            mPosition = sourcePos;
            mRotation = rotation;

            // Kept so that hit tests skip the attacker's own battleship.
            mBattleshipAttackerId = Attacker.BattleshipId;
        }

        protected override void InitView()
        {
            View?.DoMove(mPosition);
            View?.DoRotation(mRotation);
        }

        public override void Update(float dt)
        {
            if (IsDestroy) return;

            base.Update(dt);

            // Scaled by dt, so the distance covered per second equals moveSpeed whatever the frame
            // rate.
            mPosition += mDirection * TdBullet.moveSpeed * dt;
            View?.DoMove(mPosition);
        }

        public override bool IsAutoDestroy()
        {
            return LifeProgress <= 0;
        }

        bool mIsImpact;

        /// <summary>
        /// Replaces Receiver with the receiver found, or with null on a miss, and stores the result
        /// for IsImpactDestroy.
        /// </summary>
        public override bool IsImpact()
        {
            IReceiver receiver = BattleMgr.Instance.FindClosestReceiver(mPosition, mBattleshipAttackerId);
            mIsImpact = false;
            if (receiver == null)
                return mIsImpact;

            mIsImpact = (receiver.Position - mPosition).sqrMagnitude <= TdBullet.hitSqrRange;

            if (mIsImpact)
            {
                SetReceiver(receiver);
            }
            else
            {
                SetReceiver(null);
            }

            return mIsImpact;
        }

        /// <summary>
        /// Returns the stored result of the last IsImpact call, so IsImpact has to run first.
        /// </summary>
        public override bool IsImpactDestroy()
        {
            return mIsImpact;
        }
    }
}
