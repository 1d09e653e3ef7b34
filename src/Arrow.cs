/*
 * Places an Image arrow on the edge of this RectTransform so that it points from Origin toward
 * Target. Start caches the container size once. Each frame, Update shows the arrow only while both
 * nodes are set. UpdateArrowToward then computes the angle, cosine and sine, rotates the arrow,
 * and moves it to where that direction meets the container's border.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour
{
    public Vector2 arrowOriginVector = Vector2.zero;

    public class Node
    {
        public Vector2 Position { get; set; }
    }

    private Node mOrigin;
    private Node mTarget;
    public Image arrow;

    private RectTransform RectTransform => transform as RectTransform;
    float ContainerWidth { get; set; }
    float ContainerHeight { get; set; }
    float ContainerHalfWidth { get; set; }
    float ContainerHalfHeight { get; set; }
    float ContainerMaxCos { get; set; }
    float ContainerMinCos { get; set; }

    float Cos { get; set; }
    float Sin { get; set; }
    float Angle { get; set; }
    public Arrow.Node Origin { get; set; }
    public Arrow.Node Target { get; set; }

    /// <summary>
    /// Size is read only once, so later resizing of the container is not picked up. ContainerMaxCos
    /// is the cosine of the angle between the vertical and the diagonal to a corner: for a 200x100
    /// container the diagonal is about 223.6 and the limit is about 0.447.
    /// </summary>
    private void Start()
    {
        ContainerWidth = RectTransform.rect.size.x;
        ContainerHeight = RectTransform.rect.size.y;
        ContainerHalfWidth = ContainerWidth / 2;
        ContainerHalfHeight = ContainerHeight / 2;
        float diagonal = (float)Math.Sqrt(ContainerWidth * ContainerWidth + ContainerHeight * ContainerHeight);
        ContainerMaxCos = ContainerHeight / diagonal;
        ContainerMinCos = -ContainerMaxCos;
    }
    private void Update()
    {
        bool isShow = Origin != null && Target != null;
        if (isShow != arrow.gameObject.activeSelf)
            arrow.gameObject.SetActive(isShow);
        if (isShow)
        {
            UpdateArrowToward();
        }
    }
    private void UpdateArrowToward()
    {
        CalculateTrigonometric();
        RotateArrow();
        MoveArrow();
    }
    private void CalculateTrigonometric()
    {
        // If Origin and Target share a position, normalized gives zero, and the angle, cosine and
        // sine become zero as well.
        Vector2 v = (Target.Position - Origin.Position).normalized;
        Angle = Vector2.SignedAngle(arrowOriginVector, v);
        Cos = Vector2.Dot(v, arrowOriginVector);
        Sin = (float)Math.Sin(Angle * Mathf.Deg2Rad);//二维坐标系的角度转弧度
    }
    private void RotateArrow()
    {
        arrow.transform.rotation = Quaternion.AngleAxis(Angle, Vector3.forward);
    }

    private void MoveArrow()
    {
        float x = 0; float y = 0;
        // Cosines strictly between the limits point at the left or right edge, and the rest point
        // at the top or bottom. With arrowOriginVector (0,1) and a 200x100 container, a leftward
        // target gives Angle 90, Sin 1 and k 0, so x = -100 and y = 0. A target straight up gives
        // Cos 1 and j 0, so y = 50 and x = 0.
        if (Cos < ContainerMaxCos && Cos > ContainerMinCos)
        {
            // Sin is zero here only for a zero direction; k is then zero, not NaN.
            float k = Sin != 0 ? Cos / Sin : 0;
            x = ((Sin) >= 0 ? -1 : 1) * ContainerHalfWidth;
            y = -(k) * x;
        }
        else
        {
            float j = Sin / Cos;
            y = ((Cos) >= 0 ? 1 : -1) * ContainerHalfHeight;
            x = -(j) * y;
        }
        arrow.transform.localPosition = new Vector3(x, y, 0);
    }
}
