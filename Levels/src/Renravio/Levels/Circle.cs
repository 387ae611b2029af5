/*
 * Traces a circle as segments + 1 collider points around points[0], with the radius taken as the
 * distance to points[1]; the extra point repeats the first and closes the ring.
 */
using UnityEngine;

namespace Renravio.Levels {

  public class Circle : Primitive {

    [SerializeField] int segments = 32;

    protected override Vector2[] Outline() {
      float radius = Vector2.Distance(points[0], points[1]);
      Vector2[] ring = new Vector2[segments + 1];
      for (int i = 0; i <= segments; i++) {
        float angle = i * 2f * Mathf.PI / segments;
        ring[i] = points[0] + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
      }
      return ring;
    }
  }
}
