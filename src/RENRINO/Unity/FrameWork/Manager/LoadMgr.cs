/*
 * Loader subclass created as a framework manager; it adds no members of its own.
 */
namespace RENRINO.Unity.FrameWork.Manager {
    public class LoadMgr : Project.Load.Loader {
    }
}
