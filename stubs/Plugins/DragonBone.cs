// Stand-in for DragonBone's sprite frame and sprite mesh renderers' sorting settings.
using UnityEngine;

namespace DragonBone
{
    public class SpriteFrame : MonoBehaviour
    {
        public string sortingLayerName = "Default";
        public int soringOrder;
    }

    public class SpriteMesh : MonoBehaviour
    {
        public string sortingLayerName = "Default";
        public int soringOrder;
    }
}
