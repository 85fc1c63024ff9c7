/*
 * Trigger that, when fired, passes itself to the static LaunchProject delegate, carrying a
 * scenario name, company name, offline flag and optional scenario ID for that handler to read.
 */
namespace Scope
{
    public class ProjectLinkTrigger : ITrigger, IProjectLinkData
    {
        public delegate void ScenarioLoadTriggerOnSelected(ProjectLinkTrigger link);
        public static ScenarioLoadTriggerOnSelected LaunchProject;

        public string ScenarioName { get; set; }
        public string CompanyName { get; set; }
        public bool Offline { get; set; }
        
        bool useScenarioId;
        int scenarioId;

        /// <summary>
        /// Setting null stores useScenarioId false and scenarioId 0, so reading gives null again;
        /// setting 5 reads back as 5.
        /// </summary>
        public int? ScenarioId
        {
            get
            {
                return useScenarioId ? scenarioId : new int?();
            }
            set
            {
                useScenarioId = value != null;
                scenarioId = useScenarioId ? value.Value : 0;
            }
        }

        public bool SynchronizeSelectionEvent { get { return false; } }

        public void Action()
        {
			LaunchProject(this);
		}
    }
}
