/*
 * What a board offers to input and to LevelService: a two-point tool stroke, an eraser pass, and
 * placing a level's predefined shapes.
 */
using UnityEngine;

namespace Renravio.Levels {

  public interface IDrawing {
    void SetStartPoint(Vector2 coordWorld, DrawingTools tool);
    void DragEndPoint(Vector2 coordWorld);
    void SetEndPoint(Vector2 coordWorld);
    void CancelToolAction();
    void ShowErazer(bool state);
    void BeginErazer();
    void DragErazer(Vector2 coordWorld);
    void EndErazer();
    void InstantiateLevelDrawings(LevelDrawings drawings);
  }
}
