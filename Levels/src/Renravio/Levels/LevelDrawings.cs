/*
 * A level's predefined shapes, each given by its type and one or two scene objects marking its
 * points.
 */
using UnityEngine;

namespace Renravio.Levels {

  [System.Serializable]
  public class LevelDrawings {

    public enum Type { Point, Circle, Line, HalfLine, LineSegment }

    [System.Serializable]
    public class Entry {
      public Type type;
      public GameObject fromPoint;
      public GameObject toPoint;
    }

    public Entry[] entries;
  }
}
