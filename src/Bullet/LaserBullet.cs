/*
 * A beam drawn from the attacker's emit point to the receiver, with its length and angle fixed at
 * emit. Its view starts fully opaque and at full width, then fades and narrows as the lifetime
 * drains. The hit is reported only before any time has passed, and the bullet is removed through
 * IsImpactDestroy once the lifetime reaches zero, never through IsAutoDestroy. LaserBulletView
 * stretches an image to the beam length.
 */
using System;
using RENRINO.Unity.FrameWork;
using ExcelTable;
using UnityEngine;
using RENRINO.Unity.SDK;
using static GameFrameWork;

namespace Bullet
{
    public class LaserBullet : Bullet<LaserBulletView>
    {
        public override void Emit()
        {
            base.Emit();
            FrameWork.AudioMgr.PlayEffect(TC_audio.EmitLaserBullet);
        }

        Vector3 mPosition = Vector3.zero;
        Quaternion mRotation = Quaternion.identity;
        float mLength;
        protected override void InitEmitData()
        {
            Vector3 dir = Receiver.Position - Attacker.EmitPosition;
            // The distance to the target becomes the beam's length in SetLength.
            float length = dir.magnitude;
            Vector3 normalizedDir = dir.normalized;
            Quaternion rotation =
                Quaternion.AngleAxis(Vector2.SignedAngle(Vector3.up, normalizedDir), Vector3.forward);
            mLength = length;
            mPosition = Attacker.EmitPosition;
            mRotation = rotation;
        }

        protected override void InitView()
        {
            View?.SetLength(mLength);
            View?.DoMove(mPosition);
            View?.DoRotation(mRotation);
            
            // Starts fully opaque and at full width, matching a LifeProgress of 1.
            View?.DoAnimation(1);
        }

        public override void Update(float dt)
        {
            if (IsDestroy) return;

            base.Update(dt);

            // LifeProgress goes negative after the timer passes zero; the clamp keeps alpha and
            // width in 0..1. With lifeTime 0.5, after 0.25 seconds both are 0.5.
            View?.DoAnimation(Math.Clamp(LifeProgress, 0f, 1f));
        }

        public override bool IsAutoDestroy()
        {
            return false;
        }

        public override bool IsImpact()
        {
            // Exact equality holds only while the timer still equals lifeTime, so it is true only
            // before the first Update with a nonzero dt; the hit registers once.
            return (LifeProgress == 1);
        }

        public override bool IsImpactDestroy()
        {
            return (LifeProgress <= 0);
        }
    }

    public class LaserBulletView : BulletView
    {
        [SerializeField] private UnityEngine.UI.Image image;

        public void SetLength(float length)
        {
            // Keeps the width and sets the height, so the image runs along its local up axis,
            // which the emit rotation points at the target.
            image.rectTransform.sizeDelta =
                new Vector2(image.rectTransform.sizeDelta.x, length);
        }

        public void DoAnimation(float value)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, value);
            image.transform.localScale = new Vector3(value, 1, 1);
        }

        /// <summary>
        /// This hides the base method with the same body; a call through a BulletView reference
        /// runs the base one.
        /// </summary>
        public new void DoMove(Vector3 position)
        {
            transform.position = position;
        }

        public new void DoRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }
}
