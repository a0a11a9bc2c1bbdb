using UnityEngine;
using DG.Tweening;

public class Fly : MonoBehaviour {

    /// <summary> 有効フラグ </summary>
    public bool active = true;

    /// <summary> デバッグ表示フラグ </summary>
    public bool debug = false;

    /// <summary> 前進速度 </summary>
    public float forwardSpeed;

    /// <summary> 回転速度 </summary>
    public float angularSpeed;

    /// <summary> 目標地点 </summary>
    public Vector3 targetPosition;

    /// <summary> 自身のTransform </summary>
    private Transform thisTransform;

    void Awake()
    {
        thisTransform = transform;
    }

    /// <summary>
    /// Unity does not call this on its own. When debug is on, each call draws the line to
    /// targetPosition for a single frame.
    /// </summary>
    public void UpdateMove()
    {
        if (debug)
        {
            // 目標地点にラインを引く
            Debug.DrawLine(thisTransform.position, targetPosition, Color.white);
        }
    }
}
