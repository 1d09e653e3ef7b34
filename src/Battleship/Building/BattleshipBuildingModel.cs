/*
 * Holds a grid cell's building table row together with two property sets: an initial set for base
 * values and a run set for current state. Assigning Building pushes the row into both sets, then
 * calls FixedEnergy on the initial set. Damage and repair act only on the run set, and repair
 * passes it the initial Hp. Derived models change Building through the protected setter.
 */
namespace Battleship.Building
{
    using ExcelTable;


    public class BattleshipBuildingModel
    {
        #region Private Attributes

        private TD_building mBuilding;

        #endregion Private Attributes


        #region Properties

		public TD_building Building {
			get {
				return this.mBuilding;
			}
		 	// Both sets must receive the row before FixedEnergy runs on the initial set. Derived
		 	// models also assign null here, and that null is passed on to both sets.
		 	protected set {
            	this.mBuilding = value;
            	this.mInitProperty.SetBuild(value);
            	this.mRunProperty.SetBuild(value);
            	this.mInitProperty.FixedEnergy();
            }
		}
		
        public Property.IBattleshipProperty InitProperty => this.mInitProperty;

        public Property.IBattleshipProperty RunProperty => this.mRunProperty;

        /// <summary>
        /// With no building assigned, Id is 0 and PrefabUrl is an empty string.
        /// </summary>
        public int Id => this.Building?.id ?? 0;

        public string PrefabUrl => this.Building?.prefab ?? "";

        public IMapGrid MapGrid { get; }

        #endregion Properties

		
		/// <summary>
		/// These instances are created once, before any constructor body runs, and are never
		/// replaced. Derived code hands the same objects to helpers, so those helpers see every
		/// SetBuild.
		/// </summary>
		protected Property.BattleshipGridProperty mInitProperty = new Property.BattleshipGridProperty();
        protected Property.BattleshipGridProperty mRunProperty = new Property.BattleshipGridProperty();


        public BattleshipBuildingModel(IMapGrid mapGrid) {
            this.MapGrid = mapGrid;
        }


        /// <summary>
        /// Once run Hp is zero or below, further hits are refused and false is returned. A hit that
        /// drops Hp to zero still returns true.
        /// </summary>
        public bool DoDamage(float damage) {
            if (this.mRunProperty.Hp <= 0)
            {
                return false;
            }

            this.mRunProperty.DoDamage(damage);

            return true;
        }

        public void DoRepair()
        {
            this.mRunProperty.DoRepair(this.InitProperty.Hp);
        }
    }
}
