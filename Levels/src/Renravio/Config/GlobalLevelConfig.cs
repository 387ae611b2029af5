/*
 * Describes the level grid as a world rectangle with its lower-left corner at Position, cut into
 * HorizontalSteps by VerticalSteps cells.
 */
using UnityEngine;

namespace Renravio.Config {

  [System.Serializable]
  public class GlobalLevelConfig {

    public enum WorldToGridMode { Nearest }

    [SerializeField] Vector2 position = new Vector2(-4f, -3f);
    [SerializeField] Vector2 size = new Vector2(8f, 6f);
    [SerializeField] int horizontalSteps = 16;
    [SerializeField] int verticalSteps = 12;

    public Vector2 Position {
      get { return position; }
    }

    public Vector2 Size {
      get { return size; }
    }

    public int HorizontalSteps {
      get { return horizontalSteps; }
    }

    public int VerticalSteps {
      get { return verticalSteps; }
    }

    // the world size of one grid step
    public Vector2 Scale {
      // With the defaults, 8 / 16 and 6 / 12 give a 0.5 step on both axes.
      get { return new Vector2(size.x / horizontalSteps, size.y / verticalSteps); }
    }
  }
}
