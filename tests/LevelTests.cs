/*
 * Drives a real board through Program's builders and strokes and checks where snapped shapes land
 * and which events fire. LevelService is one shared locator instance, so tests run one at a time,
 * each starts an empty level on a fresh board, and Dispose unhooks the listener and destroys the
 * board.
 */
using System;
using System.Collections.Generic;
using KunstStoff.ServiceLoader;
using Renravio.Levels;
using Renravio.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the grid starts at world (-4, -3), one step is 0.5; shapes' points are local to the board
public class LevelTests : IDisposable {
  readonly List<string> events = new List<string>();
  readonly LevelService levels = ServiceLocator.Instance.GetService<LevelService>();
  readonly Drawing drawing;
  readonly IDrawingInputProcessor pencil;

  public LevelTests() {
    drawing = Program.BuildBoard(events.Add);
    pencil = drawing.GetComponent<IDrawingInputProcessor>();
    levels.StartLevel(new LevelDrawings(), null);
    // Subscribed after that first StartLevel, so events holds only what the test itself causes.
    levels.onToolActionFinished += Notified;
  }

  public void Dispose() {
    levels.onToolActionFinished -= Notified;
    UnityEngine.Object.Destroy(drawing.gameObject);
  }

  void Notified() { events.Add("notified"); }

  void Stroke(DrawingTools tool, float x0, float y0, float x1, float y1) {
    Program.Stroke(pencil, tool, x0, y0, x1, y1, false);
  }

  Vector2[] Shape(int index) { return ((Primitive)drawing.Primitives[index]).Points; }

  [Fact]
  public void DraggedShapeLandsOnNearestGridPoints() {
    // For (-1.1, 0.8), 2.9 / 0.5 = 5.8 rounds to 6 steps and 3.8 / 0.5 = 7.6 to 8, world (-1, 1),
    // local (3, 4); (1.3, -0.3) gives 10.6 and 5.4, rounded to 11 and 5, local (5.5, 2.5).
    Stroke(DrawingTools.LineSegment, -1.1f, 0.8f, 1.3f, -0.3f);
    Assert.Equal(new[] { new Vector2(3f, 4f), new Vector2(5.5f, 2.5f) }, Shape(0));
    Assert.Equal(new[] { "onShapeDrawn", "notified" }, events);
  }

  [Fact]
  public void TapDrawsPoint() {
    // (2.8, -2.3) gives 13.6 and 1.4 steps, rounded to 14 and 1, so local (7, 0.5), stored twice.
    Stroke(DrawingTools.Point, 2.8f, -2.3f, 2.8f, -2.3f);
    Assert.Equal(new[] { new Vector2(7f, 0.5f), new Vector2(7f, 0.5f) }, Shape(0));
  }

  [Fact]
  public void CancelledStrokeLeavesNothing() {
    Program.Stroke(pencil, DrawingTools.Circle, 0f, 0f, 1f, 0f, true);
    Assert.Empty(drawing.Primitives);
    Assert.DoesNotContain(Physics2D.OverlapCircleAll(Vector2.zero, 2f), c => c.GetComponent<Primitive>() != null);
    Assert.Equal(new[] { "notified" }, events);
  }

  [Fact]
  public void UndoRemovesLastShape() {
    Stroke(DrawingTools.Line, 0f, 0f, 1f, 0f);
    Stroke(DrawingTools.Point, 2f, 2f, 2f, 2f);
    Stroke(DrawingTools.Undo, 0f, 0f, 0f, 0f);
    Assert.IsType<Line>(Assert.Single(drawing.Primitives));
  }

  [Fact]
  public void EraserRemovesTouchedShapeUnlessForcedActionRefuses() {
    Stroke(DrawingTools.LineSegment, -3f, -2f, -1f, -2f);
    Stroke(DrawingTools.HalfLine, -3f, -1.5f, -1f, -1.5f);
    ForcedActions forced = new ForcedActions();
    forced.steps = new[] { new ForcedActions.Step { action = ForcedActions.Action.UseErazer, value = 1f } };
    // The test expects the eraser to be refused by this script's one step, so both shapes stay.
    levels.StartLevel(new LevelDrawings(), forced);
    Stroke(DrawingTools.Erazer, -2f, -1.95f, -2f, -1.95f);
    Assert.Equal(2, drawing.Primitives.Count);

    levels.StartLevel(new LevelDrawings(), null);
    // The touch is 0.05 from the segment on y = -2 and 0.45 from the half line on y = -1.5; only
    // the segment goes.
    Stroke(DrawingTools.Erazer, -2f, -1.95f, -2f, -1.95f);
    Assert.IsType<Line>(Assert.Single(drawing.Primitives));
    Assert.Contains("onShapeErased", events);
    // (1, -1.5) is past the half line's drawn end at (-1, -1.5), inside the 100 extension
    // BuildBoard gives HalfLine.
    Stroke(DrawingTools.Erazer, 1f, -1.5f, 1f, -1.5f);
    Assert.Empty(drawing.Primitives);
  }

  [Fact]
  public void LevelDrawingsArePlacedAlsoFromOnePoint() {
    LevelDrawings level = new LevelDrawings();
    level.entries = new[] {
      new LevelDrawings.Entry { type = LevelDrawings.Type.Circle, fromPoint = Program.Marker(drawing.transform, 0f, 0f), toPoint = Program.Marker(drawing.transform, 1f, 0f) },
      new LevelDrawings.Entry { type = LevelDrawings.Type.Point, toPoint = Program.Marker(drawing.transform, 2.9f, 1.1f) }
    };
    levels.StartLevel(level, null);
    Assert.IsType<Circle>(drawing.Primitives[0]);
    Assert.Equal(new[] { new Vector2(4f, 3f), new Vector2(5f, 3f) }, Shape(0));
    Assert.Equal(new[] { new Vector2(7f, 4f), new Vector2(7f, 4f) }, Shape(1));
    Assert.Equal(new[] { "notified" }, events);
  }

  [Fact]
  public void LevelExitClearsBoard() {
    Stroke(DrawingTools.Line, 0f, 0f, 1f, 0f);
    levels.ExitLevel();
    Assert.Empty(drawing.Primitives);
  }

  [Fact]
  public void AwakeSizesInputReceiverToGrid() {
    BoxCollider2D receiver = drawing.GetComponent<BoxCollider2D>();
    Assert.Equal(new Vector2(-4f, -3f), (Vector2)drawing.transform.position);
    // Offset (4, 3) is half the 8 by 6 grid, centring the box on it; the size is 0.45 larger on
    // each axis.
    Assert.Equal(new Vector2(4f, 3f), receiver.offset);
    Assert.Equal(8.45f, receiver.size.x, 4);
    Assert.Equal(6.45f, receiver.size.y, 4);
  }
}
