using UnityEngine;

namespace Renravio.Levels {

  // a segment, half line or line, as far as the prefab extends it past either end
  public class Line : Primitive {

    [SerializeField] float startExtension = 0f;
    [SerializeField] float endExtension = 0f;

    protected override Vector2[] Outline() {
      // Equal points give a zero direction, so both extensions vanish.
      Vector2 direction = (points[1] - points[0]).normalized;
      return new Vector2[] { points[0] - direction * startExtension, points[1] + direction * endExtension };
    }
  }
}
