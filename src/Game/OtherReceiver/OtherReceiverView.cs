/*
 * Loads the sprite named by an enemy table row's img field and shows it on the image at its native
 * size once loading finishes.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using ExcelTable;
using UnityEngine;
using UnityEngine.UI;

namespace Game.OtherReceiver
{
    public class OtherReceiverView:MonoBehaviour
    {
        public Image image;
        public async Promise UpdateImage(TD_otherEnemy otherEnemy)
        {
            Sprite sprite = await FrameWork.LoadMgr.Load<Sprite>(otherEnemy.img);
            image.sprite = sprite;
            image.SetNativeSize();
        }
    }
}
