using Battleship;
using RENRINO.SteeringBehaviour.Interface;
using Game.Camera;
using UnityEngine;
using Numeric = System.Numerics;


namespace Battleship
{
    public class PlayerBattleshipView 
        : BattleshipView
        , IBattleshipBuildView
        , IBattleshipBattleView
        , IKinematicView
    {
        /// <summary>
        /// Filled on first access from the camera, so the camera must be assigned before any mode
        /// switch.
        /// </summary>
        CameraScale mCameraScale;
        public Camera camera;
        public PlayerBattleshipViewOfBuild buildView;
        public PlayerBattleshipViewOfBattle battleView;
        CameraScale CameraScale
		{
            get { return mCameraScale ?? (mCameraScale = camera.GetComponent<CameraScale>()); }
		}
        public new IBattleshipBuild Battleship 
        { 
            get { return (IBattleshipBuild)base.Battleship; }
            set { base.Battleship = value; this.buildView.Battleship = value; this.battleView.Battleship = value; }
        }
        // The ship sets itself through the battle view interface (Battleship.SetView), so that
        // path goes through the setter above too.
        IBattleshipBattle IBattleshipBattleView.Battleship { get => base.Battleship; set => Battleship = (IBattleshipBuild)value; }

        public Numeric.Vector3 Velocity { get; set; }
        public float AngularVelocity { get; set; }

        /// <summary>
        /// The child views receive the battleship and camera before the base Awake runs; if the
        /// battleship is not yet set here, the setter hands it to them when it is.
        /// </summary>
        void Awake()
		{
            this.buildView.Battleship = this.Battleship;
            this.battleView.Battleship = this.Battleship;
            this.buildView.SetCamera(this.camera);
            this.battleView.SetCamera(this.camera);

            base.Awake();
        }

        /// <summary>
        /// Battle mode is enabled before build mode is disabled, and the camera then narrows to
        /// follow the ship.
        /// </summary>
        public void EnterBattleModel()
        {
            this.battleView.EnterBattleModel();
            this.buildView.ExitBuildModel();

            this.CameraScale.DoNarrowCamera(this.transform.position);
        }

        public void EnterBuildMode()
        {
            this.buildView.EnterBuildModel();
            this.battleView.ExitBattleModel();

            this.CameraScale.DoAmplificationCamera(this.transform.position, this.transform.rotation);
        }
    }  
}
