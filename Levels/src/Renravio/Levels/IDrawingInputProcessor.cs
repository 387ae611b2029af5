/*
 * Receives a pencil's down, draw, up and cancel events in world coordinates, for the selected
 * tool.
 */
using UnityEngine;

namespace Renravio.Levels {

  public interface IDrawingInputProcessor {
    DrawingTools Tool { get; }
    void OnPencilCancel();
    void OnPencilDown(Vector2 coordWorld);
    void OnPencilDraw(Vector2 coordWorld);
    void OnPencilUp(Vector2 coordWorld);
    void SelectTool(DrawingTools tool);
  }
}
