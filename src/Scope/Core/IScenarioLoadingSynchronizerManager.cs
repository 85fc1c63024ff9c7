/*
 * Adds explicit setup and teardown of loading synchronization to the synchronizer contract.
 */
namespace Scope.Core
{
  public interface IScenarioLoadingSynchronizerManager : IScenarioLoadingSynchronizer
  {
    #region Public Methods

    void SetupSynchronization();
    void TearDownSynchronization();

    #endregion
  }
}
