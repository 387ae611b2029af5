/*
 * Marker interface for shapes; it declares no members.
 */
namespace Renravio.Levels {

  public interface IPrimitive {
  }
}
