namespace Game
{
    /// <summary>
    /// One bullet hit: BulletMgr makes it when a bullet reaches its receiver, BattleMgr applies the
    /// damage on its next Update.
    /// </summary>
    public class Impact
    {
        public float Damage { get; }
        public IBattleshipAttacker Attacker { get; }
        public IReceiver Receiver { get; }

        public Impact(float damage, IBattleshipAttacker attacker, IReceiver receiver)
        {
            Damage = damage;
            Attacker = attacker;
            Receiver = receiver;
        }
    }
}
