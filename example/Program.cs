// Plays Unity's part: builds the scenes Unity would load and feeds them input.
using System;
using System.Reflection;
using EasyMobile;
using KunstStoff.ServiceLoader;
using Renravio.Levels;
using Renravio.Services;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Builds the game's objects by hand and drives a scripted level and a shop session, printing each
/// step; the tests reuse its builders.
/// </summary>
public static class Program {

  public static Drawing BuildBoard(Action<string> onEvent) {
    GameObject board = new GameObject("Board");
    // Inactive until every private field is set and listener added, so Drawing's Awake and
    // OnEnable, sent on activation, find them all.
    board.SetActive(false);
    Drawing drawing = board.AddComponent<Drawing>();
    Set(drawing, "inputReceiver", board.AddComponent<BoxCollider2D>());
    Set(drawing, "erazerCursor", Child(board, "ErazerCursor").transform);
    Set(drawing, "pointPrefab", Prefab<Primitive>(board, "Point", 0f, 0f));
    Set(drawing, "circlePrefab", Prefab<Circle>(board, "Circle", 0f, 0f));
    Set(drawing, "lineSegmentPrefab", Prefab<Line>(board, "LineSegment", 0f, 0f));
    Set(drawing, "halfLinePrefab", Prefab<Line>(board, "HalfLine", 0f, 100f));
    Set(drawing, "linePrefab", Prefab<Line>(board, "Line", 100f, 100f));
    // Each listener reports the name of the UnityEvent field it was added to.
    foreach (string name in new[] { "onShapeDrawn", "onShapeErased" })
      ((UnityEvent)typeof(Drawing).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(drawing)).AddListener(() => onEvent(name));
    board.AddComponent<DrawingInputProcessor>();
    board.SetActive(true);
    return drawing;
  }

  public static ShopIAP BuildShop(Action<string> onEvent) {
    GameObject shopObject = new GameObject("Shop");
    // Inactive while listeners are added, as in BuildBoard; purchase events append the product id,
    // e.g. IAP_PurchaseFailed hints.
    shopObject.SetActive(false);
    ShopIAP shop = shopObject.AddComponent<ShopIAP>();
    shop.logProducts = true;
    shop.IAP_InitializeCompleted.AddListener(() => onEvent("IAP_InitializeCompleted"));
    shop.IAP_InitializeFailed.AddListener(() => onEvent("IAP_InitializeFailed"));
    shop.IAP_PurchaseCompleted.AddListener(product => onEvent("IAP_PurchaseCompleted " + product.Id));
    shop.IAP_PurchaseFailed.AddListener(product => onEvent("IAP_PurchaseFailed " + product.Id));
    shop.IAP_RestoreCompleted.AddListener(() => onEvent("IAP_RestoreCompleted"));
    shop.IAP_RestoreFailed.AddListener(() => onEvent("IAP_RestoreFailed"));
    shopObject.SetActive(true);
    return shop;
  }

  static GameObject Child(GameObject parent, string name) {
    GameObject child = new GameObject(name);
    child.transform.parent = parent.transform;
    return child;
  }

  // a prefab is kept inactive in the scene, so that only its instances are found by the eraser
  static T Prefab<T>(GameObject board, string name, float startExtension, float endExtension) where T : Primitive {
    GameObject prefab = Child(board, name);
    prefab.SetActive(false);
    // Added before the shape because RequireComponent adds nothing here, and Primitive.SetPoint
    // fetches this EdgeCollider2D.
    prefab.AddComponent<EdgeCollider2D>();
    T primitive = prefab.AddComponent<T>();
    // Only Line has extension fields: 0 and 0 make a segment, 0 and 100 a half line running on
    // past its end point, 100 and 100 a line; other shapes ignore the numbers.
    if (primitive is Line) {
      Set(primitive, "startExtension", startExtension);
      Set(primitive, "endExtension", endExtension);
    }
    return primitive;
  }

  static void Set(object target, string name, object value) {
    // Looks up instance non-public fields on the runtime type, which misses private fields of base
    // classes; an unknown name makes GetField return null and the call throw
    // NullReferenceException.
    target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
  }

  public static GameObject Marker(Transform parent, float x, float y) {
    GameObject marker = Child(parent.gameObject, "Marker");
    // The setter subtracts the parent's position, so under the board at (-4, -3) world (-3, 2)
    // becomes local (1, 5).
    marker.transform.position = new Vector3(x, y, 0f);
    return marker;
  }

  // a pencil stroke as Unity's input gives it; a tap is a stroke that stays in place
  public static void Stroke(IDrawingInputProcessor pencil, DrawingTools tool, float x0, float y0, float x1, float y1, bool cancel) {
    pencil.SelectTool(tool);
    pencil.OnPencilDown(new Vector2(x0, y0));
    pencil.OnPencilDraw(new Vector2(x1, y1));
    if (cancel) pencil.OnPencilCancel(); else pencil.OnPencilUp(new Vector2(x1, y1));
  }

  /// <summary>
  /// The board Show and Step work on, set at the start of Main.
  /// </summary>
  static Drawing drawing;

  static void Show() {
    // Shape points are local to the board, so adding its position prints world coordinates.
    Vector2 origin = drawing.transform.position;
    foreach (Primitive shape in drawing.Primitives)
      Console.WriteLine("  " + shape.gameObject.name + " " + (origin + shape.Points[0]) + " " + (origin + shape.Points[1]));
  }

  static void Step(DrawingTools tool, float x0, float y0, float x1, float y1, bool cancel) {
    Console.WriteLine(tool + (cancel ? " cancelled at " : " at ") + new Vector2(x0, y0) + " - " + new Vector2(x1, y1) + ":");
    Stroke(drawing.GetComponent<IDrawingInputProcessor>(), tool, x0, y0, x1, y1, cancel);
    Show();
  }

  public static void Main() {
    drawing = BuildBoard(name => Console.WriteLine("  " + name));
    // The same LevelService instance every caller of the locator gets; StartLevel needs a drawing
    // registered through RegisterDrawing, so the board is built first.
    LevelService levelService = ServiceLocator.Instance.GetService<LevelService>();
    LevelDrawings level = new LevelDrawings();
    level.entries = new[] {
      new LevelDrawings.Entry { type = LevelDrawings.Type.Point, fromPoint = Marker(drawing.transform, -3f, 2f) },
      new LevelDrawings.Entry { type = LevelDrawings.Type.LineSegment, fromPoint = Marker(drawing.transform, -3f, -2f), toPoint = Marker(drawing.transform, -1f, -2f) }
    };
    Console.WriteLine("Level started (world points, grid step 0.5):");
    // With no forced actions, TryForcedAction lets every action through.
    levelService.StartLevel(level, null);
    Show();
    Step(DrawingTools.Line, -3.9f, 0.1f, 1.1f, 0.2f, false);
    Step(DrawingTools.HalfLine, 0.1f, -2.1f, 1.2f, -0.9f, false);
    Step(DrawingTools.LineSegment, 2.1f, 2.2f, 3.4f, 1.4f, false);
    Step(DrawingTools.Circle, -2.1f, 1.1f, -1.3f, 1.2f, false);
    Step(DrawingTools.Point, 2.8f, -2.3f, 2.8f, -2.3f, false);
    Step(DrawingTools.LineSegment, 1f, 1f, 2f, 2f, true);
    Step(DrawingTools.Undo, 0f, 0f, 0f, 0f, false);
    // The touch lies 0.03 above the level's segment on y = -2.
    Step(DrawingTools.Erazer, -2.02f, -1.97f, -2.02f, -1.97f, false);
    Console.WriteLine("Level exited:");
    levelService.ExitLevel();
    Show();

    Console.WriteLine("Shop:");
    EM_Settings.InAppPurchasing.Products = new[] {
      new IAPProduct { Id = "hints", Name = "Hints", Price = "0.99 EUR", Description = "Ten hints" },
      new IAPProduct { Id = "levels", Name = "Levels", Price = "2.99 EUR", Description = "Ten levels" }
    };
    ShopIAP shop = BuildShop(name => Console.WriteLine("  " + name));
    // Before Initialize, restoring reports IAP_RestoreFailed; the second call at the end, after
    // Initialize, reports IAP_RestoreCompleted.
    shop.RestorePurchase();
    shop.Initialize();
    Console.WriteLine("Found: " + shop.GetFromID("hints").Name);
    // coins is outside the catalogue, so the lookup gives null, as ShopTests expects.
    shop.GetFromID("coins");
    // paid is never set in this run, so this ends in IAP_PurchaseFailed levels.
    shop.PurchaseWithId("levels");
    shop.RestorePurchase();
  }
}
