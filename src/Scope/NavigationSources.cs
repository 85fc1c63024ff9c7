namespace Scope
{
  /// <summary>
  /// A collection of common navigation sources used in the client.
  /// </summary>
  public static class NavigationSources
  {
    /// <summary>
    /// The key strings are the values NavigationSource compares by, so renaming one changes
    /// equality with any stored or remote value that uses the old text.
    /// </summary>
    public const string BackButtonKey = "Back Button";
    public const string NextButtonKey = "Next Button";
    public const string HeaderKey = "Header";
    public const string BranchStepKey = "Branch Step";
    public const string FirstStepKey = "First Step";
    public const string RemoteKey = "Remote";
    public const string NavigationLinkKey = "Navigation Link";
    public const string ChecklistCloseKey = "Checklist Close";
    public const string EventAnimationKey = "Event Invocation Animation";
    public const string AlignmentStepFinishedKey = "Alignment Step Finished";
    public const string PlaceContentButtonKey = "Place Content Button";
    public const string AlignmentWarningKey = "Alignment Warning Dialog";
    public const string SessionResumeAlignmentRequiredKey = "Session Resume Alignment Required";
    public const string AlignmentEventInvocationKey = "Alignment Event Invocation";
    /// <summary>
    /// Every source is built from one of these keys, so a new source needs a new unique key here.
    /// </summary>
    public const string ScoreScreenContinueButtonKey = "Score Screen Continue Button";


    /// <summary>
    /// This is the source of any navigation coming directly from the
    /// previous button clients, including both the standard back and
    /// the back in carousel clients.
    /// </summary>
    public static readonly NavigationSource BackButton = new NavigationSource(BackButtonKey);
    /// <summary>
    /// This is the source of any navigation coming directly from the
    /// next button in most clients, except the carousel.
    /// </summary>
    public static readonly NavigationSource NextButton = new NavigationSource(NextButtonKey);
    /// <summary>
    /// This is the source of any navigation coming from the header.
    /// </summary>
    public static readonly NavigationSource Header = new NavigationSource(HeaderKey);
    /// <summary>
    /// This is the source of any navigation coming from a branch step.
    /// </summary>
    public static readonly NavigationSource BranchStep = new NavigationSource(BranchStepKey);
    /// <summary>
    /// This is the source used to deliver the first step in a sequence.
    /// </summary>
    public static readonly NavigationSource FirstStep = new NavigationSource(FirstStepKey);
    /// <summary>
    /// A mostly meaningless source to be delivered the tablet client
    /// from a remote control.
    /// </summary>
    public static readonly NavigationSource Remote = new NavigationSource(RemoteKey);
    /// <summary>
    /// The source of any navigation coming from navigation links, including
    /// standard links, image targets, and world space links.
    /// </summary>
    public static readonly NavigationSource NavigationLink = new NavigationSource(NavigationLinkKey);
    /// <summary>
    /// The source of any navigation that results from closing the checklist screen, not
    /// including submits, but including exits due to timing out or sucessfully getting a
    /// kc correct. 
    /// </summary>
    public static readonly NavigationSource ChecklistClose = new NavigationSource(ChecklistCloseKey);
    /// <summary>
    /// The source of any navigation that is a result of an event that is happening between to steps. 
    /// </summary>
    public static readonly NavigationSource EventAnimation = new NavigationSource(EventAnimationKey);
    /// <summary>
    /// The source for continuing from a completed alignment sequence.
    /// </summary>
    public static readonly NavigationSource AlignmentStepFinished = new NavigationSource(AlignmentStepFinishedKey);
    /// <summary>
    /// The source for a sequence started by a place button step.
    /// </summary>
    public static readonly NavigationSource PlaceContentButton = new NavigationSource(PlaceContentButtonKey);
    /// <summary>
    /// The source used for suspension due to tracking loss warning.
    /// </summary>
    public static readonly NavigationSource AlignmentWarning = new NavigationSource(AlignmentWarningKey);
    /// <summary>
    /// The source used for suspension of a session after the max tracking loss time is reached and the user has proceeded
    /// past the session resume screen. This source will direct the user to the alignment checkpoint when the session is resumed.
    /// </summary>
    public static readonly NavigationSource SessionResumeAlignmentRequired = new NavigationSource(SessionResumeAlignmentRequiredKey);
    /// <summary>
    /// The source for events that require alignment. If no trackable is visible, and no alignemnt sequence is present at the event node,
    /// the user will be taken to the alignment checkpoint.
    /// </summary>
    public static readonly NavigationSource AlignmentEventInvocation = new NavigationSource(AlignmentEventInvocationKey);
    /// <summary>
    /// The source for a navigation step that is followed by the score screen.
    /// </summary>
    public static readonly NavigationSource ScoreScreenContinueButton = new NavigationSource(ScoreScreenContinueButtonKey);
  }
}
