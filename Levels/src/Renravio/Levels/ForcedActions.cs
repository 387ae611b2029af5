/*
 * A level's ordered required actions, each with the exact value TryForcedAction matches.
 */
namespace Renravio.Levels {

  [System.Serializable]
  public class ForcedActions {

    public enum Action { UseErazer }

    [System.Serializable]
    public class Step {
      public Action action;
      public float value;
    }

    public Step[] steps = new Step[0];
  }
}
