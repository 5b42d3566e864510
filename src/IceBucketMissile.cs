/*
 * Flies a colored popsicle sprite along a raised arc to a target point, then destroys itself.
 * Callers set targetPos and flyTime before Launch, which reads both. Launch turns the curve's keys
 * into waypoints and hands them to an iTween path move. The move's completion callback frees the
 * trail material and the object.
 */
using UnityEngine;
using System.Collections;

public class IceBucketMissile : MonoBehaviour {
    [SerializeField] private tk2dBaseSprite m_missileSprite;
    [SerializeField] private ParticleSystemRenderer m_missileTrail;
    [SerializeField] private Texture2D[] m_trailTextures;

    [HeaderAttribute("Fly path related")]
    [SerializeField] private iTween.EaseType m_flyEaseType;
    [Range(0f, 90f)]
    [SerializeField] private float m_prjZenithAngle;
    [SerializeField] private float m_heightPerUnit;
    [SerializeField] private AnimationCurve m_pathNormalized;

    Vector3 m_targetPos;
    public Vector3 targetPos { set { m_targetPos = value; } }

    float m_flyTime;
    public float flyTime { set { m_flyTime = value; } }

    Material m_trailMat;

    public void SetMissileColor(int color) {
        m_missileSprite.SetSprite("popsicle_" + color);
        m_trailMat = m_missileTrail.material;
        // Color codes start at 1 here, so code 1 selects the first trail texture.
        m_trailMat.SetTexture("_MainTex", m_trailTextures[color - 1]);
    }
    
    public void Launch() {
        Vector3[] path = CalculatePath(transform.position, m_targetPos);

        Hashtable args = iTween.Hash(
            "path", path,
            "time", m_flyTime,
            "isLocal", false,
            "easetype", m_flyEaseType,
            "oncomplete", "OnMoveComplete",
            "oncompletetarget", gameObject
            );
        iTween.MoveTo(gameObject, args);
    }

    void OnMoveComplete() {
        // Reading .material gave this renderer its own material instance, which destroying the
        // GameObject does not free.
        Destroy(m_trailMat);
        Destroy(gameObject);
    }

    Vector3[] CalculatePath(Vector3 startPos, Vector3 endPos) {
        int nPoints = m_pathNormalized.length;
        Vector3[] outPath = new Vector3[nPoints];
        outPath[0] = startPos;
        outPath[nPoints - 1] = endPos;

        float zenithAngleRad = m_prjZenithAngle * Mathf.Deg2Rad;
        for (int i = 1; i < nPoints - 1; ++i) {
            Keyframe keyframe = m_pathNormalized.keys[i];
            // Each inner key's time is the fraction of the straight line from start to target, and
            // its value scales the lift.
            Vector3 normalPoint = Vector3.Lerp(startPos, endPos, keyframe.time);
            float y = m_heightPerUnit * keyframe.value;
            // For example, heightPerUnit 4, key value 0.5 and angle 60° give y 2, lifted 2 × cos
            // 60° = 1 unit; 90° flattens the arc.
            float actualY = y * Mathf.Cos(zenithAngleRad);
            normalPoint.y += actualY;
            outPath[i] = normalPoint;
        }

        return outPath;
    }
}
