/// <summary>
/// The parts a character model is loaded from.
/// </summary>
public enum CharacterPartEnum
{
	Prefab,
	Controller,
	BodyMesh,
	BodyTexture,
	FaceMesh,
	FaceTexture,
	HairMesh,
	HairTexture,
	WeaponMesh,
	WeaponTexture,
}
