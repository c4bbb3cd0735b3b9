// Stand-in for Sprite Shatter (SpriteShatter.Shatter): shatter() hides the sprite as broken, reset() shows it again.
using UnityEngine;

namespace SpriteShatter
{
    public class Shatter : MonoBehaviour
    {
        public bool broken;

        public void shatter()
        {
            broken = true;
            var sprite = GetComponent<SpriteRenderer>();
            if (sprite) sprite.enabled = false;
        }

        public void reset()
        {
            broken = false;
            var sprite = GetComponent<SpriteRenderer>();
            if (sprite) sprite.enabled = true;
        }
    }
}
