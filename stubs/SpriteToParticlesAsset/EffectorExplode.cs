// Stand-in for SpriteToParticlesAsset.EffectorExplode (Sprite To Particles asset): pushes particles away from a point; here an explosion moves nothing.
using UnityEngine;

namespace SpriteToParticlesAsset
{
    public class EffectorExplode : MonoBehaviour
    {
        public void ExplodeAt(Vector3 worldPos, float radius, float angle, float startRot, float power)
        {
        }
    }
}
