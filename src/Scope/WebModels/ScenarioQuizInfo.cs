/*
 * Tracks a scenario's quiz: its kind, built from scenario JSON by FromJson, and its state, grade
 * and progress, filled in later by ResolveFromEventData from event data. Kind comes first, because
 * the state that ResolveFromEventData picks depends on Type. SetActive and SetInactive mark a quiz
 * as awaiting resolution. Each real change of State raises OnStateChanged.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;

namespace Scope.WebModels {
    public class ScenarioQuizInfo: IScenarioQuizInfo {

        private const string QUIZ_SETTINGS_KEY = "quizSettings";
        private const string QUIZ_TYPE_KEY = "type";
        private const string GRADED_QUIZ_TYPE = "graded-assessment";
        private const string UNGRADED_QUIZ_TYPE = "knowledge-check";
        private const string PRACTICE_SESSIONS_KEY = "practiceSessions";

        /// <summary>
        /// Active and Unresolved are set locally, not from event data, so a quiz in either state
        /// still awaits resolution.
        /// </summary>
        private static readonly QuizState[] UNRESOLVED_STATES = new[]{ QuizState.Active, QuizState.Unresolved };

        private QuizState state;

        #region IScenarioQuizInfo methods
        public event EventHandler<QuizStateChangedEventArgs> OnStateChanged;
        public QuizState State {
            get {
                return state;
            }
            set {
                // Assigning the same state again raises no event; a real change passes the old and
                // new states to listeners.
                if (state != value) {
                    var old = state;
                    state = value;
                    OnStateChanged?.Invoke(this, new QuizStateChangedEventArgs(old, state));
                }
            }
        }
        public QuizType Type { get; set; }
        /// <summary>
        /// Resolved needs a state other than Active or Unresolved, and a Type set away from its
        /// default value.
        /// </summary>
        public bool IsResolved => !UNRESOLVED_STATES.Contains(State) && (Type != default(QuizType));
        public float Grade { get; set; }
        public bool AllowPractice { get; set; }
        public bool IsDemo { get; set; }
        public string ResumableSessionGuid { get; set; }
        #endregion

        public class QuizEventInfo {
            [JsonProperty("complete")]
            public bool Complete { get; set; }
            [JsonProperty("passed")]
            public bool Passed { get; set; }
            [JsonProperty("grade")]
            public float? Grade { get; set; }
            [JsonProperty("attempt")]
            public int Attempt { get; set; }
            [JsonProperty("num_ungraded_questions")]
            public int NumUngradedQuestions { get; set; }
            [JsonProperty("num_ungraded_answered")]
            public int NumUngradedAnswered { get; set; }
            [JsonProperty("num_graded_questions")]
            public int NumGradedQuestions { get; set; }
            [JsonProperty("num_graded_answered")]
            public int NumGradedAnswered { get; set; }
        }

        /// <summary>
        /// Scenario JSON without a quizSettings key, or null JSON, yields the shared NO_QUIZ
        /// instance, not a new object.
        /// </summary>
        public static ScenarioQuizInfo FromJson(JObject json, bool isDemo) {
            if (json == null || !json.ContainsKey(QUIZ_SETTINGS_KEY)) {
                return NO_QUIZ;
            }

            try {
                var quiz = new ScenarioQuizInfo();

                JObject settings = json[QUIZ_SETTINGS_KEY] as JObject;
                // The type is lowercased and trimmed before matching, so " Graded-Assessment "
                // becomes Graded; any other text gives NoQuiz.
                var type = settings.Value<string>(QUIZ_TYPE_KEY).ToLower().Trim();
                var practice = settings.Value<bool>(PRACTICE_SESSIONS_KEY);
                if (type == GRADED_QUIZ_TYPE) {
                    quiz.Type = QuizType.Graded;
                    // Only graded quizzes keep the practiceSessions flag; for other kinds
                    // AllowPractice stays false.
                    quiz.AllowPractice = practice;
                } else if (type == UNGRADED_QUIZ_TYPE) {
                    quiz.Type = QuizType.Ungraded;
                } else {
                    quiz.Type = QuizType.NoQuiz;
                }

                quiz.IsDemo = isDemo;
                return quiz;
            } catch (Exception e) {
                UnityEngine.Debug.LogError("Failed to parse quiz info: " + e.Message);
                return NO_QUIZ;
            }
        }

        public static readonly ScenarioQuizInfo NO_QUIZ = new ScenarioQuizInfo{ State = QuizState.NotStarted, Type = QuizType.NoQuiz };

        private const string EVENT_QUIZ_DATA = "quiz";

        /// <summary>
        /// With no event data, Progress resets to 0 and State depends only on isStarted. Otherwise
        /// Grade and Progress come from the event's "quiz" object and State follows Type and
        /// isFinished.
        /// </summary>
        public void ResolveFromEventData(JObject eventData, bool isStarted, bool isFinished) {
            try {
                if (eventData == null) {
                    Progress = 0;
                    State = isStarted ? QuizState.InProgress : QuizState.NotStarted;
                    return;
                }

                var data = eventData[EVENT_QUIZ_DATA].ToObject<QuizEventInfo>();
                // A missing or null grade counts as 0.
                this.Grade = data.Grade ?? 0;

                int total = data.NumGradedQuestions + data.NumUngradedQuestions;
                if (total > 0)
                {
                    // Progress is the fraction of all questions answered: 3 graded plus 2 ungraded
                    // questions with 4 answered gives 4 / 5 = 0.8. With no questions, the previous
                    // Progress is kept.
                    Progress = (float)(data.NumGradedAnswered + data.NumUngradedAnswered) / total;
                }

                switch (Type) {
                // A NoQuiz entry keeps its current State.
                case QuizType.NoQuiz:
                    break;
                case QuizType.Ungraded:
                    State = isFinished ? QuizState.Complete : QuizState.InProgress;
                    break;
                case QuizType.Graded:
                    if (!isFinished) {
                        State = QuizState.InProgress;
                    } else if(data.Passed) {
                        State = QuizState.Passed;
                    } else {
                        State = QuizState.Failed;
                    }
                    break;
                }
            } catch(Exception e) {
                UnityEngine.Debug.LogError("Failed to resolve from event data: " + e.Message);
            }
        }

        public float Progress { get; set; } = 0;

        /// <summary>
        /// Clears the resumable session and sets Active, which IsResolved treats as unresolved.
        /// </summary>
        public void SetActive() {
            ResumableSessionGuid = null;
            State = QuizState.Active;
        }

        /// <summary>
        /// Clears the resumable session and sets Unresolved, so the quiz waits for a fresh
        /// ResolveFromEventData.
        /// </summary>
        public void SetInactive() {
            ResumableSessionGuid = null;
            State = QuizState.Unresolved;
        }
    }
}
