/*
 * Scales the chosen components of a vector by the screen's width-to-height ratio divided by the
 * design ratio, or by its inverse when reverse is set; at 720x1280 the rate is 0.84375.
 */
using UnityEngine;

namespace Desire
{
    public static class SizeAdaptive
    {
        // 设计分辨率宽高比 640/960
        const float DesignRatio = 0.6666667f;

        public static Vector3 Vec3Change(Vector3 vec, bool x, bool y, bool z, bool reverse)
        {
            Vector2 resolution = Utils.GetResolution();
            float rate = resolution.x / resolution.y / DesignRatio;
            if (reverse)
            {
                rate = 1f / rate;
            }
            return new Vector3(x ? vec.x * rate : vec.x, y ? vec.y * rate : vec.y, z ? vec.z * rate : vec.z);
        }
    }
}
