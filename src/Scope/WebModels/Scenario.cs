/*
 * Models a scenario built either from API JSON or directly in code, together with nested types
 * that parse its AR content, AR bundle, bundle meta and relationship JSON. UniqueID is the text
 * "{Id}.{CacheVersion}", where CacheVersion is the version of LastPublishedContent. It is
 * recomputed by every constructor and by the Id and Version setters, but not by the
 * LastPublishedContent setter. Assigning content later therefore leaves UniqueID stale until Id or
 * Version is set again. ArContent accepts two JSON shapes: a JSON:API-style object with type
 * "ar_content" and an attributes block, and a flat object with the fields at the top level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Scope.Core;

namespace Scope.WebModels
{
    public class Scenario : IScenarioDescription
    {
        private int id;
        private int version;
        
        /// <summary>
        /// Both null and the shared NO_QUIZ instance mean there is no quiz. The comparison through
        /// the interface type is by reference, so only that exact instance counts as the sentinel.
        /// </summary>
        public bool HasQuiz => QuizInfo != null && QuizInfo != ScenarioQuizInfo.NO_QUIZ;
        public IScenarioQuizInfo QuizInfo { get; set; }
        public IScenarioPersistentPerUserInfo PersistentPerUserInfo { get; set; }

        /// <summary>
        /// Without published content this is 0, which makes UniqueID end in ".0".
        /// </summary>
        public long CacheVersion => LastPublishedContent?.Version ?? 0;
        public string CreateVersion => LastPublishedContent?.SdkVersion ?? "";
        public bool Cached { get; set; }
        public string LastPublishedContentURL { get; set; }
        public int Id
        {
            get => id;
            // Setting Id rebuilds UniqueID right away.
            set
            {
                id = value;
                CacheUniqueId();
            }
        }

        public string GraphQLId { get; set; }

        public string Name { get; set; }

        public int Version
        {
            get => version;
            // UniqueID is rebuilt here as well, although its text draws on Id and CacheVersion
            // rather than on this field.
            set
            {
                version = value;
                CacheUniqueId();
            }
        }

        public int ActiveWorkInstructionSessionsCount { get; set; }

        public int CompanyId { get; set; }
        public ICompany Company { get; set; }
        public IArContentDescription LastPublishedContent { get; set; }

        public DateTime? LastLoadTime { get; set; }
        public string UniqueID { get; private set; }

        /// <summary>
        /// The Id and Version setters already recompute UniqueID. With no content assigned, the
        /// result is "{id}.0".
        /// </summary>
        public Scenario(int id, int companyId, int version)
        {
            Id = id;
            CompanyId = companyId;
            Version = version;
            
            CacheUniqueId();
        }

        /// <summary>
        /// Id stays 0, so content with Version 7 gives the UniqueID "0.7".
        /// </summary>
        public Scenario(IArContentDescription lastPublishedContent)
        {
            LastPublishedContent = lastPublishedContent;
            CacheUniqueId();
        }

        /// <summary>
        /// With no id and no content, UniqueID is "0.0".
        /// </summary>
        public Scenario()
        {
            CacheUniqueId();
        }

        /// <summary>
        /// The setters run before any content is assigned, so for id 12 UniqueID is briefly "12.0".
        /// The final CacheUniqueId call after the content is read turns it into "12.3" when
        /// ar_contents[0] has version 3.
        /// </summary>
        public Scenario(JObject data)
        {
            Id = (int) data["id"];
            CompanyId = (int) data["company_id"];
            Name = (string) data["name"];
            Version = (int) data["version"];
            // This key is optional; when it is missing, the count stays 0.
            if (data.TryGetValue("active_work_instruction_session_count", out JToken session_count))
            {
                ActiveWorkInstructionSessionsCount = (int) session_count;
            }

            var LastPublishedContentData = data["ar_contents"];
            // Only the first ar_contents element is used. An empty array leaves
            // LastPublishedContent null and CacheVersion at 0.
            if (LastPublishedContentData.Any())
            {
                LastPublishedContent = new ArContent(LastPublishedContentData[0]);
            }

            CacheUniqueId();
        }

        /// <summary>
        /// Builds the whole list eagerly. The foreach casts each element to JObject, so every
        /// element must be a JSON object.
        /// </summary>
        public static IEnumerable<Scenario> GetScenarios(JArray data)
        {
            List<Scenario> result = new List<Scenario>();

            foreach (JObject scenarioData in data)
            {
                result.Add(new Scenario(scenarioData));
            }
            
            return result;
        }

        void CacheUniqueId()
        {
            // For example, Id 12 with content version 3 gives "12.3".
            UniqueID = $"{Id}.{CacheVersion}";
        }

        public class ArContent : IArContentDescription
        {
            // Non derializable property
            public ArContentRelationships Relationships;

            // Deserializable properties
            public int Id { get; set; }
            public int Version { get; set; }
            public string SdkVersion { get; set; }
            public string SerializationVersion { get; set; }
            public string SceneName { get; set; }
            public string CompanyId { get; set; }
            public string ScenarioId { get; set; }
            public DateTime CreatedAt { get; set; }
            public DateTime UpdatedAt { get; set; }
            public DateTime PublishedAt { get; set; }
            public string UserId { get; set; }
            public string UnityVersion { get; set; }
            /// <summary>
            /// Reads through Relationships, which FromJson sets only when the JSON has a
            /// relationships object.
            /// </summary>
            public List<int> ArBundleIds => Relationships.ArBundleIds;
            public string DownloadURL { get; set; }
            public SessionTypes SessionType { get; set; }
            public string Name { get; set; }
            public bool Updateable { get; private set; }
            public ICompany Company { get; set; }

            public ArContent()
            {
            }

            /// <summary>
            /// DownloadURL is read the same way for both shapes. A type of exactly "ar_content"
            /// selects the attributes-based parser, and anything else, including a missing type,
            /// selects the flat parser.
            /// </summary>
            public ArContent(JToken json)
            {
                JToken download_url = json["download_url"];
                if (download_url != null)
                {
                    DownloadURL = download_url.Value<string>();
                }
                if (json["type"] != null && json["type"].Value<string>() == "ar_content")
                {
                    FromJson(json);
                }
                else
                {
                    DeprecatedConstructor(json);
                }
            }

            /// <summary>
            /// The id sits at the top level and the other fields sit under attributes. Each of
            /// these attributes keys is read without a presence check.
            /// </summary>
            void FromJson(JToken json)
            {
                Id = json["id"].Value<int>();
                JToken attributes = json["attributes"];
                Version = attributes["version"].Value<int>();
                SdkVersion = attributes["sdk_version"].Value<string>();
                SceneName = attributes["scene_name"].Value<string>();
                CompanyId = attributes["company_id"].Value<string>();
                ScenarioId = attributes["scenario_id"].Value<string>();
                CreatedAt = attributes["created_at"].Value<DateTime>();
                UpdatedAt = attributes["updated_at"].Value<DateTime>();
                PublishedAt = attributes["published_at"].Value<DateTime>();
                UserId = attributes["user_id"].Value<string>();
                UnityVersion = attributes["unity_version"].Value<string>();
                // The integer is cast straight to SessionTypes, so a value without a named enum
                // member is kept as a plain number.
                SessionType = (SessionTypes) attributes["session_type"].Value<int>();
                JToken relationships = json["relationships"];
                if (relationships != null)
                {
                    Relationships = new ArContentRelationships(relationships);
                }
            }

            /// <summary>
            /// The flat shape keeps the fields at the top level. CreatedAt, UpdatedAt, UserId and
            /// UnityVersion keep their defaults here.
            /// </summary>
            void DeprecatedConstructor(JToken json)
            {
                Id = json["id"].Value<int>();
                SdkVersion = json["sdk_version"].Value<string>();
                Version = json["version"].Value<int>();
                SceneName = json["scene_name"].Value<string>();
                PublishedAt = json["published_at"].Value<DateTime>();
                // The flat shape stores company_id as a number, which is converted to text so that
                // both shapes yield a string CompanyId; for example, 42 becomes "42".
                CompanyId = json["company_id"].Value<int>().ToString();
                // A missing session_type defaults to Persistent instead of throwing.
                if (json["session_type"] == null)
                {
                    SessionType = SessionTypes.Persistent;
                    return;
                }

                SessionType = (SessionTypes) json["session_type"].Value<int>();
            }
        }

        public class ArContentRelationships
        {
            public List<int> ArBundleIds;

            /// <summary>
            /// Expects ar_bundles to be an array of objects, each with an integer id. A missing
            /// ar_bundles key yields an empty list.
            /// </summary>
            public ArContentRelationships(JToken json)
            {
                // The list is created even when there are no bundles, so ArBundleIds is never null
                // once a relationships object has been parsed.
                ArBundleIds = new List<int>();
                JToken bundles_json = json["ar_bundles"];
                if (bundles_json != null)
                {
                    foreach (JToken bundle_json in bundles_json.Value<JArray>())
                    {
                        ArBundleIds.Add(bundle_json["id"].Value<int>());
                    }
                }
            }
        }

        public class ArBundle : IArBundleDescription
        {
            public ArBundleMeta Meta;
            public ArBundleRelationships Relationships;

            public int Id { get; set; }
            public string FileName { get; set; }
            public string FileType { get; set; }
            public string ContentType { get; set; }
            public int FileSize { get; set; }
            public string Fingerprint { get; set; }
            public DateTime CreatedAt { get; set; }
            public DateTime UpdatedAt { get; set; }
            public bool Encrypted { get; set; }
            /// <summary>
            /// These two read through Meta, which is set only when the bundle JSON had a meta
            /// object.
            /// </summary>
            public int DownloadCount => Meta.DownloadCount;
            public string DownloadUrl => Meta.DownloadUrl;

            public ArBundle()
            {
            }

            /// <summary>
            /// The id is read before the type check. Any type other than "ar_bundle" returns with
            /// only Id set and every other field left at its default.
            /// </summary>
            public ArBundle(JToken json)
            {
                Id = json["id"].Value<int>();
                if (json["type"].Value<string>() != "ar_bundle")
                {
                    return;
                }

                JToken attributes = json["attributes"];
                FileName = attributes["file_name"].Value<string>();
                FileType = attributes["file_type"].Value<string>();
                ContentType = attributes["content_type"].Value<string>();
                FileSize = attributes["file_size"].Value<int>();
                Fingerprint = attributes["fingerprint"].Value<string>();
                CreatedAt = attributes["created_at"].Value<DateTime>();
                // updated_at and encrypted are optional. When they are absent, UpdatedAt stays
                // DateTime.MinValue and Encrypted stays false.
                JToken updated_at = attributes["updated_at"];
                if (updated_at != null)
                {
                    UpdatedAt = updated_at.Value<DateTime>();
                }

                JToken encrypted = attributes["encrypted"];
                if (encrypted != null)
                {
                    Encrypted = encrypted.Value<bool>();
                }

                JToken meta = json["meta"];
                if (meta != null)
                {
                    Meta = new ArBundleMeta(meta);
                }

                JToken relationships = json["relationships"];
                if (relationships != null)
                {
                    Relationships = new ArBundleRelationships(relationships);
                }
            }
        }

        public class ArBundleMeta
        {
            public int DownloadCount { get; set; }
            public string DownloadUrl { get; set; }
            
            /// <summary>
            /// Both keys are read without a presence check.
            /// </summary>
            public ArBundleMeta(JToken json)
            {
                DownloadCount = json["download_count"].Value<int>();
                DownloadUrl = json["download_url"].Value<string>();
            }
        }

        public class ArBundleRelationships
        {
            public int ArContentId;

            public ArBundleRelationships(JToken json)
            {
                JToken ar_content = json["ar_content"];

                if (ar_content != null)
                {
                    // Reads the id from ar_content.data.id. Without an ar_content entry,
                    // ArContentId stays 0.
                    ArContentId = ar_content["data"]["id"].Value<int>();
                }
            }
        }
    }
}
