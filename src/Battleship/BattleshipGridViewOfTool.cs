/*
 * Wraps a delete button and forwards its clicks to the OnDeleteClick callback; showing and hiding
 * just toggles the object.
 */
using System;
using UnityEngine;

namespace Battleship
{
    /// <summary>
    /// 战舰格子工具视图
    /// </summary>
    public class BattleshipGridViewOfTool : MonoBehaviour
    {
        #region 引用
        public UnityEngine.UI.Button delete;
        #endregion

        #region 事件
        public Action OnDeleteClick { get; set; }
        #endregion

        #region Behaviour
        /// <summary>
        /// The listener is attached only while the object is enabled, so a hidden tool ignores
        /// clicks and the add and remove calls stay paired.
        /// </summary>
        public void OnEnable()
        {
            delete.onClick.AddListener(OnDeleteClickHandler);
        }
        public void OnDisable()
        {
            delete.onClick.RemoveListener(OnDeleteClickHandler);
        }
        #endregion

        #region 显隐
        public void ShowTool()
        {
            gameObject.SetActive(true);
        }

        public void HideTool()
        {
            gameObject.SetActive(false);
        }
        #endregion

        #region Handler
        void OnDeleteClickHandler()
        {
            // Does nothing when no callback is assigned.
            OnDeleteClick?.Invoke();
        }
        #endregion
    }
}
