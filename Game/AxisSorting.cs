using UnityEngine;

/// <summary>
/// Fix sorting of children along a given axis for transparent rendering.
/// 
/// Requirements:
///  - child GameObjects' RenderQueue must all be the same.
///  - All child GameObjects must contain MeshFilters.
///  - Camera must have this component attached.
/// 
/// Limitations:
///  - Expensive operation that requires and uses a helper GameObject & Camera.
///  - Putting multiple Sorters on one GameObject doesn't work as it duplicates the helper GameObjects. 
///    Solution: Put SortAxes on children.
/// </summary>
public class AxisSorting : MonoBehaviour
{
    public SortAxis SortAxis;

    private GameObject helperGO;
    private Camera helperCamera;
    private float offset = 5000f;

    /// <summary>
    /// Each frame the helper does the drawing: the main camera keeps its transform and settings but
    /// renders no layers and clears nothing.
    /// </summary>
    void Update()
    {
        // Recreated if destroyed. The glow settings are copied only here, so later Bloom changes
        // on the main camera are not followed.
        if (helperGO == null)
        {
            helperGO = new GameObject(gameObject.name + " Helper");
            helperCamera = helperGO.AddComponent<Camera>();
            helperGO.transform.rotation = Quaternion.identity;
            helperGO.transform.localScale = new Vector3(1f, 1f, 1f);
            helperGO.hideFlags = HideFlags.HideInHierarchy;

            copyBloom(camera, helperGO.camera);
        }

        helperCamera.enabled = camera.enabled;

        if (camera.enabled)
        {
            // A negative z scale makes worldToLocalMatrix match a camera view matrix, which looks
            // down negative z; LateUpdate depends on this.
            transform.localScale = new Vector3(1f, 1f, -1f);
            copyCameraParameters(camera, helperGO.camera);
            // Transparent objects are ordered by distance to the camera position. Placing the
            // helper 5000 units along the axis orders them along the axis, while its view matrix
            // still draws from the main camera.
            helperGO.transform.position = transform.position + SortAxis.Axis.normalized * offset;

            // Moved only while non-zero, so later frames don't copy the emptied mask back onto the
            // helper.
            if (camera.cullingMask != 0)
            {
                helperCamera.cullingMask = camera.cullingMask;
                camera.cullingMask = 0;
            }

            if (camera.clearFlags != CameraClearFlags.Nothing)
            {
                helperCamera.clearFlags = camera.clearFlags; ;
                camera.clearFlags = CameraClearFlags.Nothing;
            }
        }
    }

    void LateUpdate()
    {
        if (camera.enabled)
            helperCamera.worldToCameraMatrix = transform.worldToLocalMatrix;
    }

    void OnDisable()
    {
        // Hands drawing back to the main camera; Update recreates the helper when enabled again.
        if (helperGO != null)
        {
            if (camera.cullingMask == 0)
                camera.cullingMask = helperCamera.cullingMask;
            if (camera.clearFlags == CameraClearFlags.Nothing)
                camera.clearFlags = helperCamera.clearFlags;
            Destroy(helperGO);
            helperGO = null;
        }
    }

    void Reset()
    {
        // Update reads SortAxis every frame, so an existing one is reused or a new one is created.
        SortAxis = (SortAxis)FindObjectOfType(typeof(SortAxis));

        if (SortAxis == null)
        {
            var go = new GameObject("Sort Axis");
            SortAxis = go.AddComponent<SortAxis>();
        }
    }

    private void copyCameraParameters(Camera original, Camera target)
    {
        target.backgroundColor = original.backgroundColor;
        target.orthographic = original.orthographic;
        target.orthographicSize = original.orthographicSize;
        target.fieldOfView = original.fieldOfView;
        target.nearClipPlane = original.nearClipPlane;
        target.farClipPlane = original.farClipPlane;
        target.depth = original.depth;
    }

    private void copyBloom(Camera original, Camera target)
    {
        var originalBloom = original.GetComponent<Bloom>();

        if (originalBloom != null)
        {
            var targetBloom = target.gameObject.AddComponent<Bloom>();
            targetBloom.screenBlendShader = originalBloom.screenBlendShader;
            targetBloom.blurAndFlaresShader = originalBloom.blurAndFlaresShader;
            targetBloom.brightPassFilterShader = originalBloom.brightPassFilterShader;
            targetBloom.lensFlareShader = originalBloom.lensFlareShader;
            targetBloom.quality = originalBloom.quality;
            targetBloom.tweakMode = originalBloom.tweakMode;
            targetBloom.screenBlendMode = originalBloom.screenBlendMode;
            targetBloom.hdr = originalBloom.hdr;
            targetBloom.bloomIntensity = originalBloom.bloomIntensity;
            targetBloom.bloomThreshhold = originalBloom.bloomThreshhold;
            targetBloom.bloomBlurIterations = originalBloom.bloomBlurIterations;
            targetBloom.sepBlurSpread = originalBloom.sepBlurSpread;
        }
    }
}
