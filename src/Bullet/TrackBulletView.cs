/*
 * Bullet view that turns its trail renderer on and off with the component, when one is assigned.
 */
using UnityEngine;

namespace Bullet
{
    public class TrackBulletView : BulletView
    {
        public TrailRenderer trailRenderer;

        public void OnEnable()
        {
            if (trailRenderer)
                trailRenderer.enabled = true;
        }

        public void OnDisable()
        {
            if (trailRenderer)
                trailRenderer.enabled = false;
        }
    }
}
