using UnityEngine;

namespace Renravio.Levels {

  [RequireComponent(typeof(EdgeCollider2D))]
  public class Primitive : MonoBehaviour, IPrimitive {

    // 0: start or centre, 1: end or a point on the circle, in the drawing's local space
    protected Vector2[] points = new Vector2[2];

    public Vector2[] Points {
      get { return points; }
    }

    /// <summary>
    /// Index must be 0 or 1; each call rebuilds the edge collider from Outline.
    /// </summary>
    public void SetPoint(Vector2 localPoint, int index) {
      points[index] = localPoint;
      GetComponent<EdgeCollider2D>().points = Outline();
    }

    protected virtual Vector2[] Outline() {
      return new Vector2[] { points[0], points[0] };
    }
  }
}
