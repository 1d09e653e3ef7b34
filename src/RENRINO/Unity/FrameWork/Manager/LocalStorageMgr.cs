/*
 * Local storage manager the framework creates; it inherits everything from its base class.
 */
namespace RENRINO.Unity.FrameWork.Manager {
    public class LocalStorageMgr : Project.LocalStorage.LocalStorage {
    }
}
