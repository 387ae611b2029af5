/*
 * Declares the base for components that turn pencil input (down, draw, up, cancel) and tool
 * selection into actions on a required IDrawing on the same GameObject. Awake caches that drawing
 * and the UI and level services for subclasses, and IsDraggableTool tells a subclass whether the
 * current tool needs the later pencil calls.
 */
using UnityEngine;
using KunstStoff.ServiceLoader;
using Renravio.Services;

namespace Renravio.Levels {
	[RequireComponent(typeof(IDrawing))]
  public abstract class AbstractDrawingInputProcessor : MonoBehaviour, IDrawingInputProcessor {

    protected IDrawing drawing;
    protected UIService uiService;
    protected LevelService levelService;
		protected DrawingTools tool;

		public DrawingTools Tool {
			get {
				return tool;
			}
		}

		/// <summary>
		/// Subclasses that override Awake must call this base version, or drawing, uiService and
		/// levelService stay null.
		/// </summary>
		protected virtual void Awake() {
			drawing = GetComponent<IDrawing>();
			uiService = ServiceLocator.Instance.GetService<UIService>();
			levelService = ServiceLocator.Instance.GetService<LevelService>();
		}

		public abstract void OnPencilCancel();

		public abstract void OnPencilDown(Vector2 coordWorld);

		public abstract void OnPencilDraw(Vector2 coordWorld);

		public abstract void OnPencilUp(Vector2 coordWorld);

		/**
		 * Returns true, if the current tool requires
		 * an OnPencilCancel, OnPencilDraw and OnPencilUp
		 * handler call for full action handling.
		 * False if only OnPencilDown needs to be executed.
		 */
		protected bool IsDraggableTool() {
			// The five listed tools act on pencil down alone; every other value, including any
			// enum member added later, falls to default and counts as draggable.
			switch (tool) {
				case DrawingTools.None: return false;
				case DrawingTools.Erazer: return false;
				case DrawingTools.Point: return false;
				case DrawingTools.Undo: return false;
				case DrawingTools.Dig: return false;
				default: return true;
			}
		}

		public abstract void SelectTool(DrawingTools tool);
  }
}
