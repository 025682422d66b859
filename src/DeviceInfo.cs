/*
 * Keeps device settings in PlayerPrefs: a pin, a notification token and a version-control id.
 * prepare registers the component with AppRoot and signals readiness. The pin is read from
 * PlayerPrefs once and then served from lastPin. The version id is first staged in a static field
 * by SetCurrentInfoVersionControlId and is only written when SaveCurrentInfoVersionControlId runs.
 */
using System;
using UnityEngine;
using MagicTV.abstracts;

public class DeviceInfo : MagicTV.abstracts.device.DeviceInfoAbstract {
  private const string PLAYER_PREFS_NOTIFICATION_TOKEN_VAR = "notification_token";
  private const string PLAYER_PREFS_CURRENT_REQUEST_VERSION_VAR = "current_request_version";

  public static DeviceInfo Instance;

  protected string lastPin;
  protected static int _lastInfoVersionControlIdToSave;

  void Start() {
    Instance = this;
  }

  public override void prepare() {
    Instance = this;
    MagicTV.globals.AppRoot.deviceInfo = this;
    RaiseComponentIsReady();
  }

  public override string GetUserAgent() {
    return "MagicTV/Android";
  }

  /// <summary>
  /// An empty or missing cached pin is reread from PlayerPrefs on each call, so an unset pin keeps
  /// going back to storage.
  /// </summary>
  public override String getPin() {
    if (lastPin == null || lastPin == String.Empty) {
      lastPin = PlayerPrefs.GetString("pin");
    }

    return lastPin;
  }

  public override void setPin(String value) {
    PlayerPrefs.SetString("pin", value);
    PlayerPrefs.Save();
    lastPin = value;
  }

  public override bool hasNotificationToken() {
    return PlayerPrefs.HasKey(PLAYER_PREFS_NOTIFICATION_TOKEN_VAR);
  }

  public override String getNotificationToken() {
    return PlayerPrefs.GetString(PLAYER_PREFS_NOTIFICATION_TOKEN_VAR);
  }

  public override void setNotificationToken(String token) {
    PlayerPrefs.SetString(PLAYER_PREFS_NOTIFICATION_TOKEN_VAR, token);
    PlayerPrefs.Save();
  }

  public override int GetCurrentInfoVersionControlId() {
    return PlayerPrefs.GetInt(PLAYER_PREFS_CURRENT_REQUEST_VERSION_VAR);
  }

  /// <summary>
  /// Only staged in memory; nothing is stored until SaveCurrentInfoVersionControlId is called.
  /// </summary>
  public override void SetCurrentInfoVersionControlId(int val) {
    _lastInfoVersionControlIdToSave = val;
  }

  public override void SaveCurrentInfoVersionControlId() {
    // Zero and negative ids are never written, so staging 0 leaves the stored id unchanged.
    if (_lastInfoVersionControlIdToSave > 0) {
      PlayerPrefs.SetInt(PLAYER_PREFS_CURRENT_REQUEST_VERSION_VAR, _lastInfoVersionControlIdToSave);
      PlayerPrefs.Save();
    }
  }
}
