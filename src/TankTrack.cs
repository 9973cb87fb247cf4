/*
 * Animates one tank track: TrackMove scrolls the track texture and spins the wheel meshes and
 * extra rollers, and each physics step moves the wheel points to follow the colliders' suspension.
 * The first Init copies the material and records offsets; later calls only reset scroll and
 * angles. FixedUpdate does nothing before Init.
 */
using System;

using UnityEngine;
using Dordevel;

public class TankTrack : MonoBehaviour {

    public WheelCollider[] WheelsCollider;
    public Transform[] WheelsPoint;
    public Transform[] WheelsMesh;
    public SkinnedMeshRenderer GsncRenderer;
    public Transform[] AdditionalWheelsRotate;

    public bool InversRotate;
    public bool InversAdditionWheelsRotate;

    Material _gsncMaterial;
    Vector2 _trackOffset;

    //wheel preferences
    Vector3[] _wheelPointOffset;
    Vector3[] _wheelStartAngle;

    bool _initialized;

    Vector3 _wheelAngle;
    Vector3 _additonWheelAngle;

    float _wheelAngleKoef;

    float _wheelMinY;

    float _wheelPositionDelta;

    public void Init() {
        if(!_initialized) {
            // A private copy lets this track's texture scroll without changing other renderers
            // sharing the material.
            _gsncMaterial = new Material(GsncRenderer.sharedMaterial);
            GsncRenderer.sharedMaterial = _gsncMaterial;

            _trackOffset = _gsncMaterial.mainTextureOffset;

            _wheelPointOffset = new Vector3[WheelsPoint.Length];
            // WheelsMesh and WheelsCollider are indexed alongside WheelsPoint, so both must be at
            // least as long.
            for(int i = 0; i < WheelsPoint.Length;i++) {
                _wheelPointOffset[i] = WheelsMesh[i].localPosition;
                // Keeps only the vertical rest offset, lowered by 0.05 expressed in the parent's
                // scale.
                _wheelPointOffset[i].y -= 0.05f / WheelsPoint[i].parent.localScale.y;
                _wheelPointOffset[i].z = 0;
                _wheelPointOffset[i].x = 0;
            }

            _wheelStartAngle = new Vector3[WheelsMesh.Length];
            for (int i = 0; i < WheelsMesh.Length; i++) {
                _wheelStartAngle[i] = WheelsMesh[i].localEulerAngles;
                // Random start spin keeps wheels from turning in visible lockstep.
                _wheelStartAngle[i].x = UnityEngine.Random.Range(0f, 360f);
            }

            // Degrees of spin per unit of texture scroll; e.g. radius 0.5 gives about -62.8.
            _wheelAngleKoef = -WheelsCollider[0].radius * 40 * Mathf.PI;

            _initialized = true;

            // Lowest local height a wheel point may reach, 0.35 below the first point in the
            // parent's scale.
            _wheelMinY = WheelsPoint[0].localPosition.y - 0.35f / WheelsPoint[0].parent.localScale.y;
        }

        _trackOffset = Vector2.zero;
        _wheelAngle = Vector3.zero;
        if(AdditionalWheelsRotate.Length > 0)
            _additonWheelAngle = AdditionalWheelsRotate[0].localEulerAngles;

        _wheelPositionDelta = WheelsCollider[0].radius;

        TrackMove(0f);
    }

    void FixedUpdate() {
        if (!_initialized)
            return;

        for (int i = 0; i < WheelsPoint.Length; ++i) {
            Vector3 wheelPosition;
            Quaternion wheelRotation;
            WheelsCollider[i].GetWorldPose(out wheelPosition, out wheelRotation);
            // The collider pose is the wheel center; lowering by the radius puts the point at the
            // wheel's bottom.
            wheelPosition.y -= _wheelPositionDelta;
            WheelsPoint[i].position = wheelPosition;

            wheelPosition = WheelsPoint[i].localPosition;
            wheelPosition -= _wheelPointOffset[i];
            if (wheelPosition.y < _wheelMinY)
                wheelPosition.y = _wheelMinY;
            WheelsPoint[i].localPosition = wheelPosition;
        }
    }

    void OnDestroy() {
        Destroy(_gsncMaterial);
    }

    /// <summary>
    /// The same value scrolls the texture and advances all wheel angles, with the invert flags
    /// flipping spin direction.
    /// </summary>
    public void TrackMove(float value) {
        _trackOffset.y += value;

        _gsncMaterial.mainTextureOffset = _trackOffset;

        _wheelAngle.x += value * _wheelAngleKoef * (InversRotate ? -1 : 1);
        _additonWheelAngle.x += value * _wheelAngleKoef * ( InversRotate ? -1 : 1 ) * (InversAdditionWheelsRotate ? -1 : 1);
        for (int i = 0; i < WheelsMesh.Length; i++) {
            WheelsMesh[i].localEulerAngles = _wheelAngle + _wheelStartAngle[i];
        }
        for (int i = 0; i < AdditionalWheelsRotate.Length; i++) {
            AdditionalWheelsRotate[i].localEulerAngles = _additonWheelAngle;
        }
    }
}
