/*
 * Keeps the camera on the ship in battle mode: while enabled, each physics step moves the
 * CameraFollow to this view's position, EnterBattleModel and ExitBattleModel toggle enabled, and
 * SetCamera must run before the first step.
 */
using RENRINO.SteeringBehaviour.Mono;
using Game.Camera;
using UnityEngine;

namespace Battleship
{
    [DefaultExecutionOrder(1)]
    public class PlayerBattleshipViewOfBattle : MonoKinematicView
    {
		public IBattleshipBuild Battleship { get; set; }

        CameraFollow CameraFollow { get; set; }
        public void SetCamera(Camera camera)
		{
            this.CameraFollow = camera.GetComponent<CameraFollow>();
		}

        public void EnterBattleModel()
        {
            this.enabled = true;
        }

        public void ExitBattleModel()
        {
            this.enabled = false;
        }

        void FixedUpdate()
        {
            this.CameraFollow.DoMove(this.transform.position);
        }
    }
}
