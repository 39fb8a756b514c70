/// <summary>
/// Reference frames for vegetation spawning: transform, tube curve or surface mesh.
/// </summary>
public enum VegetationSpawnFrameMode
{
	Transform,
	TubeCurve,
	SurfaceMesh
}
