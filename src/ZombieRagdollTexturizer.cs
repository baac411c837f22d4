/*
 * Copies a chosen texture set onto the six skinned meshes of a ragdoll when applyNewTexture runs,
 * either locally or as a Photon RPC.
 */
using UnityEngine;

/// <summary>
/// Ragdoll counterpart to randomTexture: applyNewTexture gives the ragdoll the texture set its
/// zombie wore.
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
        // The index must be valid for possibleTextures and must name the same group as in the
        // zombie's array. Both hand meshes share one texture, as do both legs.
        TextureGroup myTextures = possibleTextures[tex];
        headMesh.material.SetTexture("_MainTex", myTextures.head);
        bodyMesh.material.SetTexture("_MainTex", myTextures.body);
        hand01Mesh.material.SetTexture("_MainTex", myTextures.hands);
        hand02Mesh.material.SetTexture("_MainTex", myTextures.hands);
        leg01Mesh.material.SetTexture("_MainTex", myTextures.legs);
        leg02Mesh.material.SetTexture("_MainTex", myTextures.legs);
    }
}
