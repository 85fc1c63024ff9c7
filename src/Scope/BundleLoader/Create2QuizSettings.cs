/*
 * Holds the quiz-wide settings read from JSON and defines value equality over them. The passing
 * score arrives as a percentage and is exposed on a 0 to 1 scale. Equality compares type, reveal
 * mode and practice flag exactly, and passing scores within 0.001.
 */
using Newtonsoft.Json;
using System;

namespace Scope.BundleLoader
{
    public class Create2QuizSettings : ICreate2QuizSettings, IEquatable<ICreate2QuizSettings>
    {
        public const string QUIZ_TYPE_KEY = "type";
        public const string PASSING_SCORE_KEY = "passingScore";
        public const string REVEAL_ANSWERS_KEY = "revealAnswers";
        public const string ALLOW_PRACTICE_KEY = "practiceSessions";

        /// <summary>
        /// Returns a new instance on each access: ungraded, reveal for ungraded quizzes, practice
        /// allowed and a passing score of 0. Newtonsoft fills the private PassingPercent because it
        /// carries JsonProperty, so 75 in JSON gives a PassingScore of 0.75.
        /// </summary>
        public static ICreate2QuizSettings DefaultSettings => new Create2QuizSettings();

        /// <summary>
        /// Passing score defined on a scale from 0-100
        /// </summary>
        [JsonProperty(PASSING_SCORE_KEY)]
        private float PassingPercent { get; set; }
        /// <summary>
        /// Passing score defined on a scale from 0-1
        /// </summary>
        public float PassingScore => PassingPercent / 100.0f;

        [JsonProperty(QUIZ_TYPE_KEY)]
        public QuizGradingType QuizType { get; set; } = QuizGradingType.Ungraded;

        [JsonProperty(REVEAL_ANSWERS_KEY)]
        public Create2RevealAnswersSetting RevealAnswers { get; set; } = Create2RevealAnswersSetting.Ungraded;

        [JsonProperty(ALLOW_PRACTICE_KEY)]
        public bool AllowPracticeSessions { get; set; } = true;

        public override bool Equals(object obj)
        {
            // Any ICreate2QuizSettings implementation can compare equal, not just this class;
            // other objects and null give false.
            ICreate2QuizSettings settings = obj as ICreate2QuizSettings;
            return settings != null && Equals(settings); 
        }

        public bool Equals(ICreate2QuizSettings s)
        {
            return QuizType == s.QuizType &&
                Math.Abs(PassingScore - s.PassingScore) < 0.001f &&
                RevealAnswers == s.RevealAnswers &&
                AllowPracticeSessions == s.AllowPracticeSessions;

        }

        public override int GetHashCode()
        {
            unchecked 
            {
                // The seed 17 and multiplier 23 mix the four fields, and unchecked lets the
                // products wrap instead of throwing on overflow.
                int hash = 17;
                hash = (hash * 23) + QuizType.GetHashCode();
                hash = (hash * 23) + PassingScore.GetHashCode();
                hash = (hash * 23) + RevealAnswers.GetHashCode();
                hash = (hash * 23) + AllowPracticeSessions.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Two null operands compare equal; a single null operand compares unequal.
        /// </summary>
        public static bool operator ==(Create2QuizSettings lhs, ICreate2QuizSettings rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }
            if (ReferenceEquals(rhs, null))
            {
                return false;
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Create2QuizSettings lhs, ICreate2QuizSettings rhs)
        {
            return !(lhs == rhs);
        }
    }
}
