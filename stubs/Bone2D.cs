// Stands in for the Bone2D skinning runtime: an armature that puts textures on its sprite meshes and frames (no geometry, no rendering).
using System;
using UnityEngine;

namespace Bone2D
{
    // A skinned mesh part; holds the texture the armature put on it.
    public class SpriteMesh : MonoBehaviour
    {
        public Texture2D texture;
    }

    // A sprite frame part; holds the texture the armature put on it.
    public class SpriteFrame : MonoBehaviour
    {
        public Texture2D texture;
    }

    public class Armature : MonoBehaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;

        // The material and resize arguments only shape the mesh in Bone2D; the stand-in keeps the texture.
        public void ChangeSpriteMesh(SpriteMesh spriteMesh, Texture2D texture, Material material, bool resize = false)
        {
            spriteMesh.texture = texture;
        }

        public void ChangeSpriteFrame(SpriteFrame spriteFrame, Texture2D texture, Material material)
        {
            spriteFrame.texture = texture;
        }
    }
}
