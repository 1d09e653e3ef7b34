/*
 * Sends each window's open, close, hide and show requests to a policy object for that window's
 * ViewGroup. That object is created on first use and then cached in a static dictionary. Mutex
 * groups keep a stack in a linked list, with the newest window on top, and only that top window
 * gets hidden, shown or closed with its action. Coexist groups keep an open count for each
 * controller and never hide or re-show other windows. The static entry points only look up the
 * group and delegate to it, so all state lives in the group instances and lasts across calls.
 */
using System;
using System.Collections.Generic;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.UI.Controller;

namespace RENRINO.Unity.Project.UI.Group
{
    internal abstract class WindowGroup
    {
        /// <summary>
        /// Static and shared by every caller, and only GetWinGroup adds entries, so a group and its
        /// window bookkeeping persist until Clear empties them.
        /// </summary>
        private static Dictionary<EnumWindowGroup, WindowGroup> GroupDic { get; } = new Dictionary<EnumWindowGroup, WindowGroup>();

        /// <summary>
        /// Passed along with every controller call the group makes.
        /// </summary>
        protected abstract EnumWindowGroupType GroupType { get; }

        protected abstract Promise DoHideLastView(WindowController winCtl, bool withAction);

        protected abstract Promise DoOpenCurView(WindowController winCtl, bool withAction);

        /// <summary>
        /// Resolves to whether the closed window was the group's top-most one; Coexist always
        /// resolves true.
        /// </summary>
        protected abstract Promise<bool> DoCloseCurView(WindowController winCtl, bool withAction);

        protected abstract Promise DoShowLastView(WindowController winCtl, bool withAction);

        /// <summary>
        /// Closes every window still tracked, without actions, and empties the group's bookkeeping.
        /// </summary>
        protected abstract void DoCloseAllView();

        protected abstract void DoClearAllView();

        internal static Promise HideLastView(WindowController winCtl, bool withAction)
        {
            var winGroup = GetWinGroup(winCtl.ViewGroup);
            return winGroup.DoHideLastView(winCtl, withAction);
        }

        internal static Promise OpenCurView(WindowController winCtl, bool withAction)
        {
            var winGroup = GetWinGroup(winCtl.ViewGroup);
            return winGroup.DoOpenCurView(winCtl, withAction);
        }

        internal static Promise<bool> CloseCurView(WindowController winCtl, bool withAction)
        {
            var winGroup = GetWinGroup(winCtl.ViewGroup);
            return winGroup.DoCloseCurView(winCtl, withAction);
        }

        internal static Promise ShowLastView(WindowController winCtl, bool withAction)
        {
            var winGroup = GetWinGroup(winCtl.ViewGroup);
            return winGroup.DoShowLastView(winCtl, withAction);
        }

        internal static void CloseAllView(EnumWindowGroup windowGroup)
        {
            var winGroup = GetWinGroup(windowGroup);
            winGroup.DoCloseAllView();
        }

        /// <summary>
        /// Only groups requested so far are visited, and the dictionary keeps its entries, so later
        /// calls reuse the same groups, now empty.
        /// </summary>
        internal static void Clear()
        {
            foreach (var winGroup in GroupDic.Values)
            {
                winGroup.DoClearAllView();
            }
        }

        private static WindowGroup GetWinGroup(EnumWindowGroup windowGroup)
        {
            GroupDic.TryGetValue(windowGroup, out var winGroup);
            // eNone gets a Coexist group; every other group gets its own Mutex group, so windows
            // in different stacking groups never hide one another.
            if (winGroup == null)
            {
                switch (windowGroup)
                {
                    case EnumWindowGroup.eNone:
                        winGroup = new Coexist();
                        break;
                    case EnumWindowGroup.eBase:
                    case EnumWindowGroup.eNormal:
                    case EnumWindowGroup.eFront:
                    case EnumWindowGroup.eLevel1:
                    case EnumWindowGroup.eLevel2:
                    case EnumWindowGroup.eLevel3:
                        winGroup = new Mutex();
                        break;
                }

                GroupDic.Add(windowGroup, winGroup);
            }

            return winGroup;
        }

        private class Mutex : WindowGroup
        {
            /// <summary>
            /// The last node is the top-most window; a controller opened repeatedly appears once
            /// per open.
            /// </summary>
            private LinkedList<WindowController> WinCtlList { get; } = new LinkedList<WindowController>();

            protected override EnumWindowGroupType GroupType => EnumWindowGroupType.eMutex;

            protected override Promise DoHideLastView(WindowController winCtl, bool withAction)
            {
                // With nothing on the stack there is nothing to hide, so resolve at once.
                if (WinCtlList.Count == 0)
                    return Promise.Resolve();
                var last = WinCtlList.Last.Value;
                return last.HideView(withAction, GroupType);
            }

            protected override Promise DoOpenCurView(WindowController winCtl, bool withAction)
            {
                WinCtlList.AddLast(winCtl);
                return winCtl.OpenView(withAction, GroupType);
            }

            protected override async Promise<bool> DoCloseCurView(WindowController winCtl, bool withAction)
            {
                // With [A, B, A], closing A finds it on top, pops it and plays its action; closing
                // B finds A on top, so B's last occurrence is unlinked, B closes without action
                // and false is returned.
                var result = WinCtlList.Last.Value == winCtl;
                if (result)
                {
                    WinCtlList.RemoveLast();
                }
                else
                {
                    // The window is buried under others, so only its last occurrence is removed
                    // and the order of the rest stays intact.
                    WinCtlList.Remove(WinCtlList.FindLast(winCtl));
                }

                await winCtl.CloseView(result && withAction, GroupType);
                return result;
            }

            protected override Promise DoShowLastView(WindowController winCtl, bool withAction)
            {
                if (WinCtlList.Count == 0)
                    return Promise.Resolve();
                var last = WinCtlList.Last.Value;
                return last.ShowView(withAction, GroupType);
            }

            protected override void DoCloseAllView()
            {
                // Pops from the top down; the CloseView promises are not awaited.
                while (WinCtlList.Last != null)
                {
                    WinCtlList.Last.Value?.CloseView(false, GroupType);
                    WinCtlList.RemoveLast();
                }
            }

            protected override void DoClearAllView()
            {
                while (WinCtlList.Last != null)
                {
                    WinCtlList.Last.Value?.ClearView();
                    WinCtlList.RemoveLast();
                }
            }
        }

        private class Coexist : WindowGroup
        {
            /// <summary>
            /// Maps each open controller to how many times it is currently open.
            /// </summary>
            private Dictionary<WindowController, int> WinCtlDic { get; } = new Dictionary<WindowController, int>();
            protected override EnumWindowGroupType GroupType => EnumWindowGroupType.eCoexist;

            /// <summary>
            /// Coexisting windows do not cover one another, so there is nothing to hide here and
            /// nothing to re-show in DoShowLastView.
            /// </summary>
            protected override Promise DoHideLastView(WindowController winCtl, bool withAction)
            {
                return Promise.Resolve();
            }

            protected override Promise DoOpenCurView(WindowController winCtl, bool withAction)
            {
                // Opening an eMultiple controller twice gives count 2; any other mode stays at 1,
                // so a single close removes it.
                if (WinCtlDic.ContainsKey(winCtl))
                {
                    if (winCtl.ViewCreateMode == EnumWindowCreateMode.eMultiple)
                        WinCtlDic[winCtl]++;
                }
                else
                    WinCtlDic.Add(winCtl, 1);
                return winCtl.OpenView(withAction, GroupType);
            }

            protected override async Promise<bool> DoCloseCurView(WindowController winCtl, bool withAction)
            {
                // Expects winCtl to have been opened in this group, because the indexer throws for
                // an unknown key; with count 2, the first close leaves 1 and keeps the entry.
                if (--WinCtlDic[winCtl] == 0)
                    WinCtlDic.Remove(winCtl);

                await winCtl.CloseView(withAction, GroupType);
                return true;
            }

            protected override Promise DoShowLastView(WindowController winCtl, bool withAction)
            {
                return Promise.Resolve();
            }

            protected override void DoCloseAllView()
            {
                // CloseView runs once for each controller, whatever its count. The dictionary is
                // cleared after the loop because changing it inside foreach would throw.
                foreach (var winCtl in WinCtlDic.Keys)
                {
                    winCtl.CloseView(false, GroupType);
                }

                WinCtlDic.Clear();
            }

            protected override void DoClearAllView()
            {
                foreach (var winCtl in WinCtlDic.Keys)
                {
                    winCtl.ClearView();
                }

                WinCtlDic.Clear();
            }
        }
    }
}
