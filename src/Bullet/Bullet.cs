/*
 * Abstract base for a bullet whose lifetime comes from a TD_bullet row that subclasses also read
 * for speed and hit range. Init, SetAttacker and SetReceiver must run before Emit, because Emit
 * calls the subclass's InitEmitData, which reads Attacker and Receiver. SetView may come before or
 * after Emit, since it re-applies the stored pose through InitView. Update counts the lifetime
 * down until Destroy clears the row and view.
 */
using ExcelTable;
using Game;

namespace Bullet
{
    public abstract class Bullet
    {
        private float LifeTimer { get; set; }
        public float Damage { get; private set; }
        public IBattleshipAttacker Attacker { get; private set; }
        public IReceiver Receiver { get; private set; }
        public BulletView View { get; private set; }
        public TD_bullet TdBullet { get; private set; }

        public bool IsDestroy { get; private set; }

        /// <summary>
        /// Runs from 1 right after Init toward 0 and then below it; with lifeTime 2, one Update of
        /// 0.5 gives 1.5 / 2 = 0.75. TdBullet is null after Destroy, so this must not be read then.
        /// </summary>
        protected float LifeProgress => LifeTimer / TdBullet.lifeTime;

        public void Init(TD_bullet tdBullet)
        {
            TdBullet = tdBullet;
            LifeTimer = tdBullet.lifeTime;
            IsDestroy = false;
        }

        public void SetView(BulletView view)
        {
            View = view;
            InitView();
        }

        public void SetAttacker(IBattleshipAttacker attacker)
        {
            Attacker = attacker;
            // Damage is read once here, so later changes to the attacker's damage do not reach a
            // bullet already set up.
            Damage = attacker.Damage;
        }

        public void SetReceiver(IReceiver receiver)
        {
            Receiver = receiver;
        }

        public virtual void Emit()
        {
            InitEmitData();
            InitView();
        }

        public virtual void Destroy()
        {
            View = null;
            IsDestroy = true;
            LifeTimer = 0;
            TdBullet = null;
        }

        /// <summary>
        /// The base only drains the timer; each subclass moves its own pose.
        /// </summary>
        public virtual void Update(float dt)
        {
            LifeTimer -= dt;
        }

        protected abstract void InitEmitData();
        protected abstract void InitView();

        public abstract bool IsAutoDestroy();
        public abstract bool IsImpact();
        public abstract bool IsImpactDestroy();
    }

    public abstract class Bullet<TView> : Bullet where TView : BulletView
    {
        /// <summary>
        /// A null base view gives null; a view of another type throws InvalidCastException.
        /// </summary>
        public new TView View => (TView)base.View;
    }
}
