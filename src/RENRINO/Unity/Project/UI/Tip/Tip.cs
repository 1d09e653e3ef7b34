/*
 * Shows tip prefabs loaded by URL, read from a TipUrlAttribute on the tip type and cached per
 * type. Center and positioned tips each reuse one TipPackage and hide the previous tip before
 * showing a new one, while custom tips take a package from a pool so several can be shown at once.
 * A package loads the GameObject, shows the content, waits for the tip's action to finish, then
 * hides and unloads it unless a newer Show took the package over meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENRINO.Core.ObjectPool;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.Load;
using UnityEngine;
using Object = System.Object;

namespace RENRINO.Unity.Project.UI.Tip
{
    internal class Tip
    {
        private Dictionary<Type, TipUrlAttribute> TipsAttributeDic { get; } = new Dictionary<Type, TipUrlAttribute>();
        
        private TipPackage CenterTip { get; } = new TipPackage();
        private TipPackage PosTip { get; } = new TipPackage();

        private ObjectPool CustomTipsPool { get; } = new ObjectPool();

        /// <summary>
        /// 在中心显示提示
        /// </summary>
        public void ShowInCenter<TTips, TMsg>(TMsg content, Canvas canvas) where TTips : ITip
        {
            VerifyTips<TTips>(out var urlAttribute);
            CenterTip.Hide();
            // The promise is not awaited, so this returns while the tip is still loading.
            ShowInCustom(urlAttribute.url, content, canvas.transform.position, canvas.transform, CenterTip);
        }
        
        /// <summary>
        /// 在指定位置显示提示
        /// </summary>
        /// <param name="position">坐标</param>
        /// <param name="parent">挂载节点</param>
        public void ShowInPos<TTips, TMsg>(TMsg content, Vector3 position, Transform parent) where TTips : ITip
        {
            VerifyTips<TTips>(out var urlAttribute);
            PosTip.Hide();
            ShowInCustom(urlAttribute.url, content, position, parent, PosTip);
        }
        
        /// <summary>
        /// 在指定位置显示提示
        /// </summary>
        /// <param name="position">坐标</param>
        /// <param name="parent">挂载节点</param>
        public async Promise ShowInCustom<TTips, TMsg>(TMsg content, Vector3 position, Transform parent) where TTips : ITip
        {
            VerifyTips<TTips>(out var urlAttribute);

            // Each custom tip gets its own package, which goes back to the pool only after its
            // show has finished.
            var tipPackage = CustomTipsPool.Pop<TipPackage>();
            
            await ShowInCustom(urlAttribute.url, content, position, parent, tipPackage);
            
            CustomTipsPool.Push(tipPackage);
        }

        private Promise ShowInCustom<TMsg>(string url, TMsg content, Vector3 position, Transform parent, TipPackage tipPackage)
        {
            // 复用TipPackage
            tipPackage.Parent = parent;
            tipPackage.Position = position;
            return tipPackage.Show(url, content);
        }
        
        private class TipPackage
        {
            public Transform Parent { get; set; }
            public Vector3 Position { get; set; }

            protected internal Loader Loader { get; } = new Loader();

            public ITip Tip { get; private set; }
            public GameObject TipsGo { get; private set; }

            /// <summary>
            /// Counts the Show calls, so a Show knows when a later one has taken the package over.
            /// </summary>
            private int ShowCount { get; set; }

            public async Promise Show<TMsg>(string url, TMsg content)
            {
                // E.g. Show A takes count 1 and Show B then takes 2; when A's action finishes it
                // sees 2 and leaves B's tip alone.
                var showCount = ++ShowCount;
                await Load(url);
                Tip.Show(content);
                await PlayAction();
                // A later Show has replaced this tip, and what the package holds now is its tip.
                if (showCount != ShowCount)
                {
                    return;
                }
                Tip?.Hide();
                Unload();
            }

            /// <summary>
            /// On an empty package every step is skipped, since Tip and TipsGo are null.
            /// </summary>
            public void Hide()
            {
                StopAction();
                Tip?.Hide();
                Unload();
            }

            private async Promise Load(string url)
            {
                var tipsGo = await Loader.LoadGameObject(url);
                // A tip whose load finished first, while this one was loading, gives way to it.
                Hide();
                TipsGo = tipsGo;
                TipsGo.transform.SetParent(Parent);
                Tip = TipsGo.GetComponent<ITip>();
                // Uses the position stored by ShowInCustom before Show started.
                Tip.InitPosition = Position;
            }

            private Promise PlayAction()
            {
                // Wraps the tip's callback-based action as a promise that resolves when the tip
                // calls back.
                return new Promise(resolve => { Tip.PlayAction(resolve); });
            }

            private void StopAction()
            {
                Tip?.StopAction();
            }

            private void Unload()
            {
                if (null != TipsGo)
                {
                    Loader.UnloadGameObject(true, TipsGo);
                }

                TipsGo = null;
                Tip = null;
            }
        }

        /// <summary>
        /// The lookup result is cached even when the type has no attribute, so such a type throws
        /// on every call without repeating the reflection lookup.
        /// </summary>
        private void VerifyTips<TTips>(out TipUrlAttribute tipUrlAttribute)
        {
            var type = typeof(TTips);
            if (!TipsAttributeDic.TryGetValue(type, out tipUrlAttribute))
            {
                tipUrlAttribute = (TipUrlAttribute) Attribute.GetCustomAttribute(type, typeof(TipUrlAttribute));
                TipsAttributeDic.Add(type, tipUrlAttribute);
            }
            
            if (null == tipUrlAttribute)
            {
                throw new TipNotUrlAttributeException();
            }
        }
    }
}
