/*
 * Keeps the shapes placed on a level and builds new ones from a tool and grid-snapped points. A
 * shape starts in SetStartPoint, which instantiates a prefab as nextPrimitive with both points at
 * the start. DragEndPoint then moves point 1, and SetEndPoint commits it to primitives;
 * CancelToolAction destroys it instead. The eraser runs through BeginErazer, DragErazer and
 * EndErazer, which destroys overlapping shapes that the level service allows. Awake registers with
 * LevelService and places and sizes the input area from its config.
 */
using System.Collections.Generic;
using KunstStoff.ServiceLoader;
using Renravio.Config;
using Renravio.Services;
using UnityEngine;
using UnityEngine.Events;

namespace Renravio.Levels {

  public class Drawing : MonoBehaviour, IDrawing {

    [SerializeField] protected float erazerRadius = 0.2f;
    [SerializeField] Line linePrefab;
    [SerializeField] Line halfLinePrefab;
    [SerializeField] Circle circlePrefab;
    [SerializeField] Line lineSegmentPrefab;
    [SerializeField] Primitive pointPrefab;
    [SerializeField] Transform erazerCursor;
    [SerializeField] List<ToolButton> toolButtons = new List<ToolButton>();
    [SerializeField] BoxCollider2D inputReceiver;
    [SerializeField] UnityEvent onShapeDrawn;
    [SerializeField] UnityEvent onShapeErased;

    /// <summary>
    /// Committed shapes in draw order; Undo and LastPrimitive both work on the end of this list.
    /// </summary>
    private List<IPrimitive> primitives = new List<IPrimitive>();
    /// <summary>
    /// The shape being dragged, not yet in primitives; it is set back to null once it is committed
    /// or cancelled.
    /// </summary>
    private Primitive nextPrimitive;
    private DrawingTools tool;
    private LevelService levelService;

    public List<IPrimitive> Primitives {
      get {
        return primitives;
      }
    }

    public IPrimitive NextPrimitive {
      get {
        return nextPrimitive;
      }
    }

    public IPrimitive LastPrimitive {
      get {
        if (primitives.Count == 0) return null;
        return primitives[primitives.Count - 1];
      }
    }

    public DrawingTools Tool {
      get {
        return tool;
      }
    }

    public List<ToolButton> ToolButtons {
      get {
        return toolButtons;
      }
    }

    protected void Awake() {
      levelService = ServiceLocator.Instance.GetService<LevelService>();
      levelService.RegisterDrawing(this);
      // OnLevelExit removes this handler itself, so it runs once per Awake.
      levelService.onLevelExit += OnLevelExit;
		GlobalLevelConfig config = levelService.Config;
		transform.position = new Vector3(
			config.Position.x,
			config.Position.y,
			transform.position.z
		);

      // in fact its one less, then the number of steps
      Vector2 calibratedStepsAmount = new Vector2((config.HorizontalSteps + 0.9f) / config.HorizontalSteps, (config.VerticalSteps + 0.9f) / config.VerticalSteps);

      // An offset of half the size centres the collider over the area running from the local
      // origin to Size; the calibrated size then widens it equally on both sides.
      inputReceiver.offset = levelService.Config.Size * .5f;
      // Example: with Size (10, 6) and 10 horizontal steps, the factor is 10.9 / 10 = 1.09, so the
      // collider is 10.9 wide and spans about -0.45 to 10.45.
      inputReceiver.size = Vector2.Scale(levelService.Config.Size, calibratedStepsAmount);

      // Converts the serialized radius into world units once, because DragErazer passes it
      // straight to a world-space physics query.
      erazerRadius = erazerRadius * levelService.Config.Scale.x;
    }

    private void OnLevelExit() {
      levelService.onLevelExit -= OnLevelExit;
		Clear();
      tool = DrawingTools.None;
      nextPrimitive = null;
    }

    /// <summary>
    /// Destroys the newest shape's GameObject and drops it from the list. The level service is
    /// notified even when nothing was there to undo.
    /// </summary>
    public void Undo() {
      if (primitives.Count > 0) {
        Destroy((primitives[primitives.Count - 1] as MonoBehaviour).gameObject);
        primitives.RemoveAt(primitives.Count - 1);
        tool = DrawingTools.None;
      }
      levelService.NotifyToolActionFinished();
    }

    /// <summary>
    /// The point is snapped to the grid before it is used. Tools with no prefab create nothing here
    /// and leave nextPrimitive as it was.
    /// </summary>
    public void SetStartPoint(Vector2 coordWorld, DrawingTools tool) {
      Vector2 localPoint = GetLocalPoint(coordWorld);
      this.tool = tool;

	  InstantiatePrimitivePrefab(tool, localPoint);
    }

    public void DragEndPoint(Vector2 coordWorld) {
      if (nextPrimitive == null)
        return;
      // Index 1 is the end point, and index 0 the start point set when the shape was created.
      nextPrimitive.SetPoint(GetLocalPoint(coordWorld), 1);
    }

    public void SetEndPoint(Vector2 coordWorld) {

      // Only a shape started in SetStartPoint is committed here, and onShapeDrawn fires for it
      // alone.
      if (nextPrimitive != null) {
        nextPrimitive.SetPoint(GetLocalPoint(coordWorld), 1);
        primitives.Add(nextPrimitive);
        nextPrimitive = null;
        onShapeDrawn.Invoke();
      }
      // The Undo tool takes effect on release. Undo notifies the level service itself, and the
      // call below notifies it again.
      if (tool == DrawingTools.Undo) {
        Undo();
      }

      erazerCursor.gameObject.SetActive(false);
      levelService.NotifyToolActionFinished();
      this.tool = DrawingTools.None;
    }

    public void CancelToolAction() {
      if (nextPrimitive != null) {
        Destroy(nextPrimitive.gameObject);
      }

      nextPrimitive = null;
      levelService.NotifyToolActionFinished();
      erazerCursor.gameObject.SetActive(false);
      tool = DrawingTools.None;
    }

    public void Clear() {
      // The cast to Primitive assumes every committed shape is one; nextPrimitive is not touched
      // here.
      primitives.ForEach(p => Destroy((p as Primitive).gameObject));
      primitives.Clear();
    }

    public void InstantiateLevelDrawings(LevelDrawings drawings) {
      if (drawings == null || drawings.entries == null)
        return;

      // Each entry is built like a finished drag: created at its from point, given its to point as
      // point 1, then committed without firing onShapeDrawn.
      for (int i = 0; i < drawings.entries.Length; i++) {
        LevelDrawings.Entry entry = drawings.entries[i];
        DrawingTools convertedTool = DrawingTools.None;
        switch (entry.type) {
          case LevelDrawings.Type.Point:
            convertedTool = DrawingTools.Point;
            break;
          case LevelDrawings.Type.Circle:
            convertedTool = DrawingTools.Circle;
            break;
          case LevelDrawings.Type.Line:
            convertedTool = DrawingTools.Line;
            break;
          case LevelDrawings.Type.HalfLine:
            convertedTool = DrawingTools.HalfLine;
            break;
          case LevelDrawings.Type.LineSegment:
            convertedTool = DrawingTools.LineSegment;
            break;
        }

        GameObject fromPoint = entry.fromPoint;
        GameObject toPoint = entry.toPoint;
        // If only one endpoint is set, both ends use it, which gives a zero-length shape such as a
        // point. An entry with neither endpoint is skipped.
        if (fromPoint == null) {
          fromPoint = toPoint;
        }
        if (toPoint == null) {
          toPoint = fromPoint;
        }

        if (toPoint == null) {
          continue;
        }

        Vector2 localFromPoint = GetLocalPoint(fromPoint.transform.position);
      	Vector2 localToPoint = GetLocalPoint(toPoint.transform.position);

        InstantiatePrimitivePrefab(convertedTool, localFromPoint);
        nextPrimitive.SetPoint(localToPoint, 1);

        primitives.Add(nextPrimitive);
        nextPrimitive = null;
      }

      // Notifies once for the whole batch whenever the array is non-empty, even if every entry was
      // skipped.
      if (drawings.entries.Length > 0) {
        erazerCursor.gameObject.SetActive(false);
        levelService.NotifyToolActionFinished();
      }
    }

    public void ShowErazer(bool state) {
      erazerCursor.gameObject.SetActive(state);
    }

    public void BeginErazer() {
      tool = DrawingTools.Erazer;
    }

    public void DragErazer(Vector2 coordWorld) {
	  	erazerCursor.position = new Vector3(coordWorld.x, coordWorld.y, erazerCursor.position.z);
	  	// Hits are gathered first and destroyed in a second loop. Colliders without a Primitive
	  	// component are ignored.
	  	Collider2D[] collidedObjects = Physics2D.OverlapCircleAll(coordWorld, erazerRadius);
	  	List<Primitive> destroyablePrimitives = new List<Primitive>();
  	  for (int i = 0; i < collidedObjects.Length; i++) {
  		  var primitive = collidedObjects[i].GetComponent<Primitive>();
  		  if (primitive == null)
  			  continue;
  		destroyablePrimitives.Add(primitive);
  	  }

		foreach (Primitive primitive in destroyablePrimitives) {
			// The level service can refuse an erase; a refused shape stays, and the loop still
			// tries the rest. onShapeErased fires once for each shape destroyed.
			if (!levelService.TryForcedAction(ForcedActions.Action.UseErazer, 0f)) {
				continue;
			}
			primitives.Remove(primitive);
        	Destroy(primitive.gameObject);
        	onShapeErased.Invoke();
		}
    }

    public void EndErazer() {
      ShowErazer(false);
      levelService.NotifyToolActionFinished();
      this.tool = DrawingTools.None;
    }

    public virtual Vector2 GetLocalPoint(Vector2 coordWorld) {
      // Snaps to the nearest grid point in world space first, then converts to this drawing's
      // local space, where primitives store their points.
      return transform.InverseTransformPoint(levelService.SnapToGrid(coordWorld, GlobalLevelConfig.WorldToGridMode.Nearest));
    }

    protected virtual IPrimitive InstantiatePrimitivePrefab(DrawingTools tool, Vector2 point) {
      Primitive prefab = null;
      switch (tool) {
        case DrawingTools.LineSegment:
          prefab = lineSegmentPrefab;
          break;
        case DrawingTools.Line:
          prefab = linePrefab;
          break;
        case DrawingTools.HalfLine:
          prefab = halfLinePrefab;
          break;
        case DrawingTools.Circle:
          prefab = circlePrefab;
          break;
        case DrawingTools.Point:
          prefab = pointPrefab;
          break;
      }
      if (prefab != null) {
        // The new shape is parented to this drawing at local zero, and both its points start at
        // the start point, so it has zero length until dragged.
        nextPrimitive = Instantiate<Primitive>(prefab, this.transform);
        nextPrimitive.transform.localPosition = Vector3.zero;
        nextPrimitive.SetPoint(point, 0);
        nextPrimitive.SetPoint(point, 1);
        return nextPrimitive;
      }
      return null;
    }
  }
}
