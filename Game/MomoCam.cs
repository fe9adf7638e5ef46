/*
 * Moves a follow camera each frame toward a wanted position over one or more tracked targets, or
 * temporarily over a single focus object. Update picks one of three paths, and each builds
 * _wantedCamPos from a distance-based offset at a fixed angle plus a velocity-based lead.
 * CheckBoundaries then clamps that position to the active bounds collider in X and Z, PlaceCamera
 * snaps or eases the camera toward it, and RollOutEffect holds it at EndOfLevel in Z. Targets are
 * registered with StartFollowing and StopFollowing and bounds with SwitchBounds. A temporary focus
 * uses ChangeFocus, which has to be run as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MomoCam : SingletonMonoBehaviour<MomoCam>
{
    #region Public: Memebers
    public Transform EndOfLevel;
    public float DistanceCameraMomo = 150;
    public Vector3 FocusOffset = Vector3.zero;
    public GameObject StartBounds;
    /// <summary>
    /// When true, the next placement snaps instead of easing; PlaceCamera clears the flag after one
    /// snap.
    /// </summary>
    public bool QuickSetCam { get { return _quickSetCame; } set { _quickSetCame = value; } }
    private Transform _localTransform;
    private List<GameObject> _targetGOs = new List<GameObject>();
    private List<Transform> _targetTransforms = new List<Transform>();
    public bool CameraSway = false;
    public Animation anim;
    #endregion

    #region private Members
    private List<Flipper> _flippers;
    private float _flipperForCamIndex = 0;
    private Vector3 _speedOffset;
    /// <summary>
    /// Velocities beyond ±100 on X or Z add no further lead.
    /// </summary>
    private float _speedForMaxOffset = 100;
    private Vector3 _defaultOffset = new Vector3(0f, 12f, -18f);
    /// <summary>
    /// 0.7853982 radians is 45 degrees, so CameraOffset places the camera equally far above and
    /// behind the focus point.
    /// </summary>
    private float _cameraAngle = 0.7853982f;
    private float _cameraDistance = 20f;
    private Vector3 _offset = Vector3.zero;
    private Vector3 _wantedCamPos;
    private GameObject _bounds;
    private float _boundsMinX;
    private float _boundsMaxX;
    private float _boundsMinZ;
    private float _boundsMaxZ;
    private bool _quickSetCame = true;
    private float _Zspeed;
    private float _Xspeed;
    /// <summary>
    /// Velocity state that Vector3.SmoothDamp carries from frame to frame in SingleTargetCamera.
    /// </summary>
    private Vector3 curSmoothDamp = Vector3.zero;
    #endregion
    #region Focus Variables
    /// <summary>
    /// False while ChangeFocus holds the camera on _temporaryFocus.
    /// </summary>
    private bool _normalFocus = true;
    private GameObject _temporaryFocus;
    #endregion
    // Use this for initialization
    void Start()
    {
        _localTransform = transform;
        // Every Flipper in the scene, ordered by ascending world Z through CompareZvalue.
        _flippers = new List<Flipper>((Flipper[])FindObjectsOfType(typeof(Flipper)));
        _flippers.Sort(CompareZvalue);
        // Without a StartBounds, an object named Bounds1 is looked up; if none exists, _bounds
        // stays null and no clamping happens.
        if (StartBounds == null)
            SwitchBounds(GameObject.Find("Bounds1"));
        else
            SwitchBounds(StartBounds);
        if (CameraSway)
        {
            anim.Play("CameraShake_Ironman");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Two or more targets are framed together and one target is followed directly. With none,
        // the camera only logs a warning and stays where it is.
        if (_normalFocus)
        {
            if (_targetGOs.Count > 1)
            {
                MultiTargetCamera();
            }
            else if (_targetGOs.Count > 0)
            {
                SingleTargetCamera(_targetGOs[0]);
            }
            else
            {
                Debug.LogWarning("The camera has 0 targets! " + _targetGOs.ToArray());
            }
        }
        else
        {
            FocusTargetCamera();
        }
    }


    private void MultiTargetCamera()
    {
        Vector3 middlePosition = MiddlePosition();
        float maximumDistance = MaximumDistanceTo(middlePosition);

        float fov = camera.fieldOfView;
        // The required distance grows with the farthest target's horizontal distance from the
        // middle. For example, a maximumDistance of 100 with a 60° field of view gives (70 + 50) /
        // tan 60° ≈ 69.3.
        float wantedDistance = (0.7f * maximumDistance + 50f) / Mathf.Tan(fov * Mathf.Deg2Rad);
        // The threshold is 1.3 × DistanceCameraMomo, which is 195 at the default of 150.
        if (wantedDistance > 1.3f * DistanceCameraMomo)
        {
            //if the 2 characters are far away from each other we just want to follow the one with the lowest Z value
            GameObject target = _targetGOs[0];
            float lowestZ = float.PositiveInfinity;
            foreach (GameObject go in _targetGOs)
            {
                if (go.transform.position.z < lowestZ)
                {
                    lowestZ = go.transform.position.z;
                    target = go;
                }
            }
            SingleTargetCamera(target);
        }
        else
        {
            // A lerp factor of 200 × deltaTime reaches 1 at frame rates up to 200 fps, so the
            // distance effectively jumps to wantedDistance. The clamp then keeps it between
            // DistanceCameraMomo and 1.6 times that value.
            _cameraDistance = Mathf.Lerp(_cameraDistance, wantedDistance, 200 * Time.deltaTime);
            _cameraDistance = Mathf.Clamp(_cameraDistance, DistanceCameraMomo, 1.6f * DistanceCameraMomo);

            _defaultOffset = CameraOffset();
            _wantedCamPos = new Vector3();

            Vector3 wantedOffset = new Vector3();
            // _wantedCamPos sums one offset per target and is divided by the count below, which
            // gives an average. In quick-set mode each target contributes its own offset.
            // Otherwise the current _offset is added for every target, and wantedOffset keeps the
            // candidate with the lowest Z, starting from zero.
            foreach (GameObject go in _targetGOs)
            {
                _speedOffset = SpeedOffset(go);
                if (_quickSetCame)
                {
                    _offset = _defaultOffset + _speedOffset;
                }
                else
                {
                    Vector3 newOffset = _defaultOffset + _speedOffset;
                    if (newOffset.z < wantedOffset.z)
                    {
                        wantedOffset = newOffset;
                    }   
                }
                _wantedCamPos += _offset;
                
            }
            // This frame's sum has already used the old _offset, so the eased value only takes
            // effect next frame.
            _offset = Vector3.Lerp(_offset, wantedOffset, 6 * Time.deltaTime);
            _wantedCamPos /= _targetGOs.Count;

            // Adding the middle of the targets after averaging turns the averaged offset into a
            // world position.
            _wantedCamPos += middlePosition + FocusOffset;
            CheckBoundaries();
            PlaceCamera();
            RollOutEffect();
        }
    }

    private void SingleTargetCamera(GameObject GO)
    {
        // A single target always uses the base distance, without the multi-target zoom.
        _cameraDistance = DistanceCameraMomo;

        _defaultOffset = CameraOffset();
        _wantedCamPos = new Vector3();
        Vector3 wantedOffset = new Vector3();
        _speedOffset = SpeedOffset(GO);
        if (_quickSetCame)
        {
            _offset = _defaultOffset + _speedOffset;
        }
        else
        {
            wantedOffset += _defaultOffset + _speedOffset;
        }
        // The position uses _offset from before the SmoothDamp below, so the smoothing appears
        // from the next frame on.
        _wantedCamPos += GO.transform.position + _offset;

        // The smoothTime is 6.6 × deltaTime, about 0.11 s at 60 fps.
        _offset = Vector3.SmoothDamp(_offset, wantedOffset, ref curSmoothDamp, 6.6f * Time.deltaTime);
        _wantedCamPos += FocusOffset;
        CheckBoundaries();
        PlaceCamera();
        RollOutEffect();
    }

    /// <summary>
    /// Follows _temporaryFocus at the current _cameraDistance and does not add FocusOffset.
    /// </summary>
    private void FocusTargetCamera()
    {
        _defaultOffset = CameraOffset();
        _speedOffset = SpeedOffset(_temporaryFocus);
        if (_quickSetCame)
        {
            _offset = _defaultOffset + _speedOffset;
        }
        else
        {
            _offset = Vector3.Lerp(_offset, _defaultOffset + _speedOffset, 6.5f * Time.deltaTime);
        }
        _wantedCamPos = _temporaryFocus.transform.position + _offset;

        CheckBoundaries();
        PlaceCamera();
        RollOutEffect();
    }

    /// <summary>
    /// In the case of multiple targets, the camera focuses the middle of the targets
    /// </summary>
    /// <returns></returns>
    public Vector3 GetTarget()
    {

        if (_targetGOs.Count == 1)
        {
            return _targetGOs[0].transform.transform.position;
        }
        else
        {
            return MiddlePosition();
        }
    }

    /// <summary>
    /// Returns the centre of the axis-aligned box around all targets, not their average. For
    /// example, targets at x = 0, 2 and 10 give x = 5.
    /// </summary>
    Vector3 MiddlePosition()
    {
        float minx = float.PositiveInfinity;
        float minz = float.PositiveInfinity;
        float miny = float.PositiveInfinity;
        float maxX = float.NegativeInfinity;
        float maxZ = float.NegativeInfinity;
        float maxY = float.NegativeInfinity;
        for (int i = 0; i < _targetGOs.Count; i++)
        {
            minx = Mathf.Min(minx, _targetGOs[i].transform.position.x);
            miny = Mathf.Min(miny, _targetGOs[i].transform.position.y);
            minz = Mathf.Min(minz, _targetGOs[i].transform.position.z);
    
    
            maxX = Mathf.Max(maxX, _targetGOs[i].transform.position.x);
            maxY = Mathf.Max(maxY, _targetGOs[i].transform.position.y);
            maxZ = Mathf.Max(maxZ, _targetGOs[i].transform.position.z);
        }

        return new Vector3((maxX + minx) / 2, (maxY + miny) / 2, (maxZ + minz) / 2);

    }

    /// <summary>
    /// At 45° and a distance of 150, the offset is about (0, 106, -106).
    /// </summary>
    Vector3 CameraOffset()
    {
        return new Vector3(0, Mathf.Cos(_cameraAngle), -Mathf.Sin(_cameraAngle)) * _cameraDistance;
    }

    /// <summary>
    /// Leads the camera in the direction of travel, using rigidbody velocity with each axis clamped
    /// to ±_speedForMaxOffset. Unless Z velocity is below -1, 15 is added to it, so a still target
    /// gets a forward lead of 15 × 0.48 = 7.2, while backward motion is weighted 1.28. For example,
    /// velocity (50, 0, -10) gives (21, 0, -12.8). An object without a rigidbody gets no lead.
    /// </summary>
    Vector3 SpeedOffset(GameObject GO)
    {
        if (GO.rigidbody)
        {
            _Zspeed = GO.rigidbody.velocity.z < 0 ? Mathf.Max(-_speedForMaxOffset, GO.rigidbody.velocity.z) : Mathf.Min(_speedForMaxOffset, GO.rigidbody.velocity.z);
            _Xspeed = GO.rigidbody.velocity.x < 0 ? Mathf.Max(-_speedForMaxOffset, GO.rigidbody.velocity.x) : Mathf.Min(_speedForMaxOffset, GO.rigidbody.velocity.x);
            if (_Zspeed > -1)
            {
                _Zspeed += 15;
            }
            return new Vector3(_Xspeed * 0.42f, 0, _Zspeed > 0 ? _Zspeed * 0.48f : _Zspeed * 1.28f);
        }
        else
            return new Vector3();
    }

    Vector2 IgnoreYAxis(Vector3 vector)
    {
        return new Vector2(vector.x, vector.z);
    }

    /// <summary>
    /// Distances are measured in the XZ plane, so height differences do not widen the framing.
    /// </summary>
    float MaximumDistanceTo(Vector3 target)
    {
        float maximumDistance = 0;
        for (int i = 0; i < _targetGOs.Count; i++)
        {
            Vector2 V2GO = IgnoreYAxis(_targetGOs[i].transform.position);
            Vector2 V2Middle = IgnoreYAxis(target);
            maximumDistance = Mathf.Max(maximumDistance, Vector2.Distance(V2Middle, V2GO));
        }
        return maximumDistance;
    }

    /// <summary>
    /// Only X and Z are clamped, so camera height is never limited by the bounds.
    /// </summary>
    void CheckBoundaries()
    {
        if (_bounds != null)
        {
            _wantedCamPos.x = Mathf.Clamp(_wantedCamPos.x, _boundsMinX, _boundsMaxX);
            _wantedCamPos.z = Mathf.Clamp(_wantedCamPos.z, _boundsMinZ, _boundsMaxZ);
        }
    }

    void PlaceCamera()
    {
        // With the quick-set flag on, the camera snaps once and the flag is cleared; later frames
        // ease at 2.5 × deltaTime. Setting QuickSetCam to true again forces another snap.
        if (_quickSetCame)
        {
            _localTransform.position = _wantedCamPos;
            _quickSetCame = false;
        }
        else
            _localTransform.position = Vector3.Lerp(_localTransform.position, _wantedCamPos, 2.5f * Time.deltaTime);
    }

    void RollOutEffect()
    {
        if (EndOfLevel)
        {
            if (_localTransform.position.z > EndOfLevel.position.z)
                _localTransform.position = new Vector3(_localTransform.position.x, _localTransform.position.y, EndOfLevel.position.z);
        }
    }

    /// <summary>
    /// Duplicates are ignored, and the transform list is kept in step with the target list.
    /// </summary>
    public void StartFollowing(GameObject target)
    {
        if (!_targetGOs.Contains(target))
        {
            _targetGOs.Add(target);
            _targetTransforms.Add(target.transform);
        }

    }

    public void StopFollowing(GameObject target)
    {
        // The last remaining target cannot be removed, so the camera keeps something to follow
        // once it has a target. Removing a target that is not in the list changes nothing.
        if (_targetGOs.Count == 1 && _targetGOs.Contains(target))
        {
        }
        else
        {
            _targetGOs.Remove(target);
            _targetTransforms.Remove(target.transform);
        }
    }

    public void SwitchBounds(GameObject bounds)
    {
        _bounds = bounds;
        if (_bounds != null)
        {
            // The collider's world-space bounds are cached, so moving the bounds object later has
            // no effect until SwitchBounds is called again. A CameraBounds component on it also
            // replaces the base camera distance.
            _boundsMinX = _bounds.collider.bounds.min.x;
            _boundsMaxX = _bounds.collider.bounds.max.x;
            _boundsMinZ = _bounds.collider.bounds.min.z;
            _boundsMaxZ = _bounds.collider.bounds.max.z;
            if (_bounds.GetComponent<CameraBounds>())
            {
                SetDistance(_bounds.GetComponent<CameraBounds>().cameraDistance);
            }
        }
    }
    /// <summary>
    /// Shakes camera give animation named "CameraShake" 
    /// </summary>
    public void CameraShake()
    {
        anim.Play("CameraShake");
    }

    public void PlayHulkIntro()
    {
        anim.Play("Hulk Intro");
    }

    static int CompareZvalue(Flipper f1, Flipper f2)
    {
        return f1.transform.position.z.CompareTo(f2.transform.position.z);
    }
    public void SetDistance(float distance)
    {
        DistanceCameraMomo = distance;
    }
    public IEnumerator ChangeFocus(GameObject newTarget, float seconds)
    {
        // A null target leaves the focus unchanged. Overlapping calls each restore normal focus
        // when their own wait ends.
        if (newTarget != null)
        {
            _normalFocus = false;
            _temporaryFocus = newTarget;
            yield return new WaitForSeconds(seconds);
            _normalFocus = true;
        }
    }
}
