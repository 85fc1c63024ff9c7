using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Scope;
using Scope.BundleLoader;
using Scope.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the user's clicks: reads one command a line from standard input, does what the
/// click would through the app's own classes, and after each prints the step on screen.
/// </summary>
public class Commands : MonoBehaviour
{
    public ScenarioPlayer Player;
    readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    Button next, previous;
    int printIn;
    float waitUntil;

    void Start()
    {
        next = NavigationButton<Next>();
        previous = NavigationButton<Previous>();
        new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) lines.Enqueue(line); lines.Enqueue("quit"); }) { IsBackground = true }.Start();
    }

    /// <summary>A button of the app's scene carrying the component that navigates on click.</summary>
    static Button NavigationButton<T>() where T : MonoBehaviour
    {
        var button = new GameObject(typeof(T).Name).AddComponent<Button>();
        button.gameObject.AddComponent<T>();
        return button;
    }

    void Update()
    {
        var sdk = ScopeSDK.sdk;
        if (Player.LoadError != null || sdk == null || Time.time < waitUntil)
            return;
        // A raw glTF's SDK holds no flow: its scene is only shown, and quit still ends the play.
        if (sdk.scopeFlow == null && lines.TryDequeue(out var input) && input.Trim() == "quit")
            Application.Quit();
        if (sdk.scopeFlow == null || !sdk.scopeFlow.HasCurrentStep)
            return;
        if (printIn >= 0 && printIn-- == 0)
            Print(sdk.scopeFlow.CurrentStep);
        if (printIn < 0 && lines.TryDequeue(out var line) && line.Trim().Length > 0)
        {
            try { Run(line.Trim().Split(new[] { ' ' }, 3), sdk); }
            catch (Exception e) { Console.WriteLine($"{line}: {e.Message}"); }
            printIn = 2;
        }
    }

    void Run(string[] c, ScopeSDK sdk)
    {
        var step = sdk.scopeFlow.CurrentStep;
        switch (c[0])
        {
            case "next": next.onClick.Invoke(); break;
            case "previous": previous.onClick.Invoke(); break;
            case "select": GameObject.Find(c[1]).GetComponent<Scope.Selectable>().OnSelected(); break;
            case "button": StepUIActionRunner.Run(Actions(step)[int.Parse(c[1]) - 1], Player.UrlOpener); break;
            case "check": step.ChecklistItems[int.Parse(c[1]) - 1].SetValue(c.Length > 2 ? c[2] : null); break;
            case "submit": Submit(step); break;
            case "set": Player.UIVariables.Publish(c[1], c[2]); break;
            case "wait": waitUntil = Time.time + float.Parse(c[1]); break;
            case "show":
                var target = GameObject.Find(c[1]);
                var asset = target.GetComponent<ScopeAsset>();
                Console.WriteLine($"{c[1]}: position {target.transform.localPosition}, {asset?.Visibility}, alpha {asset?.Alpha}");
                break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("Commands: next, previous, select NAME, button N, check N VALUE, submit, set VAR VALUE, wait SECONDS, show NAME, quit"); break;
        }
    }

    /// <summary>What the screen shows: the step, its checklist items and its screen buttons.</summary>
    static void Print(Step step)
    {
        Console.WriteLine($"Step: {step.Name} ({step.ID})");
        foreach (var (item, i) in step.ChecklistItems.Select((item, i) => (item, i + 1)))
            Console.WriteLine($"  item {i} {item.Description} [{string.Join("|", item.Options ?? new string[0])}]: {item.CurrentValue} ({(item.isComplete ? "complete" : "open")})");
        var buttons = Actions(step).Select((a, i) => $"{i + 1} {a?.GetType().Name}").ToList();
        if (buttons.Count > 0)
            Console.WriteLine("  buttons: " + string.Join(", ", buttons));
    }

    /// <summary>The step screen's buttons, links and insets, in the order the screen shows them.</summary>
    static List<IStepUIAction> Actions(Step step)
    {
        var actions = new List<IStepUIAction>();
        foreach (var component in step.StepUI.Components)
        {
            if (component is IButtonsComponent buttons)
                actions.AddRange(new[] { buttons.OkButton.Action, buttons.CancelButton.Action });
            if (component is OptionsComponent options)
                actions.AddRange(options.Options.Where(o => o.Interactable).Select(o => new GoToStepAction(o.StepId)));
            if (component is IInsetCollectionComponent insets)
                actions.AddRange(insets.Insets.Where(i => i.Action != null).Select(i => i.Action));
        }
        return actions;
    }

    /// <summary>What the quiz panel's submit does: grades the answer and records it.</summary>
    void Submit(Step step)
    {
        var checklist = step.Checklist;
        var item = checklist.Items[0];
        var correct = item.IsQuizOptionCorrect.Select((c, i) => c == item.IsOptionSelected(i)).All(x => x);
        Player.QuizGrading.RecordAnswer(correct, item.Weight, step.ID);
        checklist.IsQuestionSubmitted = true;
        checklist.IsSubmissionCorrect = correct;
        checklist.AttemptsRemaining--;
        checklist.NotifyQuizSubmission();
        Console.WriteLine($"Answer {(correct ? "correct" : "wrong")}; score {Player.QuizGrading.CalculateScore():P0}");
    }
}
