/*
 * Keeps the level state shared through ServiceLocator: grid config, registered drawing and a
 * forced-action script with its cursor; its events tell listeners of a level exit and of a
 * finished tool action.
 */
using System;
using Renravio.Config;
using Renravio.Levels;
using UnityEngine;

namespace Renravio.Services {

  public class LevelService {

    public event Action onLevelExit;
    public event Action onToolActionFinished;

    private GlobalLevelConfig config = new GlobalLevelConfig();
    private IDrawing drawing;
    private ForcedActions forcedActions;
    private int forcedStep;

    public GlobalLevelConfig Config {
      get { return config; }
    }

    public void RegisterDrawing(IDrawing drawing) {
      this.drawing = drawing;
    }

    /// <summary>
    /// RegisterDrawing must have run first.
    /// </summary>
    public void StartLevel(LevelDrawings drawings, ForcedActions forcedActions) {
      this.forcedActions = forcedActions;
      forcedStep = 0;
      drawing.InstantiateLevelDrawings(drawings);
    }

    public void ExitLevel() {
      if (onLevelExit != null) onLevelExit();
    }

    public bool TryForcedAction(ForcedActions.Action action, float value) {
      // No script, or one run to its end, allows anything; otherwise only the current step's exact
      // action and value pass, advancing the cursor.
      if (forcedActions == null || forcedStep >= forcedActions.steps.Length)
        return true;
      ForcedActions.Step step = forcedActions.steps[forcedStep];
      if (step.action != action || step.value != value)
        return false;
      forcedStep++;
      return true;
    }

    public void NotifyToolActionFinished() {
      if (onToolActionFinished != null) onToolActionFinished();
    }

    public Vector2 SnapToGrid(Vector2 coordWorld, GlobalLevelConfig.WorldToGridMode mode) {
      // Rounds each axis to whole steps from Position: x = -1.1 gives (-1.1 + 4) / 0.5 = 5.8,
      // rounded to 6, so -4 + 6 * 0.5 = -1.
      Vector2 scale = config.Scale;
      return new Vector2(
        config.Position.x + Mathf.Round((coordWorld.x - config.Position.x) / scale.x) * scale.x,
        config.Position.y + Mathf.Round((coordWorld.y - config.Position.y) / scale.y) * scale.y
      );
    }
  }
}
