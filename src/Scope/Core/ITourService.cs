/*
 * Tracks which tours the user has viewed and supplies the model for each tour stage, notifying
 * property changes.
 */
using System.ComponentModel;

namespace Scope.Core
{
  public interface ITourService : INotifyPropertyChanged, IService
  {
    bool HasViewedShellTour { get; set; }

    bool HasViewedARTour { get; set; }

    bool HasViewedLowBandwidthTour { get; set; }

    ITourStageModel GetTourStageModel( TourStage tourStage );
  }
}
