namespace Scope.Core
{
  public enum TourStage
  {
    Welcome,
    WelcomeAR,
    PhoneTools,
    /// <summary>
    /// Settings and TrackingAndNetwork each cover several topics, as the inline notes list.
    /// </summary>
    Settings, // Settings and Notifications and Debug Tools
    TrackingAndNetwork, // Network Quality, QR Codes, and Room
    StateTools,
    ScreenTools,
    LowBandwidthTech,
    LowBandwidhExpert,
    StartTracking
  }
}
