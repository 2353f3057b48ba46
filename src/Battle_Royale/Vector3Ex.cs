/*
 * Drops height, mapping a Vector3's x and z into a Vector2.
 */
using UnityEngine;

namespace Battle_Royale {
  public static class Vector3Ex {
    public static Vector2 GetXZ(this Vector3 source) {
      return new Vector2(source.x,source.z);
    }
  }
}
