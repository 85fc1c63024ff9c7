/*
 * Tests of playing a loaded work instruction and of the flow pieces it uses. PlayBundle writes a
 * Create 2 fixture with two sequences, a timeline, triggers, screen UI, a step condition and a
 * quiz; Play loads it and steps frames until a first step is current, and the tests drive buttons,
 * timelines, triggers, UI actions, variables and the quiz through ScopeSDK.sdk. Flow builds a flow
 * by hand and initializes an SDK without loading a bundle, and Tick advances it by calling Tick
 * and LateTick directly. The remaining tests check conditionals, triggers, checklist items, quiz
 * grading and group visibility in isolation. Dispose resets the engine loop and deletes the temp
 * folder after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Scope.BundleLoader;
using Scope.Core;
using Scope.UI;
using Scope.WebModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Scope.Tests
{
    [Collection("Engine")]
    public class PlayerPlayTests : IDisposable
    {
        /// <summary>
        /// A GUID-named temp folder for each test instance, deleted recursively in Dispose.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "w2-" + Guid.NewGuid())).FullName;

        public void Dispose()
        {
            PlayerLoop.Reset();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A Create 2 work instruction (data version 7): S1 ("Step 1", "Step 2") then S2 ("Step 3",
        /// "Step 4"). Step 1 moves "Base" by 2 along x and fades its child "Bolt" over 2 s, has
        /// "Lever" that toggles Bolt hidden (beside a trigger without a type), and a screen UI with
        /// an OK button; Step 2 jumps to Step 4 when #temp &gt; 50; Step 3 holds a quiz item.
        /// </summary>
        public static BundleFile PlayBundle(out Guid[] steps)
        {
            var b = new BundleFile();
            // Swaps the quoted "6" in the metadata for a quoted "7", so the bundle reports
            // extension data version 7.
            b.Meta = b.Meta.Replace("'6'".Replace('\'', '"'), "'7'".Replace('\'', '"'));
            Guid s1 = Guid.NewGuid(), s2 = Guid.NewGuid();
            // st is the same array returned through steps; the four GUIDs are Step 1 to Step 4 in
            // order.
            var st = steps = Enumerable.Range(0, 4).Select(_ => Guid.NewGuid()).ToArray();
            // Bolt is made first so Base, placed at (1, 2, 3), can take it as its child.
            int bolt = b.Node("Bolt", mesh: true), baseNode = b.Node("Base", new[] { 1f, 2f, 3f }, true, null, bolt);
            var toggle = new JObject { ["type"] = "visibilityToggle", ["targetObject"] = bolt, ["targetObjectVisibility"] = 0 };
            // The first Lever trigger has only a target and no type; the second toggles Bolt's
            // visibility.
            b.Scene(baseNode, b.Node("Lever", mesh: true, extras: new JObject { ["triggers"] = new JArray(new JObject { ["targetObject"] = bolt }, toggle) }));
            foreach (var name in new[] { "Arm", "Cover", "Lid" })
                b.Scene(b.Node(name, mesh: true));
            // next is written as null for Guid.Empty, which marks the last sequence; trackersStep
            // names the sequence's first step.
            JObject Seq(string name, Guid next, Guid first) => new JObject { ["name"] = name, ["next"] = next == Guid.Empty ? null : next.ToString(), ["trackersStep"] = first.ToString() };
            var stepData = new JObject();
            for (int i = 0; i < 4; i++)
                stepData[st[i].ToString()] = new JObject { ["name"] = $"Step {i + 1}", ["parent"] = (i < 2 ? s1 : s2).ToString(), ["sceneId"] = i };
            b.Extras["sequenceData"] = new JObject { ["sequences"] = new JObject { [s1.ToString()] = Seq("S1", s2, st[0]), [s2.ToString()] = Seq("S2", Guid.Empty, st[2]) }, ["steps"] = stepData, ["initialSequence"] = s1.ToString() };
            JObject Value(object v) => new JObject { ["value"] = JToken.FromObject(v) };
            // Only Step 1 has screen UI: the "Instruction" template with a visible OK button
            // labelled "Next".
            b.Extras["uiData"] = new JObject { [st[0].ToString()] = new JObject { ["active"] = "Instruction", ["Instruction"] = new JObject { ["Buttons"] = new JObject { ["ok button text"] = Value("Next"), ["visible"] = Value(true) } } } };
            // Every fragment runs from 0 s to 2 s with linear easing.
            JObject Fragment(string type, int node) => new JObject { ["effectorType"] = type, ["startTime"] = 0, ["endTime"] = 2, ["node"] = node, ["easing"] = "linear" };
            var move = Fragment("transformTranslate", baseNode); move["translationAmount"] = new JObject { ["x"] = 2, ["y"] = 0, ["z"] = 0 };
            var fade = Fragment("objectFade", bolt); fade["valueAtStart"] = 1; fade["valueAtEnd"] = 0;
            b.Extras["timelineData"] = new JObject { ["timelines"] = new JObject { [Guid.NewGuid().ToString()] = new JObject { ["stepId"] = st[0].ToString(), ["loopTime"] = 4, ["fragments"] = new JArray(move, fade) } } };
            b.Extras["trackersData"] = new JArray();
            var jump = new JObject { ["type"] = "moveToStep", ["targetStep"] = st[3].ToString() };
            // Step 2 watches #temp and, once #temp > 50, jumps to Step 4.
            b.Extras["stepConditions"] = new JObject { [st[1].ToString()] = new JArray(new JObject { ["monitoredVariable"] = "#temp", ["conditionExpression"] = "#temp > 50", ["triggers"] = new JArray(jump) }) };
            var options = new JArray(new JObject { ["description"] = "Wrench", ["correct"] = true }, new JObject { ["description"] = "Hammer", ["correct"] = false });
            // Step 3 holds a passive quiz with one multi-option question worth 2 points and one
            // attempt, where "Wrench" is correct.
            b.Extras["checklistData"] = new JObject { [st[2].ToString()] = new JObject { ["type"] = "quiz", ["behaviour"] = "passive", ["items"] = new JArray(new JObject { ["type"] = "multi-option", ["description"] = "Which tool?", ["score"] = 2, ["attempts"] = 1, ["options"] = options }) } };
            return b;
        }

        /// <summary>What the start runs after the licence check; frames pass until the first step is on screen.</summary>
        ScenarioPlayer Play(string bundle, string version)
        {
            var player = PlayerProgram.BuildScene();
            player.StartCoroutine(player.Play(bundle, new Version(version), null));
            // Stops after 5000 frames, at a load error, or once the SDK exists and has a current
            // step.
            for (int i = 0; i < 5000 && player.LoadError == null && !(ScopeSDK.sdk != null && ScopeSDK.sdk.scopeFlow.HasCurrentStep); i++)
                PlayerLoop.Step();
            Assert.Null(player.LoadError);
            return player;
        }

        /// <summary>
        /// Steps the given number of frames and returns the current step's name for the assert.
        /// </summary>
        static string Frames(int count = 2)
        {
            for (int i = 0; i < count; i++)
                PlayerLoop.Step();
            return ScopeSDK.sdk.scopeFlow.CurrentStep.Name;
        }

        [Fact]
        public void PlaysABundleWithNextAndPreviousButtons()
        {
            Play(PlayBundle(out _).Zip(folder), "2.1.0");
            // Makes a GameObject holding a Button and then the T component; Next and Previous are
            // the components under test.
            Button Make<T>() where T : MonoBehaviour { var go = new GameObject(typeof(T).Name); go.AddComponent<Button>(); go.AddComponent<T>(); return go.GetComponent<Button>(); }
            Button next = Make<Next>(), previous = Make<Previous>();
            Assert.Equal("Step 1", Frames());

            // Previous on the first step stays on Step 1.
            previous.onClick.Invoke();
            Assert.Equal("Step 1", Frames());
            next.onClick.Invoke();
            Assert.Equal("Step 2", Frames());
            // Next from the last step of S1 crosses to Step 3, the first step of S2.
            next.onClick.Invoke();
            Assert.Equal("Step 3", Frames());
            previous.onClick.Invoke();
            Assert.Equal("Step 2", Frames());
            previous.onClick.Invoke();
            Assert.Equal("Step 1", Frames());
        }

        [Fact]
        public void BundleTimelineSelectablesConditionsScreenUIAndQuiz()
        {
            var player = Play(PlayBundle(out _).Zip(folder), "2.1.0");
            var sdk = ScopeSDK.sdk;
            var step = sdk.scopeFlow.CurrentStep;
            Transform baseNode = GameObject.Find("Base").transform, bolt = GameObject.Find("Bolt").transform;
            // Base starts at x -1 (written as 1) and the +2 x move takes it linearly to -3 by 2 s;
            // Bolt fades from 1 to 0 over the same span; at 3 s both hold their end values.
            foreach (var (time, x, alpha) in new[] { (0f, -1f, 1f), (1f, -2f, 0.5f), (2f, -3f, 0f), (3f, -3f, 0f) })
            {
                step.Animate(time);
                Assert.Equal(x, baseNode.localPosition.x, 3);
                Assert.Equal(alpha, bolt.GetComponent<ScopeAsset>().Alpha, 3);
            }

            Assert.Equal(Visibility.Solid, bolt.GetComponent<ScopeAsset>().Visibility);
            // Selecting Lever runs both its triggers, and the untyped one must not stop the toggle
            // from hiding Bolt.
            GameObject.Find("Lever").GetComponent<Selectable>().OnSelected();
            Assert.Equal(Visibility.Hidden, bolt.GetComponent<ScopeAsset>().Visibility);

            var buttons = step.StepUI.Components.OfType<IButtonsComponent>().Single();
            // The UI data defines only an OK button, yet the cancel button still carries a
            // PreviousStepAction.
            Assert.IsType<PreviousStepAction>(buttons.CancelButton.Action);
            StepUIActionRunner.Run(buttons.OkButton.Action, new ScenarioUrlOpener());
            Assert.Equal("Step 2", Frames());

            // 20 does not satisfy #temp > 50, so the step stays; 70 does, and three frames later
            // the jump to Step 4 has happened.
            player.UIVariables.Publish("temp", "20");
            Assert.Equal("Step 2", Frames());
            player.UIVariables.Publish("temp", "70");
            Assert.Equal("Step 4", Frames(3));

            // Step IDs count from 1 in order, so ID 3 is Step 3.
            sdk.JumpTo(NavigationSources.NavigationLink, 3, sdk.User.PermaLink);
            Assert.Equal("Step 3", Frames());
            var item = sdk.scopeFlow.CurrentStep.ChecklistItems.Single();
            Assert.Equal(ChecklistType.Quiz, sdk.scopeFlow.CurrentStep.Checklist.Type);
            Assert.True(player.QuizGrading.QuestionLookup.IsGradedQuizStep(3));
            // Setting the option text "Wrench" selects option 0 and completes the item.
            item.SetValue("Wrench");
            Assert.True(item.isComplete && item.IsOptionSelected(0));
        }

        [Fact]
        public void TheFinishButtonEndsThePlay()
        {
            var log = new List<string>();
            Application.logMessageReceived += (message, stack, type) => log.Add(message);
            var bundle = PlayBundle(out var steps);
            var ui = bundle.Extras["uiData"][steps[0].ToString()];
            // Copies the Instruction content under the finish template name and makes that
            // template active, so the OK button finishes the procedure.
            ui["active"] = ButtonsComponent.FINISH_PROCEDURE_TEMPLATE_NAME;
            ui[ButtonsComponent.FINISH_PROCEDURE_TEMPLATE_NAME] = ui["Instruction"];
            var player = Play(bundle.Zip(folder), "2.1.0");
            var buttons = ScopeSDK.sdk.scopeFlow.CurrentStep.StepUI.Components.OfType<IButtonsComponent>().Single();

            StepUIActionRunner.Run(buttons.OkButton.Action, player.UrlOpener);

            Assert.Contains("The work instruction is finished.", log);
            // Once the engine loop has run on, the player no longer holds an SDK.
            PlayerLoop.Run();
            Assert.Null(player.Sdk);
        }

        /// <summary>A flow built by hand: A (one, two) links to B (three, four) by default and by "branch".</summary>
        static ScopeFlow Flow(out WorkLinkStepNavigationManagement navigation)
        {
            // The asserts using IDs 3 and 4 show steps are numbered 1 to 4 in creation order: one,
            // two, three, four.
            var flow = new ScopeFlow();
            Sequence a = Sequence.Create(flow), b = Sequence.Create(flow);
            foreach (var (sequence, name) in new[] { (a, "one"), (a, "two"), (b, "three"), (b, "four") })
                Step.Create(sequence).Name = name;
            a.DefaultLink = b;
            a.SetNextAction("branch", b);
            var sdk = new GameObject("ScopeSDK").AddComponent<ScopeSDK>();
            sdk.scopeFlow = flow;
            // The stack builder maps a step ID to that step's name, or null when no step has that
            // ID.
            navigation = new WorkLinkStepNavigationManagement(new StepStackBuilder(id => flow.FindSequenceStepById(id)?.Name), new StepStackReadWriter());
            sdk.Initialize(flow.Sequences[0].SequenceSteps[0], navigation, new ScenarioUIVisibilityController(true, false), new PropertyBindingLocator(), new VisibilityManager(), new User { PermaLink = new UserPermaLink("me") });
            // Marks every requested step as not loading, so navigation completes without any scene
            // being loaded.
            sdk.StepLoadRequested += (_, e) => e.Loading = false;
            sdk.SetActive(true);
            sdk.StartFirstStep();
            return flow;
        }

        /// <summary>
        /// Runs one SDK Tick and LateTick directly, then returns the current step's name.
        /// </summary>
        static string Tick()
        {
            ScopeSDK.sdk.Tick();
            ScopeSDK.sdk.LateTick();
            return ScopeSDK.sdk.scopeFlow.CurrentStep.Name;
        }

        [Fact]
        public void NavigationFollowsTheFlowLinksAndHistory()
        {
            var flow = Flow(out var navigation);
            var sdk = ScopeSDK.sdk;
            var me = sdk.User.PermaLink;
            Assert.Equal("one", Tick());
            // Previous on the first step has no history and stays on "one".
            sdk.Previous(NavigationSources.BackButton, me);
            Assert.Equal("one", Tick());
            sdk.Next(NavigationSources.NextButton, me);
            Assert.Equal("two", Tick());
            // From "two", the last step of A, Next follows A's default link to "three".
            sdk.Next(NavigationSources.NextButton, me);
            Assert.Equal("three", Tick());
            sdk.Previous(NavigationSources.BackButton, me);
            Assert.Equal("two", Tick());
            // The "branch" link also leads to B's first step.
            sdk.NextByLinkName(NavigationSources.NextButton, "branch", me);
            Assert.Equal("three", Tick());
            // No step has ID 99, so the jump is ignored.
            sdk.JumpTo(NavigationSources.NavigationLink, 99, me);
            Assert.Equal("three", Tick());
            sdk.Previous(NavigationSources.BackButton, me);
            Assert.Equal("two", Tick());

            // The value " False" with a leading space still disables Next on step 3, while step 1
            // still peeks to step 2.
            flow.FindSequenceStepById(3).SetProperty("NextEnabled", " False");
            Assert.False(navigation.PeekNext(3, out _));
            Assert.True(navigation.PeekNext(1, out var afterOne) && afterOne == 2);
            // Cancelling the confirmation keeps the flow on "two".
            sdk.StepNavigationConfirmation += (_, e) => e.Cancel = true;
            sdk.Next(NavigationSources.NextButton, me);
            Assert.Equal("two", Tick());
        }

        /// <summary>
        /// Counts how many times its Action runs.
        /// </summary>
        class Recorder : ITrigger
        {
            public int Fired;
            public bool SynchronizeSelectionEvent => false;
            public void Action() => Fired++;
        }

        [Fact]
        public void ConditionalsFireTheirTriggersOnceWhenTrue()
        {
            var variables = new UIVariables();
            var trigger = new Recorder();
            // Monitors #temp, but the expression also reads #mode, which is published before
            // Activate.
            var conditional = new StepConditional(new List<ITrigger> { trigger }, variables, "#temp", "#temp > 50 && #mode == 'hot'");
            variables.Publish("mode", "'hot'");
            conditional.Activate();
            variables.Publish("temp", "70");
            conditional.CalculateConditional();
            Assert.Equal(1, trigger.Fired);
            // Still true, so no second firing; the trigger fires again only after the value drops
            // to 20 and rises to 80, i.e. on each change from false to true.
            conditional.CalculateConditional();
            variables.Publish("temp", "20");
            conditional.CalculateConditional();
            Assert.Equal(1, trigger.Fired);
            variables.Publish("temp", "80");
            conditional.CalculateConditional();
            Assert.Equal(2, trigger.Fired);

            // After Deactivate a true expression no longer fires the trigger.
            conditional.Deactivate();
            variables.Publish("temp", "90");
            conditional.CalculateConditional();
            Assert.Equal(2, trigger.Fired);

            Flow(out _);
            Tick();
            // Jumps to the step with ID 4, "four", in the hand-built flow.
            new StepNavigationTrigger(4).Action();
            Assert.Equal("four", Tick());
            var asset = ScopeAsset.FindOrCreate(new GameObject("Cover"), false, true, false);
            var visibilityManager = new VisibilityManager();
            visibilityManager.Activate(new List<Group>(), new[] { asset });
            // Each Action switches between Hidden and Solid: the first hides the asset, the second
            // shows it again.
            var hide = new VisibilityToggleTrigger(visibilityManager, Visibility.Hidden, null, asset);
            hide.Action();
            Assert.Equal(Visibility.Hidden, asset.Visibility);
            hide.Action();
            Assert.Equal(Visibility.Solid, asset.Visibility);
        }

        [Fact]
        public void ChecklistItemsAndQuizGrading()
        {
            var item = new ChecklistItem { ValueType = ChecklistItemType.MultiSelect, Options = new[] { "A", "B", "C" } };
            var states = new List<bool>();
            item.CompletionStatusChanged += (_, e) => states.Add(item.isComplete);
            // Selecting "A" and "C" marks options 0 and 2.
            item.SetValue(new[] { "A", "C" });
            Assert.True(item.IsOptionSelected(0) && !item.IsOptionSelected(1) && item.IsOptionSelected(2));
            item.SetValue(new[] { "A", "C" });
            item.ClearValue();
            item.ClearValue();
            // Setting the same value twice and clearing twice raise only two events, true then
            // false, so the event fires only when completion changes.
            Assert.Equal(new[] { true, false }, states);
            var check = new ChecklistItem { ValueType = ChecklistItemType.Boolean };
            // A boolean item stays incomplete when given the string "yes" and completes only with
            // true.
            check.SetValue("yes");
            Assert.False(check.isComplete);
            check.SetValue(true);
            Assert.True(check.isComplete);

            var grading = new QuizGrading();
            var graded = new Checklist { Type = ChecklistType.Quiz };
            var knowledgeCheck = new Checklist { Type = ChecklistType.Quiz, KnowledgeCheck = true };
            grading.QuestionLookup.Add(1, graded);
            grading.QuestionLookup.Add(2, graded);
            // Questions 1 and 2 are graded, while 3 is a knowledge check.
            grading.QuestionLookup.Add(3, knowledgeCheck);
            grading.RecordAnswer(true, 3, 1);
            grading.RecordAnswer(false, 5, 3);
            // Only question 1 of the two graded questions has an answer, so the quiz is not
            // complete; an answer on the knowledge check does not count toward that.
            Assert.False(grading.IsQuizComplete);
            grading.RecordAnswer(false, 1, 2);
            Assert.True(grading.IsQuizComplete);
            // 0.75 matches 3 / (3 + 1): the correct answer on question 1 recorded with 3 against
            // the wrong answer on question 2 recorded with 1, with the knowledge check left out.
            Assert.Equal(0.75f, grading.CalculateScore());
            Assert.Equal(1, grading.NumCorrectGradedQuestions);
        }

        [Fact]
        public void VisibilityComesFromGroupsThenParents()
        {
            var parent = new GameObject("Parent");
            var child = new GameObject("Child");
            child.transform.SetParent(parent.transform);
            var loose = new GameObject("Loose");
            foreach (var go in new[] { parent, child, loose })
                ScopeAsset.FindOrCreate(go, false, true, false);
            // Breadth-first from Parent and Loose gives the order Parent, Loose, Child.
            var assets = Util.FindObjectsBreadthFirst<ScopeAsset>(new[] { parent, loose }).ToArray();
            Group Group(ShowMode mode, params GameObject[] objects)
            {
                var group = Scope.Group.Create();
                // Device and Standalone get the same mode, so the group acts alike in both
                // modalities.
                group.Device = group.Standalone = mode;
                foreach (var go in objects)
                    group.AddChannel(new Channel { gameObject = go });
                return group;
            }
            var manager = new VisibilityManager();
            assets[1].OverrideParentVisibility = true;
            // Loose lets its group results stand over any parent visibility; Parent is in a Hidden
            // and a Default group, and Loose in a Hidden and a Ghosted group.
            manager.Activate(new List<Group> { Group(ShowMode.Hidden, parent, loose), Group(ShowMode.Ghosted, loose), Group(ShowMode.Default, parent) }, assets);
            manager.SetVisibilityAndModality(Modality.Device);
            // Parent stays Hidden despite the Default group, Loose takes the later Ghosted group,
            // and Child inherits Hidden from Parent.
            Assert.Equal(new[] { Visibility.Hidden, Visibility.Ghosted, Visibility.Hidden }, assets.Select(a => a.Visibility).ToArray());

            assets[2].OverrideParentVisibility = true;
            manager.SetVisibilityAndModality(Modality.Standalone);
            // Once Child also overrides its parent, in Standalone mode it is no longer hidden by
            // Parent and shows Solid.
            Assert.Equal(Visibility.Solid, assets[2].Visibility);
        }
    }
}
