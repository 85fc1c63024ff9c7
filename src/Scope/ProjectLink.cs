/*
 * A selectable that holds the scenario name, company, offline flag and optional scenario ID of a
 * project to launch. Selecting it passes this object to the static LaunchProject delegate, which
 * does the launching. Selection events are never synchronized.
 */
using UnityEngine;

namespace Scope
{
    public class ProjectLink : Selectable, IProjectLinkData
    {
        public enum NestedSessionMode
        {
            UseThisProjectsSessionType,
            UseTargetProjectsSessionType
        }

        /// <summary>
        /// Handlers receive the link that was selected and read its project data from it.
        /// </summary>
        public delegate void ScenarioLoadTriggerOnSelected(ProjectLink link);

        [SerializeField]
        private string scenarioName;

        [SerializeField]
        private string companyName;

        [SerializeField]
        private bool offline;

        [SerializeField]
        private bool useScenarioId;

        [SerializeField]
        private int scenarioId;

        /// <summary>
        /// One delegate is shared by every link, and it must be assigned before any link is
        /// selected because both selection methods invoke it directly.
        /// </summary>
        public static ScenarioLoadTriggerOnSelected LaunchProject;

        public string ScenarioName
        {
            get
            {
                return scenarioName;
            }
            set
            {
                scenarioName = value;
            }
        }

        public string CompanyName
        {
            get
            {
                return companyName;
            }
            set
            {
                companyName = value;
            }
        }

        public bool Offline
        {
            get
            {
                return offline;
            }
            set
            {
                offline = value;
            }
        }

        public int? ScenarioId
        {
            get
            {
                // The serialized flag and number together stand for a nullable ID, since Unity
                // does not serialize int?; while the flag is off, the stored number is ignored.
                if (!useScenarioId)
                {
                    return null;
                }

                return scenarioId;
            }
            set
            {
                // Example: setting null stores false and 0, while setting 42 stores true and 42,
                // after which the getter returns 42.
                useScenarioId = value.HasValue;
                scenarioId = useScenarioId ? value.Value : 0;
            }
        }

        public override bool SynchronizeSelectionEvent
        {
            get
            {
                return false;
            }
        }

        public override void OnSelected()
        {
            base.OnSelected();
            LaunchProject(this);
        }

        public override void OnSelectedNoCallback()
        {
            LaunchProject(this);
        }
    }
}
