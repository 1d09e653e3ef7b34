/*
 * Static read-only properties map sound events to fixed audio asset name strings, so callers refer
 * to a sound by member rather than by its raw name.
 */
namespace ExcelTable
{
    public class TC_audio
    {
        public static string AttackBoss => "1boss出现警告_3秒";
        public static string TrackBulletHit => "1导弹命中";
        public static string EmitEjectionBullet => "1机枪炮音效";
        public static string EmitLaserBullet => "1激光炮发射";
        public static string PrepareLaserBullet => "1激光蓄能";
        public static string InstallationConstruction => "1部件安装升级音效";
        public static string BattleshipBoom => "1飞船爆炸";
        
    }
}
