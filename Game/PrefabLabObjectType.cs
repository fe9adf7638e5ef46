/// <summary>
/// Tags for prefab objects: root, skinned mesh, not specified, or old.
/// </summary>
public enum PrefabLabObjectType
{
    Root,
    SkinnedMesh,
    NotSpecified,
    Old,
}
