// Stand-in for Kylie's dressable armature prefab ("kylie002"), as the shopping and make-up pages find its parts.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class Kylie
    {
        // kylie002 with its animator, KylieDressup and the body parts whose own renderer shows the default clothes
        public static KylieDressup Dressable(Transform parent, float x, float y, params AnimationClip[] clips)
        {
            GameObject kylie = Obj("kylie002", parent, x, y);
            Animator(kylie, clips);
            KylieDressup dress = kylie.AddComponent<KylieDressup>();
            Transform body = Sprite("body", Obj("root", kylie.transform).transform).transform;

            dress.clothTop = Cloth("clothTop", Sprite("upper", body, 0, 0.5f).transform);
            dress.clothBody = Cloth("clothBody", dress.clothTop.transform.parent);
            dress.clothBottom = Cloth("clothBottom", Sprite("lower", body, 0, -0.5f).transform);
            dress.clothBlow = Cloth("clothBlow", dress.clothBottom.transform.parent);
            dress.clothArmL = Cloth("clothArmL", Sprite("armL", body, -0.5f, 0.4f).transform);
            dress.clothArmR = Cloth("clothArmR", Sprite("armR", body, 0.5f, 0.4f).transform);
            dress.clothLegL = Cloth("clothLegL", Sprite("legL", body, -0.2f, -1).transform);
            dress.clothLegR = Cloth("clothLegR", Sprite("legR", body, 0.2f, -1).transform);
            dress.clothForeLegL = Cloth("clothForeLegL", Sprite("foreLegL", body, -0.2f, -1.5f).transform);
            dress.clothForeLegR = Cloth("clothForeLegR", Sprite("foreLegR", body, 0.2f, -1.5f).transform);
            dress.shoeL = Cloth("shoeL", Sprite("footL", body, -0.2f, -2).transform);
            dress.shoeR = Cloth("shoeR", Sprite("footR", body, 0.2f, -2).transform);
            dress.handwear = Cloth("handwear", dress.clothArmR.transform.parent);
            dress.necklace = Cloth("necklace", body);

            Transform face = Obj("face", body, 0, 1.5f).transform;
            Obj("face", Sprite("face", face).transform);
            dress.headwear = Cloth("headwear", face);
            Transform mouth = Obj("mouth", face, 0, -0.3f).transform;
            foreach (string lip in new[] { "mouth1_d", "mouth1_u" })
            {
                Transform shapes = Obj(lip, mouth).transform;
                for (int i = 1; i <= 3; i++)
                {
                    Sprite(lip + "_" + i, shapes);
                }
            }
            foreach (string part in new[] { "hair_below", "hair", "lash" })
            {
                Sprite(part, Obj(part, face).transform);
            }
            dress.pimples = Obj("pimples", face).transform;
            for (int i = 1; i <= 4; i++)
            {
                Sprite("pimple" + i, dress.pimples, -0.3f + i * 0.12f, 0.1f);
            }
            return dress;
        }

        static SpriteRenderer Cloth(string name, Transform parent)
        {
            SpriteRenderer sr = Sprite(name, parent);
            sr.sprite = null;
            return sr;
        }
    }
}
