/*
 * A MonoBehaviour component that declares no members.
 */
using UnityEngine;

namespace Renravio.Levels {

  public class ToolButton : MonoBehaviour {
  }
}
