/*
 * Audio manager the framework creates from its base class unchanged.
 */
namespace RENRINO.Unity.FrameWork.Manager {
    public class AudioMgr : Project.Audio.Audio {
    }
}
