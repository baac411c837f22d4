using UnityEngine;

/// <summary>
/// Ragdoll counterpart to randomTexture; its applyNewTexture RPC target does nothing, so ragdolls
/// keep their material.
/// </summary>
public class ZombieRagdollTexturizer : MonoBehaviour
{
    public SkinnedMeshRenderer headMesh;
    public SkinnedMeshRenderer bodyMesh;
    public SkinnedMeshRenderer hand01Mesh;
    public SkinnedMeshRenderer hand02Mesh;
    public SkinnedMeshRenderer leg01Mesh;
    public SkinnedMeshRenderer leg02Mesh;

    public TextureGroup[] possibleTextures;

    [PunRPC]
    public void applyNewTexture(int tex)
    {
    }
}
