/*
 * Controller backend contract: pause and resume hooks, and ReadState fills a caller-supplied state
 * object instead of returning one.
 */
using UnityEngine;

namespace Gvr.Internal {
internal interface IControllerProvider {
  void OnPause();
  void OnResume();
  void ReadState(ControllerState outState);
}
}  // namespace Gvr.Internal
