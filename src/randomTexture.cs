/*
 * Picks one texture set per character, applies it to the six skinned meshes and syncs the choice
 * over Photon; TextureGroup holds one set.
 */
using UnityEngine;
using System;

public class randomTexture : MonoBehaviour
{

    public SkinnedMeshRenderer headMesh;
    public SkinnedMeshRenderer bodyMesh;
    public SkinnedMeshRenderer hand01Mesh;
    public SkinnedMeshRenderer hand02Mesh;
    public SkinnedMeshRenderer leg01Mesh;
    public SkinnedMeshRenderer leg02Mesh;

    public TextureGroup[] possibleTextures;

    public int activeTexture;

    public bool isRagdoll;

    // Use this for initialization
    void Start()
    {
        // In a room only the owner rolls, and AllBuffered makes late joiners apply the same index;
        // offline, the roll is applied directly. Random.Range with ints excludes the maximum, so
        // the index runs from 0 to Length-1. Ragdolls roll nothing here.
        if (!isRagdoll && transform.root.gameObject.GetPhotonView().isMine)
        {
            transform.root.gameObject.GetPhotonView().RPC("applyNewTexture", PhotonTargets.AllBuffered, UnityEngine.Random.Range(0, possibleTextures.Length));
        }
        else if (PhotonNetwork.room == null && !isRagdoll)
        {
            applyNewTexture(UnityEngine.Random.Range(0, possibleTextures.Length));
        }
    }

    [PunRPC]
    public void applyNewTexture(int tex)
    {
        // Records the index that was applied.
        activeTexture = tex;
        TextureGroup myTextures = possibleTextures[tex];
        headMesh.material.SetTexture("_MainTex", myTextures.head);
        bodyMesh.material.SetTexture("_MainTex", myTextures.body);
        hand01Mesh.material.SetTexture("_MainTex", myTextures.hands);
        hand02Mesh.material.SetTexture("_MainTex", myTextures.hands);
        leg01Mesh.material.SetTexture("_MainTex", myTextures.legs);
        leg02Mesh.material.SetTexture("_MainTex", myTextures.legs);
    }
}

[Serializable]
public class TextureGroup
{
    public Texture head;
    public Texture body;
    public Texture hands;
    public Texture legs;
}
