/*
 * A service class that declares no members.
 */
namespace Renravio.Services {

  public class UIService {
  }
}
