/*
 * Describes the data sent when one quiz item is completed: the answer value, witnesses and user
 * name, plus two nested objects. One nested object covers the item just answered and the other
 * holds quiz-wide status and counts. The long constructor takes every figure flat, groups them
 * into QuizItemDetails and QuizDetails, and then chains to the short constructor. All key names
 * come from one schema class, so item fields land under item and quiz fields under quiz.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.Core
{
    /// <summary>
    /// The first three keys repeat the checklist event's names, so both events share top-level
    /// value, witnesses and user_name. Item keys sit inside item and quiz keys inside quiz, so the
    /// two attempt keys do not collide.
    /// </summary>
    public class QuizItemCompleteEventDataSchema
    {
        public const string EventName = "quiz_item_complete";
        public const string ValueKey = "value";
        public const string WitnessesKey = "witnesses";
        public const string UserNameKey = "user_name";

        public const string ItemObjectKey = "item";
        public const string ItemCorrectKey = "correct";
        public const string ItemPracticeKey = "practice";
        public const string ItemWeightKey = "weight";
        public const string ItemAttemptKey = "attempt";

        public const string QuizObjectKey = "quiz";
        public const string QuizCompleteKey = "complete";
        public const string QuizPassedString = "passed"; //What string token the backend uses for determining a Quiz has passed.
        public const string QuizGradeKey = "grade";
        public const string QuizNumGradedQuestionsKey = "num_graded_questions";
        public const string QuizNumGradedAnsweredKey = "num_graded_answered";
        public const string QuizNumGradedCorrectKey = "num_graded_correct";
        public const string QuizNumUngradedQuestionsKey = "num_ungraded_questions";
        public const string QuizNumUngradedAnsweredKey = "num_ungraded_answered";
        public const string QuizNumUngradedCorrectKey = "num_ungraded_correct";
        public const string QuizAttemptKey = "attempt";
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class QuizItemCompleteEventData : ScenarioSessionEventData
    {
        public override string EventName
        {
            get { return QuizItemCompleteEventDataSchema.EventName; }
        }

        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.WitnessesKey)]
        public UserPermaLink[] Witnesses { get; set; }

        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.ValueKey)]
        public JToken Value { get; set; }

        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.UserNameKey)]
        public string UserName { get; set; }

        //item
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.ItemObjectKey)]
        public QuizItemDetails ItemDetails { get; set; }

        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizObjectKey)]
        public QuizDetails QuizDetails { get; set; }

        /// <summary>
        /// Maps its seventeen arguments in order: the first three go straight through, the next
        /// four (correct, practice, weight, attempt) go into QuizItemDetails and the last ten into
        /// QuizDetails. For example, itemAttempt 2 and quizAttempt 1 become item.attempt 2 and
        /// quiz.attempt 1. Order matters because many neighbouring arguments share a type, so a
        /// swap still compiles.
        /// </summary>
        public QuizItemCompleteEventData(JToken value, UserPermaLink[] witnesses, string userName, bool itemCorrect, bool itemPractice, int itemWeight, int itemAttempt, bool quizComplete, bool quizPassed, float quizGrade, int quizNumGradedQuestions, int quizNumGradedAnswered, int quizNumGradedCorrect, int quizNumUngradedQuestions, int quizNumUngradedAnswered, int quizNumUngradedCorrect, int quizAttempt)
            : this(value, witnesses, userName, new QuizItemDetails(itemCorrect, itemPractice, itemWeight, itemAttempt), new QuizDetails(quizComplete, quizPassed, quizGrade, quizNumGradedQuestions, quizNumGradedAnswered, quizNumGradedCorrect, quizNumUngradedQuestions, quizNumUngradedAnswered, quizNumUngradedCorrect, quizAttempt))
        {
        }

        /// <summary>
        /// Stores all five references as given, so the detail objects and the witness array are
        /// shared with the caller, not copied.
        /// </summary>
        public QuizItemCompleteEventData(JToken value, UserPermaLink[] witnesses, string userName, QuizItemDetails itemDetails, QuizDetails quizDetails)
        {
            this.Value = value;
            this.Witnesses = witnesses;
            this.UserName = userName;
            this.ItemDetails = itemDetails;
            this.QuizDetails = quizDetails;
        }

        /// <summary>
        /// Private and empty: outside code cannot call it, and an instance built through it keeps
        /// every property at its default, with null detail objects.
        /// </summary>
        private QuizItemCompleteEventData()
        {
        }
    }

    /// <summary>
    /// Opt-in serialization writes only the four marked properties, nested under the item key.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class QuizItemDetails
    {
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.ItemCorrectKey)]
        public bool Correct { get; set; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.ItemPracticeKey)]
        public bool Practice { get; set; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.ItemWeightKey)]
        public int Weight { get; set; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.ItemAttemptKey)]
        public int Attempt { get; set; }

        public QuizItemDetails(bool correct, bool practice, int weight, int attempt)
        {
            Correct = correct;
            Practice = practice;
            Weight = weight;
            Attempt = attempt;
        }
    }

    /// <summary>
    /// Nested under the quiz key; graded and ungraded questions are counted separately.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class QuizDetails
    {
        //quiz
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizCompleteKey)]
        public bool Complete { get; set; }
        /// <summary>
        /// Serialized under the passed key from QuizPassedString, the only quiz key constant whose
        /// name does not end in Key.
        /// </summary>
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizPassedString)]
        public bool Passed { get; set; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizGradeKey)]
        public float Grade { get; set; }
        /// <summary>
        /// The six count properties have no setter, so they are fixed at construction. Nothing here
        /// checks that answered or correct counts stay within the question count; for example,
        /// questions 5, answered 3 and correct 2 are stored just as given.
        /// </summary>
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizNumGradedQuestionsKey)]
        public int NumGradedQuestions { get; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizNumGradedAnsweredKey)]
        public int NumGradedAnswered { get; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizNumGradedCorrectKey)]
        public int NumGradedCorrect { get; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizNumUngradedQuestionsKey)]
        public int NumUngradedQuestions { get; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizNumUngradedAnsweredKey)]
        public int NumUngradedAnswered { get; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizNumUngradedCorrectKey)]
        public int NumUngradedCorrect { get; }
        [JsonProperty(PropertyName = QuizItemCompleteEventDataSchema.QuizAttemptKey)]
        public int Attempt { get; set; }

        /// <summary>
        /// Assigns each argument to the property of the same name; grade is a float taken as given,
        /// with no range applied.
        /// </summary>
        public QuizDetails(bool complete, bool passed, float grade, int numGradedQuestions,
            int numGradedAnswered, int numGradedCorrect, int numUngradedQuestions,
            int numUngradedAnswered, int numUngradedCorrect, int attempt)
        {
            Complete = complete;
            Passed = passed;
            Grade = grade;
            NumGradedQuestions = numGradedQuestions;
            NumGradedAnswered = numGradedAnswered;
            NumGradedCorrect = numGradedCorrect;
            NumUngradedQuestions = numUngradedQuestions;
            NumUngradedAnswered = numUngradedAnswered;
            NumUngradedCorrect = numUngradedCorrect;
            Attempt = attempt;
        }
    }
}
