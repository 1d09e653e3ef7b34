/*
 * Holds a material for the map lines and fades its alpha in or out over the mode-switch time with
 * DOTween. It also stores the map bounds, the grid size, and the ship's current position and
 * rotation.
 */
using DG.Tweening;
using Game;
using UnityEngine;

public class PlayerBattleshipViewOfMapLine : MonoBehaviour
{
    private Material mMaterial;
    /// <summary>
    /// Created on first use from the UI/Default shader; OnDestroy destroys it only if it was
    /// created.
    /// </summary>
    private Material LineMaterial => mMaterial ??= new Material(Shader.Find("UI/Default")); 

    public Color lineColor = new Color(0.4f, 0.4f, 0.4f, 1);
    private Vector2 mCurPosition = Vector2.zero;
    private Quaternion mCurRotation = Quaternion.identity;
    private Vector2 mMinMapPos = Vector2.zero;
    private Vector2 mMaxMapPos = Vector2.zero;
    private Vector2 mMapGridSize = Vector2.zero;
    
    private void OnEnable()
    {
    }

    private void Awake()
    {
        // The bounds are symmetric about the origin and reach half a grid beyond MapSize on each
        // side.
        var halfMapSize = GameDefine.MapSize + GameDefine.HalfGridSize;
        mMinMapPos = -halfMapSize;
        mMaxMapPos = halfMapSize;
        mMapGridSize = GameDefine.GridSize;
    }

    public void FadeIn()
    {
        LineMaterial.DOFade(1, GameDefine.SwitchModelTime).Play();
    }

    public void FadeOut()
    {
        LineMaterial.DOFade(0, GameDefine.SwitchModelTime).Play();
    }

    private void OnDestroy()
    {
        if (mMaterial != null) Destroy(mMaterial);
    }

    public void ResetMapPos(Vector2 curPosition, Quaternion curRotation)
    {
        this.mCurPosition = curPosition;
        this.mCurRotation = curRotation;
    }
}
