/*
 * Routes pencil events to the drawing according to the selected tool.
 */
using UnityEngine;

namespace Renravio.Levels {

  public class DrawingInputProcessor : AbstractDrawingInputProcessor {

    public override void SelectTool(DrawingTools tool) {
      this.tool = tool;
    }

    public override void OnPencilDown(Vector2 coordWorld) {
      // The eraser does its whole pass inside the down event, at the touch point alone: shown,
      // begun, dragged once and ended.
      if (tool == DrawingTools.Erazer) {
        drawing.ShowErazer(true);
        drawing.BeginErazer();
        drawing.DragErazer(coordWorld);
        drawing.EndErazer();
        return;
      }
      drawing.SetStartPoint(coordWorld, tool);
      // Tools that are not draggable end at once on the start point.
      if (!IsDraggableTool())
        drawing.SetEndPoint(coordWorld);
    }

    public override void OnPencilDraw(Vector2 coordWorld) {
      if (IsDraggableTool())
        drawing.DragEndPoint(coordWorld);
    }

    public override void OnPencilUp(Vector2 coordWorld) {
      if (IsDraggableTool())
        drawing.SetEndPoint(coordWorld);
    }

    public override void OnPencilCancel() {
      if (IsDraggableTool())
        drawing.CancelToolAction();
    }
  }
}
