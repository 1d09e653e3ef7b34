/*
 * Scrolls background layers against the player ship's movement, each at its own speed, and uses
 * game events to show the sky line only in battle mode.
 */
using System;
using RENRINO.Unity.FrameWork;
using Game;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class StarrySkyBg
{
    public float speed;
    public GameObject bgContainer;
}
public class StarrySky : MonoBehaviour
{
    public StarrySkyBg[] starrySkyBgs = Array.Empty<StarrySkyBg>();
    public Image starrySkyLine;

    private void Awake()
    {
        // Copies the material so that offset changes don't reach other users of the shared
        // material.
        starrySkyLine.material = new Material(starrySkyLine.material);
    }

    private void OnEnable()
    {
        FrameWork.EventMgr.On(EnumGameEvent.eEnterBattleMode, () => { starrySkyLine.gameObject.SetActive(true); });
        FrameWork.EventMgr.On(EnumGameEvent.eEnterBuildMode, () => { starrySkyLine.gameObject.SetActive(false); });
    }

    private void OnDisable()
    {
        FrameWork.EventMgr.Off(this);
    }

    public void DoMove(Vector2 deltaVelocity)
    {
        for (int i = 0; i < starrySkyBgs.Length; i++)
        {
            var starrySkyBg = starrySkyBgs[i];

            // Each layer moves opposite to the delta, scaled by its speed: a delta of (2, 0) with
            // speed 0.5 moves it by (-1, 0, 0).
            starrySkyBg.bgContainer.transform.position -= (Vector3)deltaVelocity * starrySkyBg.speed;
        }        

        // The sky line's offset moves once per call, by 0.01 times the delta, whatever the layer
        // count.
        starrySkyLine.material.mainTextureOffset += deltaVelocity * 0.01f;
    }
}
