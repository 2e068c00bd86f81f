using UnityEngine;

/// <summary>Represents the Daydream controller connection state.</summary>
public enum GvrConnectionState {
  /// <summary>The phone is disconnected from the controller.</summary>
  Disconnected = 0,

  /// <summary>
  /// Searching for a controller, not yet connecting.
  /// </summary>
  Scanning = 1,

  /// <summary>
  /// Controller found, connection in progress.
  /// </summary>
  Connecting = 2,

  /// <summary>The phone is connected to the controller.</summary>
  Connected = 3,

  /// <summary>The phone failed to connect to the controller.</summary>
  Error = 4,
}
