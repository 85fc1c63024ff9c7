/*
 * Factory whose Build returns a new, empty StepStack on each call, all sharing the same step-name
 * lookup for logging.
 */
namespace Scope
{
    public class StepStackBuilder : IStepStackBuilder
    {
        private readonly StepIdToName stepIdToName;

        public StepStackBuilder(StepIdToName stepIdToName)
        {
            this.stepIdToName = stepIdToName;
        }

        public IStepStack Build()
        {
            return new StepStack(stepIdToName);
        }
    }
}
