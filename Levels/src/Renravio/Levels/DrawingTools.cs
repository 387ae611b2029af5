/*
 * Lists the board's tools, chosen through IDrawingInputProcessor.SelectTool.
 */
namespace Renravio.Levels {

  public enum DrawingTools { None, Point, Line, HalfLine, LineSegment, Circle, Erazer, Undo, Dig }
}
